/*
 * Reads a stroke path record and, when renderer.ActiveBrush holds a collected paint object, plays
 * it back through EmfParser.PlayRecords with stroking only.
 */
namespace solroRio.PDFWriter.ToolKit
{
    internal class StrokePathRecord : MetaRecordHandler
    {
        internal System.Drawing.Rectangle StrokeBounds;
        internal StrokePathRecord()
        : base(MetaRecordType.EMR_STROKEPATH)
        {
        }

        internal override bool TryRead(int tagID, int len, ref EmfRendererBase renderer)
        {
            EmfReader reader = renderer.Reader;

            bool result = false;

            try
            {
                StrokeBounds = reader.ReadRectangle();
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

            // Clearing ActiveBrush first means text records reached during playback are not queued
            // into the object being played.
            renderer.ActiveBrush = null;
            // Only stroke is requested here, where the stroke-and-fill record also asks for fill.
            GraphicsMode mode = GraphicsHelper.EnsureAdvancedMode(renderer.BkMode, GraphicsMode.stroke);
            EmfParser.PlayRecords(ref renderer, path, mode,renderer.HasPendingPath);
        }
    }
}
