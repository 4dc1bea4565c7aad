/*
 * Holds the font, alignment, clipping and right-to-left settings for a control's text and turns
 * them into a StringFormat on demand. Every instance shares one static StringFormat, and each read
 * of Format rewrites it. The returned object therefore reflects the most recent read and must be
 * used before another instance reads Format.
 */
using System.Drawing;
using System.Data.OleDb;
using System.Windows.Forms;
using System.Drawing.Printing;
using System.Drawing.Drawing2D;
namespace solroRio.DataReports
{
   internal class TextRenderInfo
   {
      #region RenderText

      internal System.Drawing.Font Font;
      internal bool Clip;
      internal string Direction;
      internal System.Drawing.ContentAlignment Alignment;
      internal bool RightToLeft;

      /// <summary>
      /// Created once for the class; Format changes and returns this same object for every
      /// instance.
      /// </summary>
      static StringFormat m_GStringFormat = (StringFormat)StringFormat.GenericTypographic.Clone();

      /// <summary>
      /// Only this constructor sets Direction; the four-argument one leaves it null.
      /// </summary>
      internal TextRenderInfo(System.Drawing.Font font, System.Drawing.ContentAlignment alignment, bool clip, string direction, bool isRightToLeft)
      {
         Font = font;
         Alignment = alignment;
         Clip = clip;
         Direction = direction;
         RightToLeft = isRightToLeft;
      }

      internal TextRenderInfo(System.Drawing.Font font, System.Drawing.ContentAlignment alignment, bool clip, bool isRightToLeft)
      {
         Font = font;
         Alignment = alignment;
         Clip = clip;
         RightToLeft = isRightToLeft;
      }


      internal StringFormat Format
      {
         get
         {

            // The nine ContentAlignment values map their vertical part to LineAlignment and their
            // horizontal part to Alignment: Top, Middle and Bottom become Near, Center and Far,
            // and Left, Center and Right do the same. Any other value leaves both as the previous
            // read set them.
            if (Alignment == System.Drawing.ContentAlignment.TopLeft)
            {
               m_GStringFormat.LineAlignment = StringAlignment.Near;
               m_GStringFormat.Alignment = StringAlignment.Near;
            }
            else if (Alignment == System.Drawing.ContentAlignment.TopCenter)
            {
               m_GStringFormat.LineAlignment = StringAlignment.Near;
               m_GStringFormat.Alignment = StringAlignment.Center;
            }
            else if (Alignment == System.Drawing.ContentAlignment.TopRight)
            {
               m_GStringFormat.LineAlignment = StringAlignment.Near;
               m_GStringFormat.Alignment = StringAlignment.Far;
            }
            else if (Alignment == System.Drawing.ContentAlignment.MiddleLeft)
            {
               m_GStringFormat.LineAlignment = StringAlignment.Center;
               m_GStringFormat.Alignment = StringAlignment.Near;
            }
            else if (Alignment == System.Drawing.ContentAlignment.MiddleCenter)
            {
               m_GStringFormat.LineAlignment = StringAlignment.Center;
               m_GStringFormat.Alignment = StringAlignment.Center;
            }
            else if (Alignment == System.Drawing.ContentAlignment.MiddleRight)
            {
               m_GStringFormat.LineAlignment = StringAlignment.Center;
               m_GStringFormat.Alignment = StringAlignment.Far;
            }
            else if (Alignment == System.Drawing.ContentAlignment.BottomLeft)
            {
               m_GStringFormat.LineAlignment = StringAlignment.Far;
               m_GStringFormat.Alignment = StringAlignment.Near;
            }
            else if (Alignment == System.Drawing.ContentAlignment.BottomCenter)
            {
               m_GStringFormat.LineAlignment = StringAlignment.Far;
               m_GStringFormat.Alignment = StringAlignment.Center;
            }
            else if (Alignment == System.Drawing.ContentAlignment.BottomRight)
            {
               m_GStringFormat.LineAlignment = StringAlignment.Far;
               m_GStringFormat.Alignment = StringAlignment.Far;
            }

            // FormatFlags is assigned rather than combined, which clears a right-to-left flag left
            // by an earlier read before it is added back below. With Clip, LineLimit shows only
            // the lines that fit whole; without it, NoWrap keeps the text on one line.
            if (Clip)
            {
               m_GStringFormat.FormatFlags = StringFormatFlags.LineLimit;
            }
            else
            {
               m_GStringFormat.FormatFlags = StringFormatFlags.NoWrap;
            }

            if (RightToLeft)
            {
               m_GStringFormat.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
            }
            return m_GStringFormat;
         }
      }
      #endregion
   }
}
