namespace solroRio.PDFWriter.Graphics
{
	/// <summary>
	/// A rich-text area (the text of a TextAreaElement): runs of styled text and links, paragraph and line breaks, laid out by
	/// LineComposer in a box (top-left origin, y down) and drawn with its highlights, underlines and link annotations. Lines
	/// that do not fit the box's height are not drawn.
	/// </summary>
	internal class TextArea : GraphicsElement
	{
		private float x;
		private float y;
		private float width;
		private float height;
		private StyleBase style;
		private AnnotationList contents = new AnnotationList();
		private float firstIndent;
		private float leftIndent;
		private float lineSpacing;
		private float paragraphSpacing;
		private TextAlignment alignment = TextAlignment.Left;
		private bool rightToLeft;

		/// <summary>
		/// The style is used by runs added without one.
		/// </summary>
		internal TextArea(float x, float y, float width, float height, StyleBase style)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
			this.style = style;
		}

		internal float FirstIndent
		{
			get { return this.firstIndent; }
			set { this.firstIndent = value; }
		}

		internal float LeftIndent
		{
			get { return this.leftIndent; }
			set { this.leftIndent = value; }
		}

		internal float LineSpacing
		{
			get { return this.lineSpacing; }
			set { this.lineSpacing = value; }
		}

		internal float ParagraphSpacing
		{
			get { return this.paragraphSpacing; }
			set { this.paragraphSpacing = value; }
		}

		internal TextAlignment Alignment
		{
			get { return this.alignment; }
			set { this.alignment = value; }
		}

		/// <summary>
		/// Right-to-left text: runs are shaped when added, and lines are drawn in visual order.
		/// </summary>
		internal bool RightToLeft
		{
			get { return this.rightToLeft; }
			set { this.rightToLeft = value; }
		}

		internal void AddText(string text, StyleBase style)
		{
			this.contents.Add(new TextContent(text, style ?? this.style, this.rightToLeft));
		}

		/// <summary>
		/// A run that links to url (a link annotation over the run's width).
		/// </summary>
		internal void AddLink(string text, StyleBase style, string url)
		{
			this.contents.Add(new LabeledTextContent(text, style ?? this.style, url, this.rightToLeft));
		}

		/// <summary>
		/// Ends the paragraph; the next one takes this alignment and starts gap below.
		/// </summary>
		internal void AddParagraph(TextAlignment alignment, float gap)
		{
			this.contents.Add(new AlignedContent(alignment, gap));
		}

		/// <summary>
		/// Ends the line; only the next line takes this alignment and line spacing.
		/// </summary>
		internal void AddLineBreak(TextAlignment alignment, float spacing)
		{
			this.contents.Add(new IndentedContent(alignment, spacing));
		}

		internal override void à55(ref à88 page, ref à14 writer)
		{
			LineComposer composer = new LineComposer(this.contents, this.firstIndent, this.leftIndent, this.lineSpacing, this.paragraphSpacing, this.alignment, this.rightToLeft);
			composer.Compose(this.width, this.style, false, true);
			PageList lines = composer.Lines;
			int end = 0;
			while (end < lines.GetCount() && LineComposer.MeasureHeight(lines, 0, end + 1, 0f, 0f) <= this.height)
			{
				end++;
			}
			if (end == 0)
			{
				return;
			}
			writer.WriteLine("q");
			LineComposer.DrawLines(ref page, ref writer, lines, 0, end, this.x, this.y, 0f, 0f, this.rightToLeft);
			writer.WriteLine("Q");
		}
	}
}
