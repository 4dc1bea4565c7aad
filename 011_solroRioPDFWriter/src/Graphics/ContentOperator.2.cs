/*
 * Defines content-stream operators. Each one appends PDF content text to a ContentStream when
 * Write is called with a WriterContext, and the base class supplies defaults: no operand, no
 * resource need and an empty Write. Font operators first pass their font through content.AddFont
 * and use the font it returns; if that result is null they write nothing. The text operators also
 * hand the text to the font through AddText before converting it. The color operators delegate to
 * GraphicsElement, and RawOperator only exposes a resource name.
 */
namespace solroRio.PDFWriter.Graphics
{
	#region BaseTextElement

	internal class ContentOperator
	{
		public ContentOperator()
		{
		}

		internal virtual string Operand
		{
			get
			{
				return null;
			}
		}

		internal virtual bool NeedsResources
		{
			get
			{
				return false;
			}
		}

		internal virtual  void Write(ref  WriterContext content,  ref ContentStream graphicWriter)
		{
		}
	}
	#endregion

	#region TextElement

	internal class MoveNextLineShowText : ContentOperator
	{
		private string text;
		private PDFFont font;
		private float x;
		private float y;

		#region Constructors

		internal MoveNextLineShowText(string text, float x, float y, 
			PDFFont font)
		{
			this.text = text;
			this.font = font;
			this.x = x;
			this.y = y;
		}

		#endregion

		#region Overridden methods
		internal override bool NeedsResources
		{
			get
			{
				return true;
			}
		}
		internal override void  Write(ref  WriterContext content, ref ContentStream graphicWriter)
		{
			// The field is replaced by the font that AddFont returns, so a later Write on the same
			// instance uses that returned font.
			font = (PDFFont)content.AddFont(font);
			if (font != null)
			{
				// AddText runs before ConvertString, so the font receives the text before the text
				// is turned into its string operand.
				font.AddText(text);
				// Emits the PDF " operator, whose two numbers are word spacing and character
				// spacing. For example, x=2 and y=1 produce "2 1 <converted text> \"".
				graphicWriter.Append(string.Format("{0} {1} {2} \"",
					NumberFormat.Number(x), NumberFormat.Number(y), font.ConvertString(text)));
			}
		}
		#endregion
	}
	#endregion

	#region ShowElement

	internal class FontSelectOperator : ContentOperator
	{
		private string text;
		private PDFFont font;
		private string cmd;

		#region Constructors

		internal FontSelectOperator(string text, PDFFont font, string cmd)
		{
			this.text = text;
			this.font = font;
			this.cmd = cmd;
		}

		#endregion

        #region Overridden methods
        internal override bool NeedsResources
        {
            get
            {
                return true;
            }
        }
		internal override void  Write( ref WriterContext content, ref ContentStream graphicWriter)
		{
			font = (PDFFont)content.AddFont(font);
			if (font != null)
			{
				font.AddText(text);
				// Writes the converted text followed by the caller's operator in cmd, with no
				// trailing separator.
				graphicWriter.Append(string.Format("{0} {1}",
					font.ConvertString(text), cmd));
			}
		}

		#endregion
	}
	#endregion

	#region FillColorElement

	/// <summary>
	/// Represents fill color setting
	/// </summary>
	internal class FillColorOperator : ContentOperator
	{
		private PDFColor color;

		#region Constructors
		internal FillColorOperator(PDFColor color)
		{
			this.color = color;
		}

		#endregion

		#region Overridden methods

        internal override bool NeedsResources
        {
            get
            {
                return true;
            }
        }

        internal override void Write(ref WriterContext content, ref ContentStream graphicWriter)
		{
			// GraphicsElement.FillColor builds the fill color text, and it receives the context
			// and writer by reference.
			GraphicsElement.FillColor(color, ref content, ref graphicWriter);
		}


		#endregion
	}

	#endregion

	#region StrokeColorElement

	/// <summary>
	/// Represents stroke color setting
	/// </summary>
	internal class StrokeColorOperator : ContentOperator
	{
		private PDFColor color;

		#region Constructors

		internal StrokeColorOperator(PDFColor color)
		{
			this.color = color;
		}

		#endregion

		#region Overridden methods

        internal override bool NeedsResources
        {
            get
            {
                return true;
            }
        }

        internal override void Write(ref WriterContext content, ref ContentStream graphicWriter)
		{
			GraphicsElement.StrokeColor(color, ref content, ref graphicWriter);
		}

		#endregion
	}

	#endregion



    #region ImageToElement class

    internal class RawOperator : ContentOperator
	{
		private string resName;

		#region Constructor

		internal RawOperator(string resName)
		{
            this.resName = resName;
        }
		#endregion

		#region Overridden methods

		internal override string Operand
		{
			get
			{
                // RawOperator overrides nothing else, so NeedsResources stays false and Write
                // emits nothing; only the name is exposed.
                return resName;
			}
		}
		#endregion
	}
	#endregion

	#region SetFontElement

	internal class FontSizeOperator : ContentOperator
	{
		private PDFFont font;
		private float fontSize;

		#region Constructors

		internal FontSizeOperator(PDFFont font, float fontSize)
		{
			this.font = font;
			this.fontSize = fontSize;
		}
		#endregion

        #region Overridden methods
        internal override bool NeedsResources
        {
            get
            {
                return true;
            }
        }
		internal override void  Write(ref WriterContext content, ref ContentStream graphicWriter)
		{
			// Unlike the text operators, the returned font is kept in a local and the field is
			// left unchanged.
			PDFFont usedFont = (PDFFont)content.AddFont(font);
			// A size of zero or below, or a font that AddFont did not return, writes nothing. For
			// example, a font named F1 at size 12 gives "/F1 12 Tf ".
			if (usedFont != null && fontSize > 0)
				graphicWriter.Append(string.Format("/{0} {1} Tf ", 
					usedFont.Name, NumberFormat.Number(fontSize)));
		}
		#endregion
	}

	#endregion

}
