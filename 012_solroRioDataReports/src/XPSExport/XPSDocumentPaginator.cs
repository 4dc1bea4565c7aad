using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;

namespace solroRio.DataReports.XPSExport
{
    /// <summary>
    /// Hands the report's pages from..to (1-based) to WPF one at a time: each page is the XAML canvas that
    /// XamlPageExporter writes, its pictures loaded from PNG bytes kept in ImageSourceLoader.htImages.
    /// </summary>
    public class XPSDocumentPaginator : DocumentPaginator
    {
        private readonly Document document;
        private readonly int fromPage;
        private readonly int toPage;
        private Size pageSize;

        public XPSDocumentPaginator(Document document, int fromPage, int toPage)
        {
            this.document = document;
            this.fromPage = Math.Max(fromPage, 1);
            this.toPage = Math.Min(toPage, (int)document.MaxPages);
            pageSize = new Size(document.PageWidth * 96.0, document.PageHeight * 96.0);
        }

        public override DocumentPage GetPage(int pageNumber)
        {
            // The converter keeps each picture's PNG bytes under a key; 003 writes the key into the Image's Tag.
            string xaml = XamlPageExporter.RenderPage(document, fromPage + pageNumber, image =>
            {
                string key = image.GetHashCode().ToString();
                ImageSourceLoader.htImages[key] = Helper.ToPngBytes(image);
                return "%WPFPRINT%" + key;
            }, false, false);
            if (string.IsNullOrEmpty(xaml))
                return DocumentPage.Missing;
            Canvas canvas = (Canvas)XamlReader.Parse(xaml);
            LoadImages(canvas);
            Rect rect = new Rect(pageSize);
            canvas.Measure(pageSize);
            canvas.Arrange(rect);
            canvas.UpdateLayout();
            return new DocumentPage(canvas, pageSize, rect, rect);
        }

        private static void LoadImages(DependencyObject element)
        {
            Image image = element as Image;
            if (image != null && image.Tag is string)
                image.Source = ImageSourceLoader.GetImageSource((string)image.Tag);
            foreach (object child in LogicalTreeHelper.GetChildren(element))
            {
                if (child is DependencyObject)
                    LoadImages((DependencyObject)child);
            }
        }

        public override bool IsPageCountValid
        {
            get { return true; }
        }

        public override int PageCount
        {
            get { return Math.Max(toPage - fromPage + 1, 0); }
        }

        public override Size PageSize
        {
            get { return pageSize; }
            set { pageSize = value; }
        }

        public override IDocumentPaginatorSource Source
        {
            get { return null; }
        }
    }

    /// <summary>
    /// The paginator the WPF viewer prints through (PrintDialog.PrintDocument): the same pages as the XPS export.
    /// </summary>
    public class XpsPrintPaginator : XPSDocumentPaginator
    {
        public XpsPrintPaginator(Document document, int fromPage, int toPage)
            : base(document, fromPage, toPage)
        {
        }
    }
}
