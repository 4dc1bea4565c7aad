/*
 * Plain settable holder for an image file name, width and height, with no validation; each toolbar
 * item creates one, and the button and separator constructors set its size.
 */
namespace solroRio.DataReports.Web
{
    /// <summary>
    /// Summary description for MenuImage.
    /// </summary>
    public class MenuImage
    {
        private string image;
        private int width;
        private int height;

        public MenuImage()
        {
        }

        public string FileName
        {
            get { return image; }
            set { image = value; }
        }

        public int Width
        {
            get { return this.width; }
            set { this.width = value; }
        }

        public int Height
        {
            get { return this.height; }
            set { this.height = value; }
        }
    }


}
