/*
 * Binds a rich text control to data fields and measures rich text sections. When given a field
 * collection, the constructor records each field whose [!Name] tag appears in the control's text.
 * Measure resizes a section's height to its rendered content within the control's CanGrow and
 * CanShrink limits, and returns the section's bottom edge.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace solroRio.DataReports
{
    internal class RichTextBinding
    {
        internal obtaDexField Field;
        internal obtaDexRichText RichText;
        internal obtaDexField[] Fields;
        internal RichTextSection Item;

        internal RichTextBinding(ref obtaDexRichText richText)
        {
            this.RichText = richText;
        }

        internal RichTextBinding(ref obtaDexRichText richText, ref FieldsCollection fields)
        {
            this.RichText = richText;
            this.CollectFields(ref fields);
        }

        private void CollectFields(ref FieldsCollection fields)
        {
            ArrayList found = new ArrayList();
            // Only data-bound controls with RTF are searched. When no tag is found, Fields stays
            // null rather than becoming an empty array. Example: a field named Total is kept if
            // the text contains [!Total].
            if (this.RichText.DataBound && !Helper.IsNullString(this.RichText.RTF)) {
                foreach (obtaDexField field in fields) {
                    string tag = string.Format("[!{0}]", field.Name);
                    if (this.RichText.Find(tag, RichTextBoxFinds.None) != -1) {
                        found.Add(field);
                    }
                }
                if (found.Count > 0) {
                    this.Fields = new obtaDexField[found.Count];
                    found.CopyTo(this.Fields);
                }
            }
        }

        internal static float Measure(ref RichTextSection section, ref Bounds2 available)
        {
            if (!Helper.IsNullString(section.Rtf)) {
                Bounds2 bounds = section.Bounds;
                obtaDexRichText richText = section.Renderer.RichText;
                // With neither CanGrow nor CanShrink set, the bounds are left alone and no box is
                // created.
                if (richText.CanGrow || richText.CanShrink) {
                    ReportDrawing.GetMeasureGraphics();
                    RichTextBox box = RichTextSection.Type();
                    float height;
                    try {
                        box.Rtf = section.Rtf;
                        height = ReportDrawing.MeasureRichTextHeight(null, box.Handle, box.TextLength, bounds.Right, bounds.Bottom);
                    }
                    finally {
                        // The temporary box is disposed even if setting the Rtf or measuring
                        // throws.
                        box.Dispose();
                    }
                    // A zero or negative measured height changes nothing. A shorter height shrinks
                    // the bounds only with CanShrink, and an equal or taller one grows them only
                    // with CanGrow.
                    if (height > 0f) {
                        if (height < section.Bounds.Bottom) {
                            if (richText.CanShrink) {
                                Bounds2.SetBottom(ref section.Bounds, height);
                            }
                        }
                        else if (richText.CanGrow) {
                            Bounds2.SetBottom(ref section.Bounds, height);
                        }
                    }
                }
            }
            // Top plus the possibly updated height gives the section's bottom edge.
            return section.Bounds.Top + section.Bounds.Bottom;
        }
    }
}
