/*
 * Reads an EMF+ string format object into its format flags, horizontal and vertical alignment,
 * first tab offset and two tab values. It reads fields in a fixed sequence from the parser's
 * reader, passing over the language and digit-substitution fields and four bytes after the first
 * tab offset. Raw 32-bit values are cast straight to the enums without range checks. If any read
 * throws, null is returned. Render draws nothing.
 */
using System.Linq;
using System.Drawing;

namespace solroRio.PDFWriter.ToolKit
{
    internal class EmfPlusStringFormatRecord:EmfPlusRecord
    {
        internal EmfPlusStringFormat Format;

        internal StringAlignment Alignment;

        internal StringAlignment LineAlignment;

        internal float FirstTabOffset;

        internal float TabStopSpacing;

        internal float TabStopLength;
        
        internal EmfPlusStringFormatRecord(byte objID)
            :base(objID)
        {

        }

        internal override ElementKind Kind
        {
            get
            {
                return ElementKind.StringFormat;
            }
        }

        internal static EmfPlusStringFormatRecord ReadStringFormat(byte objID,
            ref EmfPlusParser b)
        {
            EmfReader bh =  b.Reader;

            EmfPlusStringFormatRecord eStringFormat = new EmfPlusStringFormatRecord(objID);

            try
            {
                // Reads past the leading 32-bit field.
                bh.ReadUInt32();

                eStringFormat.Format = (EmfPlusStringFormat)(int)bh.ReadUInt32();

                bh.Skip(4); //Language ID:unused.Language;
                
                eStringFormat.Alignment = (StringAlignment)(int)bh.ReadUInt32();

                eStringFormat.LineAlignment = (StringAlignment)(int)bh.ReadUInt32();

                bh.Skip(8);  //DigitSubstitution


                eStringFormat.FirstTabOffset = bh.ReadFloat();

                bh.Skip(4);

                eStringFormat.TabStopSpacing = bh.ReadFloat();

                eStringFormat.TabStopLength = bh.ReadFloat();
                
            }
            catch
            {
                eStringFormat = null;
            }

            return eStringFormat;
        }

        internal override void Render(ref EmfPlusParser b)
        {
        }
    }
}
