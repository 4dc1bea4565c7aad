/*
 * Writes a report document's page range as XPS, to a file or to a stream, by wrapping it in an
 * XPSDocumentPaginator and passing that to the WPF XPS document writer. The shared _bIsExporting
 * flag is cleared when an export starts and set once writing succeeds. ExportUsingSTAThread runs
 * the stream export on its own single-threaded apartment thread and polls this flag to know when
 * to stop waiting. If the wait runs out while the worker is still running, it aborts the worker.
 */
using System.IO.Packaging;
using System.Threading;
using System.Windows;
using System.Windows.Xps;
using System.Windows.Xps.Packaging;
using System.Windows.Xps.Serialization;

namespace solroRio.DataReports.XPSExport
{
    public class XPSDocument
    {
        public XPSDocument()
        {
            
        }
        /// <summary>
        /// Exports pages 1 through MaxPages. A MaxPages of zero or less is caught by the range
        /// check, which returns without writing.
        /// </summary>
        public void Export(DataReports.Document document, string filename)
        {
            Export(document, filename, 1, (int)document.MaxPages);
        }
        public void Export(DataReports.Document document, string filename, int fromPageNo, int toPageNo)
        {
            _bIsExporting = false;
            // An empty document or a bad range, such as 3 to 2, returns before any file is
            // created, with the flag still false.
            if (document.MaxPages <= 0 || fromPageNo <= 0 || fromPageNo > toPageNo)
                return;

            XpsDocument doc = null;
            try
            {                
                XPSDocumentPaginator documnetPaginator = new XPSDocumentPaginator(document, fromPageNo, toPageNo);
                doc = new XpsDocument(filename, System.IO.FileAccess.Write);
                System.Windows.Xps.Packaging.XpsDocument.CreateXpsDocumentWriter(doc).Write(documnetPaginator);
            }
            finally
            {
                // Closing the document in finally releases the file even when the writer throws.
                // In that case the exception skips the last line, so the flag stays false.
                if (doc != null)
                    doc.Close();
            }
            _bIsExporting = true;
        }
        public void Export(DataReports.Document document, System.IO.Stream stream)
        {
            Export(document, stream, 1, (int)document.MaxPages);
        }
        public void Export(DataReports.Document document, System.IO.Stream stream, int fromPageNo, int toPageNo)
        {
            // Stays false while writing and turns true once the pages are written. A failure goes
            // on to the caller and leaves it false.
            _bIsExporting = false;
            if (document.MaxPages <= 0 || fromPageNo <= 0 || fromPageNo > toPageNo)
            {
                // A rejected range counts as a finished export here.
                _bIsExporting = true;
                return;
            }

            try
            {
                // Open the Package and create the XpsDocument.
                using (Package package = Package.Open(stream, System.IO.FileMode.OpenOrCreate))
                {
                    // The nested using blocks close the XpsDocument before the Package that holds
                    // it.
                    using (XpsDocument doc = new XpsDocument(package, CompressionOption.Maximum))
                    {
                        XPSDocumentPaginator documnetPaginator = new XPSDocumentPaginator(document, fromPageNo, toPageNo);
                        System.Windows.Xps.Packaging.XpsDocument.CreateXpsDocumentWriter(doc).Write(documnetPaginator);
                    }
                }
            }
            catch (System.Exception ex)
            {
                throw;
            }
            _bIsExporting = true;
        }

        public void ExportUsingSTAThread(Document document, System.IO.Stream stream, int fromPageNo, int toPageNo, int maxRunTime)
        {
            _bIsExporting = false;
            // These are the same checks Export makes. Here the method returns without starting a
            // thread, and the flag stays false.
            if (document.MaxPages <= 0 || fromPageNo <= 0 || fromPageNo > toPageNo)
                return;
            
            System.Exception failure = null;
            Thread t = null;
            try
            {
                // A failure of the export is kept and thrown to the caller below: left unhandled on
                // the worker thread it would end the process.
                t = new Thread(delegate()
                {
                    try
                    {
                        Export(document, stream, fromPageNo, toPageNo);
                    }
                    catch (System.Exception ex)
                    {
                        failure = ex;
                        _bIsExporting = true;
                    }
                });
                // The WPF objects behind the XPS writer need an STA thread. Being a foreground
                // thread, the worker also keeps the process alive until it ends.
                t.SetApartmentState(ApartmentState.STA);
                t.Priority = ThreadPriority.AboveNormal;
                t.IsBackground = false;
                t.Start();

                int iRuntime = 0;
                // Values under 5 are raised to 5 seconds. With 2, maxTime is 5000, so the loop
                // allows up to 5000 one-millisecond sleeps. This can take longer than 5 seconds,
                // since each sleep may overrun.
                int maxTime = (maxRunTime < 5 ? 5 : maxRunTime) * 1000; //To millisecond
                // Ends when the worker's Export sets _bIsExporting (the worker sets it too once it
                // has kept a failure) or the pass count runs out.
                while (_bIsExporting == false && iRuntime++ < maxTime)
                {
                    Thread.Sleep(1);
                }
                if (failure != null)
                    throw failure;
            }
            finally
            {
                // If the wait ran out while the worker was still writing, the worker is aborted. A
                // finished worker is no longer alive and is left alone.
                if (t != null && t.IsAlive)
                    t.Abort();
            }
        }

        /* Variables - Private */
        private bool _bIsExporting = false;
    }
}
