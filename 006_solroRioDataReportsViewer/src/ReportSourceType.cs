/*
 * Declares an internal enum whose members take implicit values zero through three.
 */
namespace solroRio.DataReports.Viewer
{
    enum ReportSourceType
    {
        /// <summary>
        /// Being zero, None is what an unassigned field of this type holds.
        /// </summary>
        None,
        Document,
        File,
        Stream,
    }
}
