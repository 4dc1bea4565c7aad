/*
 * Builds render-time copies of rich text and picture controls, plus the page parameters that drive
 * them. GetRenderInfo copies a design-time control, reusing prepared geometry and colors unless
 * Parameters asks for fresh ones. SplitPorperties cuts rich text at a page break through
 * API.CalculateRTFChars, and Render substitutes field values into [!name] placeholders before
 * calling API.RenderRTF. All rich text work goes through one static RichTextBox, which is reloaded
 * with the RTF and colors at each use. ParameterArray keeps named section geometry and derives a
 * total section height that is checked against the page.
 */
using solroRio.Data;
using System;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace solroRio.DataReports
{
    /// <summary>
    /// Rich text element. StartIndex and EndIndex select the character range a page shows, with an
    /// EndIndex of -1 meaning to the end of the text.
    /// </summary>
    internal class RichTextControl : BaseControl
    {
        internal Control_Values m_Control_Values;
        internal RichText m_RichText;

        /// <summary>
        /// Field values as strings, stored by position to match m_RichText.m_Fields.
        /// </summary>
        internal string[] Values;
        internal string RTF;

        internal bool RightToLeft;

        internal int StartIndex;

        internal int EndIndex;

        /// <summary>
        /// A single RichTextBox shared by every instance; each method reloads its Rtf and colors
        /// before use, so uses must not overlap.
        /// </summary>
        internal static RichTextBox RichTextEngine;

        static RichTextControl()
        {
            RichTextEngine = new RichTextBox();
            RichTextEngine.ScrollBars = RichTextBoxScrollBars.None;
        }

        internal RichTextControl()
        {
            // Covers the whole text by default, from character 0 to the end.
            StartIndex = 0;
            EndIndex = -1;
        }

        internal RichTextControl(ref obtaDexControl c)
            : base(ref c)
        {
            obtaDexRichText richText = (obtaDexRichText)c;
            m_Control_Values = new Control_Values(richText.ForeColor, richText.BackColor);
            m_RichText = new RichText(ref richText);
            Values = null;

            StartIndex = 0;
            EndIndex = -1;
        }

        internal RichTextControl(ref obtaDexControl c, ref FieldsCollection Fields)
            : base(ref c)
        {
            obtaDexRichText richText = (obtaDexRichText)c;
            m_Control_Values = new Control_Values(richText.ForeColor, richText.BackColor);
            m_RichText = new RichText(ref richText, ref Fields);
            Values = null;

            StartIndex = 0;
            EndIndex = -1;
        }

        /// <summary>
        /// Builds the copy used for rendering. Each field value becomes a string, with null and
        /// DBNull turned into empty strings so Values stays aligned with Fields.
        /// </summary>
        internal static RichTextControl GetRenderInfo(ref RichTextControl rCtl, Parameters pc)
        {
            obtaDexRichText richText = rCtl.m_RichText.m_RichText;

            obtaDexField[] Fields = rCtl.m_RichText.m_Fields;
            RichTextControl RenderInfo = new RichTextControl();
            RenderInfo.m_RichText = rCtl.m_RichText;
            RenderInfo.NameOriginal = rCtl.NameOriginal;
            RenderInfo.Visible = richText.Visible;
            RenderInfo.Border = richText.Border;
            RenderInfo.RTF = richText.RTF;
            RenderInfo.RightToLeft = richText.RightToLeft;
            if (Fields != null)
            {
                RenderInfo.Values = new string[Fields.Length];
                int i = 0;
                foreach (obtaDexField iF in Fields)
                {
                    object _value = iF.Value;
                    if (_value != null && !(_value is System.DBNull))
                        RenderInfo.Values[i] = iF.Value.ToString();
                    else
                        RenderInfo.Values[i] = string.Empty;
                    i++;
                }
            }

            // A LocationOut other than Default takes geometry fresh from the design control;
            // otherwise the already prepared Location_n_Size is reused.
            if (pc.LocationOut != LocationOut.Default)
            {
                RenderInfo.Location_n_Size = new Location_n_Size(
                    richText.Left, richText.Top, richText.Width, richText.Height, true);
            }
            else
                RenderInfo.Location_n_Size = rCtl.Location_n_Size;

            // Same rule for colors: a ColorIn other than Default rebuilds them from the design
            // control.
            if (pc.ColorIn != ColorIn.Default)
            {
                RenderInfo.m_Control_Values = new Control_Values(
                    richText.ForeColor, richText.BackColor);
            }
            else
                RenderInfo.m_Control_Values = rCtl.m_Control_Values;

            return RenderInfo;
        }

        /// <summary>
        /// Creates the continuation of rCtl for the next page and shrinks rCtl to availableHeight.
        /// The continuation starts at the first character that did not fit, runs to the end, sits
        /// at top 0 and takes the measured remaining height.
        /// </summary>
        internal static RichTextControl SplitPorperties(ref RichTextControl rCtl, float availableHeight)
        {
            RichTextControl RenderInfo = new RichTextControl();
            RenderInfo.NameOriginal = rCtl.NameOriginal;
            RenderInfo.Location_n_Size = Location_n_Size.CompletePorperties(ref rCtl.Location_n_Size);
            RenderInfo.m_Control_Values = rCtl.m_Control_Values;
            RenderInfo.Visible = rCtl.Visible;
            RenderInfo.Border = rCtl.Border;
            RenderInfo.Complete = true;
            RenderInfo.m_RichText = rCtl.m_RichText;
            RenderInfo.Values = rCtl.Values;
            RenderInfo.RightToLeft = rCtl.RightToLeft;
            RenderInfo.RTF = rCtl.RTF;

            // The shared engine is reloaded here because measuring reads its handle and text
            // length.
            RichTextEngine.Rtf = rCtl.RTF;
            RichTextEngine.ForeColor = rCtl.m_Control_Values.ForeColor;
            RichTextEngine.BackColor = rCtl.m_Control_Values.BackColor;

            int nextStart = rCtl.StartIndex;
            float nextHeight = 0;
            float extraHeight = 0;
            API.CalculateRTFChars(RichTextEngine.Handle, RichTextEngine.TextLength,
                RenderInfo.Location_n_Size.Width, RenderInfo.Location_n_Size.Height, availableHeight,
                ref nextStart, out nextHeight, out extraHeight);

            // rCtl now ends just before the split; for example, nextStart 350 makes rCtl cover
            // characters up to 349.
            if (nextStart > -1)
                rCtl.EndIndex = nextStart - 1;
            rCtl.Height = availableHeight;

            RenderInfo.StartIndex = nextStart;
            RenderInfo.EndIndex = -1;
            RenderInfo.Top = 0;
            RenderInfo.Height = nextHeight;
            RenderInfo.MutipageNumber = rCtl.MutipageNumber;

            return RenderInfo;
        }

        /// <summary>
        /// Loads the RTF, replaces every [!name] occurrence of each field with its value, then
        /// draws the chosen range. Values must already have been filled by GetRenderInfo in field
        /// order.
        /// </summary>
        internal static void Render(System.Drawing.Graphics g, RichTextControl rCtl, RectangleF CanvasBounds)
        {
            RichText richText = rCtl.m_RichText;
            obtaDexField[] Fields = richText.m_Fields;

            RichTextEngine.Rtf = rCtl.RTF;
            RichTextEngine.ForeColor = rCtl.m_Control_Values.ForeColor;
            RichTextEngine.BackColor = rCtl.m_Control_Values.BackColor;

            if (Fields != null)
            {
                // lastIndex moves forward for every field, whether or not its placeholder is
                // found, matching the position-by-position order built in GetRenderInfo.
                int lastIndex = 0;
                foreach (obtaDexField iF in Fields)
                {
                    string replaceStr = string.Format("[!{0}]", iF.Name);
                    // Find selects the match, so setting SelectedText replaces exactly the
                    // placeholder.
                    int FoundPos = RichTextEngine.Find(replaceStr);

                    if (FoundPos == -1)
                    {
                        lastIndex++;
                        continue;
                    }

                    string strValue = rCtl.Values[lastIndex];
                    lastIndex++;

                    while (FoundPos != -1)
                    {
                        RichTextEngine.SelectionLength = replaceStr.Length;

                        // Values that Helper.IsNullString flags are shown as the literal text
                        // [Null].
                        if (Helper.IsNullString(strValue))
                            RichTextEngine.SelectedText = "[Null]";
                        else
                            RichTextEngine.SelectedText = strValue;

                        FoundPos = RichTextEngine.Find(replaceStr);
                    }
                }
            }

            // -1 means to the end, using the text length after substitution.
            int EndIndex = rCtl.EndIndex == -1 ? RichTextEngine.TextLength : rCtl.EndIndex;

            // RightToLeft is passed as the second flag of RenderRTF, so when it is true the range
            // is drawn into a Bitmap instead of a metafile.
            API.RenderRTF(g, RichTextEngine.Handle, RichTextEngine.BackColor, rCtl.Border, CanvasBounds,
                false, rCtl.RightToLeft, rCtl.StartIndex, EndIndex);
        }
    }

    /// <summary>
    /// Picture element; its image, file name and display settings are handed to the design-time
    /// picture's Render.
    /// </summary>
    internal class PictureControl : BaseControl
    {
        internal Picture m_Picture;
        internal PictureProperty PictureProperty;

        internal System.Drawing.Image Image;
        internal string ImageFile;

        internal PictureControl()
        {
        }

        internal PictureControl(ref obtaDexControl c)
            : base(ref c)
        {
            obtaDexPicture picture = (obtaDexPicture)c;
            m_Picture = new Picture(ref picture);
            PictureProperty = new PictureProperty(picture.PictureAlignment, picture.SizeMode, picture.BackColor);
            Image = picture.Image;
            ImageFile = picture.ImageFile;
        }

        /// <summary>
        /// Same reuse pattern as the rich text version, with PictureIn choosing whether alignment,
        /// size mode and back color come fresh from the design control.
        /// </summary>
        internal static PictureControl GetRenderInfo(ref PictureControl pCtl, Parameters pc)
        {
            obtaDexPicture picture = pCtl.m_Picture.m_Picture;

            PictureControl RenderInfo = new PictureControl();
            RenderInfo.NameOriginal = pCtl.NameOriginal;
            RenderInfo.Visible = picture.Visible;
            RenderInfo.Border = picture.Border;
            RenderInfo.Image = picture.Image;
            RenderInfo.ImageFile = picture.ImageFile;
            RenderInfo.m_Picture = pCtl.m_Picture;
            if (pc.LocationOut != LocationOut.Default)
            {
                RenderInfo.Location_n_Size = new Location_n_Size(
                    picture.Left, picture.Top, picture.Width, picture.Height, true);
            }
            else
                RenderInfo.Location_n_Size = pCtl.Location_n_Size;

            if (pc.PictureIn != PictureIn.Default)
            {
                RenderInfo.PictureProperty = new PictureProperty(
                    picture.PictureAlignment, picture.SizeMode, picture.BackColor);
            }
            else
                RenderInfo.PictureProperty = pCtl.PictureProperty;

            return RenderInfo;
        }

        /// <summary>
        /// Copy for a continuation page, marked Complete and with its Location_n_Size completed by
        /// Location_n_Size.CompletePorperties.
        /// </summary>
        internal static PictureControl CompletePorperties(ref PictureControl pCtl)
        {
            PictureControl RenderInfo = new PictureControl();
            RenderInfo.NameOriginal = pCtl.NameOriginal;
            RenderInfo.Location_n_Size = Location_n_Size.CompletePorperties(ref pCtl.Location_n_Size);
            RenderInfo.PictureProperty = pCtl.PictureProperty;
            RenderInfo.Visible = pCtl.Visible;
            RenderInfo.Border = pCtl.Border;
            RenderInfo.Complete = true;
            RenderInfo.m_Picture = pCtl.m_Picture;
            RenderInfo.Image = pCtl.Image;
            RenderInfo.ImageFile = pCtl.ImageFile;
            RenderInfo.MutipageNumber = pCtl.MutipageNumber;

            return RenderInfo;
        }

        internal static void Render(System.Drawing.Graphics g, PictureControl pCtl, RectangleF CanvasBounds)
        {
            PictureProperty p = pCtl.PictureProperty;
            // Image is passed by reference, so the picture's Render can replace the stored image.
            pCtl.m_Picture.m_Picture.Render(g, CanvasBounds, ref pCtl.Image, pCtl.ImageFile, p.PictureAlignment, p.SizeMode, p.BackColor);
        }
    }

    internal class Picture
    {
        internal obtaDexField m_TempField;
        internal obtaDexPicture m_Picture;

        internal Picture(ref obtaDexPicture picture)
        {
            this.m_Picture = picture;
        }
    }

    internal class PictureProperty
    {
        internal PictureAlignment PictureAlignment;
        internal SizeMode SizeMode;
        internal System.Drawing.Color BackColor;

        internal PictureProperty(PictureAlignment picAlignment, SizeMode sizeMode, System.Drawing.Color backColor)
        {
            this.PictureAlignment = picAlignment;
            this.SizeMode = sizeMode;
            this.BackColor = backColor;
        }
    }

    /// <summary>
    /// Flags telling GetRenderInfo which properties to take fresh from design controls; every flag
    /// starts at Default, which keeps the prepared values.
    /// </summary>
    internal class Parameters
    {
        internal LocationOut LocationOut;
        internal LocationIn LocationIn;

        internal ColorIn ColorIn;
        internal ColorOut ColorOut;

        internal SizeIn SizeIn;

        internal PictureIn PictureIn;

        internal FontIn FontIn;
        internal FontOut FontOut;

        internal RTFIn RTF;

        internal TextAlignIn TextAlignIn;
        internal TextAlignOut TextAlignOut;

        internal BorderIn BorderIn;
        internal VisibleIn VisibleIn;
        internal LineIn LineIn;
        internal ShapeIn ShapeIn;

        internal Parameters()
        {
            LocationOut = LocationOut.Default;
            LocationIn = LocationIn.Default;

            ColorIn = ColorIn.Default;
            ColorOut = ColorOut.Default;

            SizeIn = SizeIn.Default;

            PictureIn = PictureIn.Default;

            FontIn = FontIn.Default;
            FontOut = FontOut.Default;

            RTF = RTFIn.Default;

            TextAlignIn = TextAlignIn.Default;
            TextAlignOut = TextAlignOut.Default;

            BorderIn = BorderIn.Default;
            VisibleIn = VisibleIn.Default;
            LineIn = LineIn.Default;
            ShapeIn = ShapeIn.Default;
        }
    }

    /// <summary>
    /// Keeps named section geometry in two parallel arrays: Add names a slot and Update fills it
    /// later. Starts with room for 10 entries and doubles when full.
    /// </summary>
    internal class ParameterArray
    {
        private string[] m_Names;

        private SectionGeometry[] m_Parameters;

        private int m_Count;

        private float m_Proportion;

        private bool m_UpdateProportion;
        private float m_PageTopMargin;
        private float m_PageHeight;
        private float m_PageBottomMargin;

        internal ParameterArray()
        {
            m_Count = 0;
            m_Names = new string[10];
            m_Parameters = new SectionGeometry[10];
        }

        internal SectionGeometry this[int index]
        {
            // Slots not yet updated return null.
            get { return m_Parameters[index]; }
        }

        internal int Count
        {
            get { return m_Count; }
        }

        /// <summary>
        /// Only stores the page values; they take effect at the next recomputation in
        /// GetProportion.
        /// </summary>
        internal void SetUpdatePageProperty(float dPageTopMargin, float dPageHeight, float dPageBottomMargin)
        {
            m_PageTopMargin = dPageTopMargin;
            m_PageHeight = dPageHeight;
            m_PageBottomMargin = dPageBottomMargin;
        }

        /// <summary>
        /// Linear search over the first m_Count names; a name that Helper.IsNullString flags is
        /// never found.
        /// </summary>
        private int IndexOf(string name)
        {
            if (Helper.IsNullString(name))
                return -1;

            for (int i = 0; i < m_Count; i++)
            {
                if (name == m_Names[i])
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Known names are ignored; a name IndexOf cannot find, including one that
        /// Helper.IsNullString flags, gets a new slot.
        /// </summary>
        internal void Add(string name)
        {
            if (IndexOf(name) != -1)
                return;

            EnsureSpace();
            m_Names[m_Count] = name;
            m_Count++;
        }

        /// <summary>
        /// Unknown keys are ignored; a hit marks the total height for recomputation.
        /// </summary>
        internal void Update(string key, SectionGeometry val)
        {
            int i = IndexOf(key);

            if (i > -1)
            {
                m_Parameters[i] = val;
                m_UpdateProportion = true;
            }
        }

        /// <summary>
        /// Sums Height over every set slot, but only after an Update. Example: margins 1 and 1,
        /// heights 3 and 4 and page height 11 give 7; heights 5 and 5 would need 12 &gt; 11 and
        /// give 0.
        /// </summary>
        internal float GetProportion()
        {
            if (m_UpdateProportion)
            {
                m_Proportion = 0;

                foreach (SectionGeometry iP in m_Parameters)
                {
                    m_Proportion += iP != null ? iP.Height : 0;
                }

                m_UpdateProportion = false;

                if (m_PageTopMargin + m_Proportion + m_PageBottomMargin > m_PageHeight)
                    m_Proportion = 0;
            }
            return m_Proportion;
        }

        /// <summary>
        /// Resets the names and geometry, but not the cached total or its update flag.
        /// </summary>
        internal void Clear()
        {
            m_Count = 0;
            m_Names = new string[10];
            m_Parameters = new SectionGeometry[10];
        }

        /// <summary>
        /// Grows both arrays together to twice the count, for example from 10 to 20, keeping each
        /// name and its geometry at the same index.
        /// </summary>
        private void EnsureSpace()
        {
            if (m_Count < m_Parameters.Length)
                return;

            string[] names = new string[2 * m_Count];
            Array.Copy(m_Names, names, m_Count);
            m_Names = names;

            SectionGeometry[] pvalue = new SectionGeometry[2 * m_Count];
            Array.Copy(m_Parameters, pvalue, m_Count);
            m_Parameters = pvalue;
        }
    }
}
