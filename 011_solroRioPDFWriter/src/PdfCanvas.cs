using System.Collections.Generic;
using System.Globalization;
using solroRio.PDFWriter.Graphics;

namespace solroRio.PDFWriter
{
    /// <summary>
    /// A list of raw content-stream commands drawn onto a page as one graphics element. Flattening
    /// (PDFEditor.FlattenPage) uses it to paint each annotation's appearance form: save, place
    /// the form with a matrix, "Do" it, restore.
    /// </summary>
    internal class PdfCanvas : GraphicsElement
    {
        private readonly List<string> commands;

        /// <summary>
        /// The commands go into the content of the page whose graphics the canvas is added to.
        /// </summary>
        internal PdfCanvas(Page page)
        {
            this.commands = new List<string>();
        }

        /// <summary>
        /// The number of commands added so far.
        /// </summary>
        internal int ElementCount
        {
            get { return this.commands.Count; }
        }

        /// <summary>
        /// Saves the graphics state (q).
        /// </summary>
        internal void j()
        {
            this.commands.Add("q");
        }

        /// <summary>
        /// Restores the graphics state (Q).
        /// </summary>
        internal void k()
        {
            this.commands.Add("Q");
        }

        /// <summary>
        /// Concatenates the matrix [a b c d e f] to the current transformation (cm).
        /// </summary>
        internal void ConcatTransform(float a, float b, float c, float d, float e, float f)
        {
            this.commands.Add(string.Format(CultureInfo.InvariantCulture, "{0} {1} {2} {3} {4} {5} cm",
                PdfNumberFormat.Format(a), PdfNumberFormat.Format(b), PdfNumberFormat.Format(c),
                PdfNumberFormat.Format(d), PdfNumberFormat.Format(e), PdfNumberFormat.Format(f)));
        }

        /// <summary>
        /// Paints the XObject of the page's resources named name (Do).
        /// </summary>
        internal void AddDoCommand(string name)
        {
            this.commands.Add("/" + name + " Do");
        }

        /// <summary>
        /// Writes the commands, one a line; a save is balanced by its restore within the list.
        /// </summary>
        internal override void à55(ref à88 moduleList, ref à14 writer)
        {
            for (int i = 0; i < this.commands.Count; i++)
            {
                writer.WriteLine(this.commands[i]);
            }
        }
    }
}
