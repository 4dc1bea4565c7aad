using System;

namespace solroRio.PDFWriter
{
    /// <summary>
    /// PDFWriter Exception
    /// </summary>
    public class PDFWriterException : Exception
    {
        /// <summary>
        /// Constructor that accepts a string describing the Exception
        /// </summary>
        /// <param name="message">The error of the exception</param>
        public PDFWriterException(string message) 
            : base(message)
        {
        }
    }
}
