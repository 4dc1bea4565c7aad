/*
 * Holds a picture control with its field and PictureSection; only the picture is set on
 * construction.
 */
namespace solroRio.DataReports
{
    internal class PictureBinding
    {
        internal obtaDexField Field;
        internal obtaDexPicture Picture;
        internal PictureSection Item;

        internal PictureBinding(ref obtaDexPicture picture)
        {
            this.Picture = picture;
        }
    }
}
