/*
 * Reads a string one character at a time as a PDF input buffer, using a cursor that sits just
 * before the next character. Read_gm advances the cursor and returns the character code,
 * MoveBack_gm steps it back one, Seek_gm sets it directly, and Close_gm releases the string.
 */
using solroRio.PDFWriter.Element;

namespace solroRio.PDFWriter
{
    internal class InputBufferText_gm : PDFInputBuffer_gm
    {
        private string _data_pm;

        internal InputBufferText_gm(string input_pm)
        {
            // A cursor of -1 means nothing has been read yet, so the first Read_gm returns the
            // character at index 0.
            charPos_gm = -1;

            _data_pm = input_pm;
        }

        internal override int CharPos_gm
        {
            get
            {
                return charPos_gm;
            }
        }

        internal override int Length_gm
        {
            get
            {
                return _data_pm.Length;
            }
        }

        internal override void MoveBack_gm(int ch)
        {
            // An argument of -1 is the end-of-input value from Read_gm, which did not advance the
            // cursor, so no step back is made.
            if (ch != -1 && charPos_gm > -1)
            {
                charPos_gm--;
            }
        }

        internal override void MoveBack_gm(byte b)
        {
            if (charPos_gm > -1)
            {
                charPos_gm--;
            }
        }

        internal override int Read_gm()
        {
            // At the last character the cursor stays put and -1 is returned, for example on every
            // read after the fifth from a five-character string.
            if (charPos_gm + 1 < Length_gm)
            {
                charPos_gm++;
                return _data_pm[charPos_gm];
            }
            return -1;
        }

        internal override void Seek_gm(int pos)
        {
            charPos_gm = pos;
        }

        internal override void Close_gm()
        {
            // Resets the cursor to its unread state along with dropping the text.
            _data_pm = null;

            charPos_gm = -1;
        }
    }
}
