using System;
using System.Collections.Generic;
using solroRio.PDFWriter.Element;

namespace solroRio.PDFWriter
{
    /// <summary>
    /// An annotation of a page read from a file with the replies to it (annotations whose /IRT
    /// points at it), as the annotation exports list them: a thread head first, its replies below.
    /// </summary>
    public class AnnotGroup
    {
        private readonly PdfObject annot;
        private readonly bool hasReplies;
        private readonly List<AnnotGroup> childAnnots = new List<AnnotGroup>();

        /// <summary>
        /// A group for the annotation; threadHead is true for an annotation that replies to none
        /// (its replies quote its content).
        /// </summary>
        public AnnotGroup(PdfObject annot, bool threadHead)
        {
            this.annot = annot;
            this.hasReplies = threadHead;
        }

        /// <summary>
        /// The annotation object.
        /// </summary>
        public PdfObject Annot
        {
            get { return this.annot; }
        }

        /// <summary>
        /// The replies, each with its own replies.
        /// </summary>
        public List<AnnotGroup> ChildAnnots
        {
            get { return this.childAnnots; }
        }

        /// <summary>
        /// True for a thread head: the exports write its content, with its row id, beside each
        /// reply.
        /// </summary>
        public bool HasReplies
        {
            get { return this.hasReplies; }
        }

        /// <summary>
        /// The object number of the annotation.
        /// </summary>
        public int ObjectNumber
        {
            get { return this.annot != null ? this.annot.ObjectNumber : -1; }
        }
    }

    /// <summary>
    /// An annotation with the object number of the annotation it replies to (/IRT; -1 for none),
    /// sorted by that number so thread heads come first and replies to one annotation together.
    /// </summary>
    internal class AnnotationIrtEntry : IComparable<AnnotationIrtEntry>
    {
        private readonly PdfObject mainAnnotObj;
        private readonly int irtAnnotObjID;

        internal AnnotationIrtEntry(PdfObject annot, int irtAnnotObjID)
        {
            this.mainAnnotObj = annot;
            this.irtAnnotObjID = irtAnnotObjID;
        }

        /// <summary>
        /// The annotation.
        /// </summary>
        internal PdfObject MainAnnotObj
        {
            get { return this.mainAnnotObj; }
        }

        /// <summary>
        /// The object number of the annotation replied to, or -1.
        /// </summary>
        internal int IRTAnnotObjID
        {
            get { return this.irtAnnotObjID; }
        }

        /// <summary>
        /// The object number of the annotation.
        /// </summary>
        internal int AnnotObjId
        {
            get { return this.mainAnnotObj != null ? this.mainAnnotObj.ObjectNumber : -1; }
        }

        /// <summary>
        /// By replied-to number, then by the annotation's own number (its order in the file).
        /// </summary>
        public int CompareTo(AnnotationIrtEntry other)
        {
            if (other == null)
                return 1;
            int result = this.irtAnnotObjID.CompareTo(other.irtAnnotObjID);
            return result != 0 ? result : this.AnnotObjId.CompareTo(other.AnnotObjId);
        }
    }
}
