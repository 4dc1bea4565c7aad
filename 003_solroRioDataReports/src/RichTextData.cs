/*
 * Wraps a rich-text control and can list the fields its text refers to. The two-argument
 * constructor searches the RTF for "[!Name]" tokens, and MeasureHeight loads an item's RTF into a
 * shared RichTextBox to resize the item within the control's grow and shrink settings.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace solroRio.DataReports
{
    internal class RichTextData
    {
        internal obtaDexField Field;
        internal obtaDexRichText RichText;
        internal obtaDexField[] Fields;
        internal RichTextData(ref obtaDexRichText rtb)
        {
            RichText = rtb;
        }
        internal RichTextData(ref obtaDexRichText rtb, ref FieldsCollection fields)
        {
            RichText = rtb;
            CollectFields(ref fields);
        }
        /// <summary>
        /// Fields stays null unless the control is data bound, has RTF and contains at least one
        /// token; for example, a field named Price is found through the text "[!Price]".
        /// </summary>
        private void CollectFields(ref FieldsCollection fields)
        {
            System.Collections.ArrayList found = new System.Collections.ArrayList();
            if (RichText.DataBound && !Helper.IsNullString(RichText.RTF)) {
                string tmpfld;
                foreach (obtaDexField fld in fields) {
                    tmpfld = string.Format("[!{0}]", fld.Name);
                    if (RichText.Find(tmpfld, System.Windows.Forms.RichTextBoxFinds.None) != -1) {
                        found.Add(fld);
                    }
                }
                if (found.Count > 0) {
                    Fields = new obtaDexField[found.Count];
                    found.CopyTo(Fields);
                }
            }
        }
        /// <summary>
        /// Returns the item's bottom edge after any resize. A smaller measured height is applied
        /// only with CanShrink, an equal or larger one only with CanGrow, and a result of zero or
        /// less leaves the bounds unchanged.
        /// </summary>
        internal static float MeasureHeight(ref RenderItem sec, ref ItemBounds bounds)
        {
            if (!Helper.IsNullString(sec.Text)) {
                ItemBounds rect = sec.Bounds;
                RichTextData pg = sec.Data;
                obtaDexRichText rtb = pg.RichText;
                if (rtb.CanGrow || rtb.CanShrink) {
                    RichTextMeasurer.Reset();
                    System.Windows.Forms.RichTextBox lbl = RenderItem.MeasureBox;
                    // MeasureBox is one shared instance, so its previous RTF is replaced by this
                    // item's text before measuring.
                    lbl.Rtf = sec.Text;
                    float tmph = RichTextMeasurer.MeasureHeight(null, lbl.Handle, lbl.TextLength, rect.Width, rect.Height);
                    if (tmph > 0) {
                        if (tmph < sec.Bounds.Height) {
                            if (rtb.CanShrink) {
                                ItemBounds.SetHeight(ref sec.Bounds, tmph);
                            }
                        } else if (rtb.CanGrow) {
                            ItemBounds.SetHeight(ref sec.Bounds, tmph);
                        }
                    }
                }
            }
            return sec.Bounds.Top + sec.Bounds.Height;
        }
    }
}
