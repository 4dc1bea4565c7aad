/*
 * Reads a wide-character text output record and either draws it at once or hands it to the paint
 * object being collected. While renderer.ActiveBrush is set, the record is added to that object
 * instead of drawn. The stroke records take the object and play it back, and the clip-path record
 * drops it.
 */
namespace solroRio.PDFWriter.ToolKit
{
    internal class ExtTextOutAltRecord : MetaRecordHandler
    {
        internal System.Drawing.Rectangle Bounds;
        internal int Options;
        internal float ReferenceX;
        internal float ReferenceY;
        internal UnicodeTextRecord Text;

        internal ExtTextOutAltRecord()
        : base(MetaRecordType.EMR_EXTTEXTOUTW)
        {
        }

        internal override bool TryRead(int tagID, int len, ref EmfRendererBase renderer)
        {
            EmfReader reader = renderer.Reader;

            bool result = false;

            try
            {
                Bounds = reader.ReadRectangle();
                Options = reader.ReadUIntAsInt();
                ReferenceX = reader.ReadFloat();
                ReferenceY = reader.ReadFloat();
                // UnicodeTextRecord reads the rest of the record, so these four fields must be
                // read first and in this order.
                Text = new UnicodeTextRecord(reader);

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
            if (Text != null)
            {
                // The stroke and stroke-and-fill records clear ActiveBrush before they play the
                // object, so text reached during that playback is not added again.
                if (renderer.ActiveBrush != null)
                {
                    renderer.ActiveBrush.Add(this);
                }
                else
                {
                    Text.Draw(ref renderer);
                }
            }
        }
    }
}
