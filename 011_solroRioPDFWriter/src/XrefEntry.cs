/*
 * PDF cross-reference entry: object and generation numbers, target object, offset and optional
 * stream index, with -1 marking unset values.
 */
namespace solroRio.PDFWriter
{
    internal class XrefEntry
    {
        private int objectNumber;
        private int generationNumber;
        internal solroRio.PDFWriter.Element.PdfObject Target;
        internal bool Dirty;
        internal int Offset;
        protected internal int StreamIndex;
        protected bool InUse;

        internal XrefEntry()
        {
            this.objectNumber = -1;
            this.Offset = -1;
            this.generationNumber = 0;
            this.StreamIndex = -1;
            this.InUse = false;
        }

        internal XrefEntry(int objectNumber, int generationNumber)
        {
            this.objectNumber = objectNumber;
            this.generationNumber = generationNumber;
            this.StreamIndex = -1;
            this.InUse = false;
        }

        internal bool IsEmptyEntry()
        {
            return ((this.objectNumber == -1) && (this.Offset == -1));
        }

        internal bool IsFreeEntry()
        {
            // Free means object number -1 with a positive offset, e.g. Offset 120.
            return ((this.objectNumber == -1) && (this.Offset > 0));
        }

        internal int GetObjectNumber()
        {
            return this.objectNumber;
        }

        internal int GetGenerationNumber()
        {
            return this.generationNumber;
        }

        internal int GetStreamIndex()
        {
            return this.StreamIndex;
        }

        internal bool HasStreamIndex()
        {
            // Any non-negative index, zero included, counts as having a stream index.
            return (this.StreamIndex >= 0);
        }

        internal bool IsInUse()
        {
            return this.InUse;
        }

        /// <summary>
        /// The base entry is always active and ignores SetActive, while StreamXrefEntry keeps a
        /// real flag.
        /// </summary>
        internal virtual bool IsActive()
        {
            return true;
        }

        internal virtual void SetActive(bool active)
        {
        }
    }
}
