/*
 * Cross-reference entry with a real active flag, where the base class always reports active and
 * ignores SetActive.
 */
namespace solroRio.PDFWriter
{
    internal class StreamXrefEntry : XrefEntry
    {
        private bool active;

        internal StreamXrefEntry() : this(-1, -1)
        {
            // Object number -1 with Offset -1 makes IsEmptyEntry true.
            this.Offset = -1;
            this.active = false;
        }

        internal StreamXrefEntry(int objectNumber, int generationNumber) : base(objectNumber, generationNumber)
        {
            // -1 means no stream index, so HasStreamIndex returns false.
            this.StreamIndex = -1;
            this.InUse = true;
            this.active = false;
        }

        internal StreamXrefEntry(int streamIndex, int objectNumber, int indexInStream) : base(objectNumber, 0)
        {
            // Generation is fixed at 0, and active stays at its default false.
            this.StreamIndex = streamIndex;
            this.InUse = true;
        }

        internal override bool IsActive()
        {
            return this.active;
        }

        internal override void SetActive(bool active)
        {
            this.active = active;
        }
    }
}
