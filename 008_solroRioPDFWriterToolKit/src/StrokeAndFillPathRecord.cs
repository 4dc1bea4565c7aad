/*
 * Reads a stroke-and-fill path record and, when renderer.ActiveBrush holds a collected paint
 * object, plays it back through EmfParser.PlayRecords with stroking and filling both requested.
 */
namespace solroRio.PDFWriter.ToolKit
{
    internal class StrokeAndFillPathRecord : MetaRecordHandler
    {
        internal System.Drawing.Rectangle StrokeAndFillBounds;
        internal StrokeAndFillPathRecord()
        : base(MetaRecordType.EMR_STROKEANDFILLPATH)
        {
        }

        internal override bool TryRead(int tagID, int len, ref EmfRendererBase renderer)
        {
            EmfReader reader = renderer.Reader;

            bool result = false;

            try
            {
                StrokeAndFillBounds = reader.ReadRectangle();
                result = true;
            }
            catch
            {
                result = false;
            }

            return result;
        }

        internal override void Apply(ref EmfRendererBase renderer)
        {
            PaintObject path = renderer.ActiveBrush;

            if (path == null)
            {
                return;
            }

            // The text output records check ActiveBrush in Apply, so clearing it before playback
            // keeps them from adding to the object being played.
            renderer.ActiveBrush = null;
            // The mode asked of EnsureAdvancedMode combines stroke and fill, and the renderer's
            // BkMode is passed along with it.
            GraphicsMode mode = GraphicsHelper.EnsureAdvancedMode(renderer.BkMode, (GraphicsMode.stroke | GraphicsMode.fill));
            EmfParser.PlayRecords(ref renderer, path, mode, renderer.HasPendingPath);
        }
    }
}
