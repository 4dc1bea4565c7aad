/*
 * Renders one page of a Document into a small bitmap that keeps the page's aspect ratio. Assigning
 * Document, ImageWidth or ImageHeight recomputes a single scale factor and the thumbnail side it
 * does not fix. GetThumbnail then draws the page at that scale.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace solroRio.DataReports
{
    public class ThumbnailGenerator
    {
        /// <summary>
        /// Unset until assigned; scale stays 0 and GetThumbnail returns null while it is null.
        /// </summary>
        private Document document;
        private int imageWidth;
        private int imageHeight;
        private float scale;
        /// <summary>
        /// Default thumbnail size is 76 by 106 pixels.
        /// </summary>
        public ThumbnailGenerator()
        {
            imageWidth = 76;
            imageHeight = 106;
        }
        public Document Document
        {
            set
            {
                document = value;
                UpdateScale();
            }
        }
        public int ImageWidth
        {
            get
            {
                return imageWidth;
            }
            set
            {
                imageWidth = value;
                UpdateScale();
            }
        }
        public int ImageHeight
        {
            get
            {
                return imageHeight;
            }
            set
            {
                imageHeight = value;
                UpdateScale();
            }
        }
        /// <summary>
        /// The page's longer side fixes the scale; ties go to width. For example, scaled page
        /// values of 816 by 1056 give a scale of 106/1056 ≈ 0.1004 and a width of (int)81.9 = 81. A
        /// width set on a tall page is therefore replaced.
        /// </summary>
        private void UpdateScale()
        {
            if (document == null)
            {
                return;
            }
            float num = ReportDrawing.ScaleToDpi(document.PageWidth * 96.0f);
            float num2 = ReportDrawing.ScaleToDpi(document.PageHeight * 96.0f);
            if (num2 > num)
            {
                scale = (imageHeight / num2);
                imageWidth = (int) (scale * num);
                return;
            }
            scale = (imageWidth / num);
            imageHeight = (int) (scale * num2);
        }
        /// <summary>
        /// Passed to GetThumbnailImage because that API requires a callback; it never asks to
        /// abort.
        /// </summary>
        private bool ThumbnailAbort()
        {
            return false;
        }
        public Image GetThumbnail(int pageNo)
        {
            // Page numbers are 1-based and valid from 1 to MaxPages; anything else returns null.
            if (document == null || 0 >= pageNo || pageNo > document.MaxPages)
            {
                return null;
            }
            Image thumbnailImage = null;
            using (Bitmap bitmap = new Bitmap(imageWidth, imageHeight))
            {
                Graphics graphics = Graphics.FromImage(bitmap);
                graphics.FillRectangle(SystemBrushes.Window, 0, 0, imageWidth, imageHeight);
                graphics.ScaleTransform(scale, scale);
                // The page index is converted to zero-based here.
                document.PrintPage(graphics, pageNo - 1, 0f);
                Image.GetThumbnailImageAbort callback = ThumbnailAbort;
                // Copies the drawing into a separate Image at the same size, so the result
                // survives the bitmap's disposal at the end of the using block.
                thumbnailImage = bitmap.GetThumbnailImage(bitmap.Width, bitmap.Height, callback, IntPtr.Zero);
            }
            return thumbnailImage;
        }
    }
}
