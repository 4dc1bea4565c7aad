/*
 * Declares the toolbar command kinds; the viewer passes one to each ImageButton and uses the
 * value's name to pick that button's image file.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using solroRio.DataReports.PDFExport;
using solroRio.DataReports;

using solroRio.DataReports.XPSExport;
using solroRio.DataReports.ImageExport;
using solroRio.DataReports.HTMLExport;
using solroRio.DataReports.XLSExport;

namespace solroRio.DataReports.WpfViewer {
    public enum CommandType { FirstPage, PreviousPage, NextPage, LastPage, Print, PrintCurrent, Save, Find, PageOfPages, Separator, LeftSpacer, ExportPDF, ExportHTML, ExportImage, External }
}
