/*
 * Describes one codespace range as a start and an end byte sequence, and tests whether a character
 * code of a given byte length falls inside that range.
 */
using System;

namespace solroRio.PDFWriter
{
    public class CodespaceRange
    {
        byte[] start;
        byte[] end;

        public CodespaceRange()
        { }

        public byte[] getEnd()
        { return end; }

        public void setEnd(Byte[] endBytes)
        { end = endBytes; }

        public byte[] getStart()
        { return start; }

        /**
     * Set the start data.
     *
     * @param startBytes The bytes for the start data, must not be null.
     */
        public void setStart(byte[] startBytes)
        { start = startBytes; }

        /// <summary>
        /// The length must lie between the start and end lengths. Each byte is then checked on its
        /// own against the bound of the same length, as an unsigned value; this is not a
        /// lexicographic comparison. For example, with start {0x81,0x40} and end {0xFE,0xFE}, the
        /// code {0x90,0x30} passes the end test, then fails because 0x40 &gt; 0x30.
        /// </summary>
        public bool isInRange(byte[] code, int offset, int length)
        {
            int rangeByte;
            int codeByte;
            if ((length < start.Length) || (length > end.Length))
            {
                return false;
            }
            // When the length lies strictly between the two bound lengths, neither loop runs and
            // the code counts as in range.
            if (end.Length == length)
            {
                for (int i = 0; i < end.Length; i++)
                {
                    rangeByte = end[i] & 0xFF;
                    codeByte = code[offset + i] & 0xFF;
                    if (rangeByte < codeByte) // end of the range is too 'big' 
                    {
                        return false;
                    }
                }
            }
            if (start.Length == length)
            {
                for (int i = 0; i < start.Length; i++)
                {
                    rangeByte = start[i] & 0xFF;
                    codeByte = code[offset + i] & 0xFF;
                    if (rangeByte > codeByte) // start of the range is too 'big' 
                    {
                        return false;
                    }
                }
            }
            return true;
        }
    }
}
