/*
 * Tells whether a string is null or empty.
 */
namespace solroRio.DataReports.WpfViewer
{
    #region Namespaces.

    #endregion

    internal class StringUtility
    {
        #region Methods.

        internal static bool IsNullOrEmpty(string s)
        {
            // Null is checked before Length is read.
            return (s == null || s.Length == 0);
        }
        #endregion
    }

}
