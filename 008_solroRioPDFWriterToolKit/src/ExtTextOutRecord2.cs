/*
 * Reads an 8-bit text output record, whose text AnsiTextRecord parses, and then draws it or queues
 * it. Reading and Apply match the wide-character record step for step, apart from the record type
 * and the text type.
 */
namespace solroRio.PDFWriter.ToolKit
{
    internal class ExtTextOutRecord2 : MetaRecordHandler
    {
        internal System.Drawing.Rectangle Bounds;
        internal int Options;
        internal float ReferenceX;
        internal float ReferenceY;
        internal AnsiTextRecord Text;

        internal ExtTextOutRecord2()
        : base(MetaRecordType.EMR_EXTTEXTOUTA)
        {
        }

        internal override bool TryRead(int tagID, int len, ref EmfRendererBase renderer)
        {
            EmfReader reader = renderer.Reader;

            bool flag = false;

            try
            {
                Bounds = reader.ReadRectangle();
                Options = reader.ReadUIntAsInt();
                ReferenceX = reader.ReadFloat();
                ReferenceY = reader.ReadFloat();
                // The text parser carries on from where the fixed fields end, so changing their
                // order moves its starting point.
                Text = new AnsiTextRecord(reader);

                flag = true;
            }
            catch
            {
                flag = false;
            }

            return flag;
        }

        internal override void Apply(ref EmfRendererBase renderer)
        {
            if (Text != null)
            {
                // A non-null ActiveBrush collects the record instead of drawing it; once it is
                // cleared, as the stroke and clip-path records do, later text draws at once.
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
