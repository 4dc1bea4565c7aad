namespace solroRio.PDFWriter.ToolKit
{
    using System;
	using System.Drawing;
	using System.Drawing.Drawing2D;

    internal class FontSpec
    {
        internal LogFontData LogFont;
        internal string FullName;
        internal string StyleName;
        internal int Flags;
        internal int Family;
        internal int Quality;
        internal byte[] Reserved;
        internal int Pitch;
        internal Panose Signature;

        internal FontSpec()
        {
        }

        internal FontSpec(EmfReader reader)
        {
            LogFont = new LogFontData(reader);
            FullName = reader.ReadString(64, true);
            StyleName = reader.ReadString(32, true);
            Flags = reader.ReadUIntAsInt();
            Family = reader.ReadUIntAsInt();
            Quality = reader.ReadUIntAsInt();
            reader.ReadUIntAsInt();
            Reserved = reader.ReadBytes(4);
            Pitch = reader.ReadUIntAsInt();
            Signature = new Panose(reader);

            reader.ReadWord();
        }
    }

	internal class LogFontData : LogFont
	{
		internal LogFontData()
		{
		}

        internal LogFontData(EmfReader reader)
        {
            Height = System.Math.Abs(reader.ReadInt());
            Width = reader.ReadInt();
            Escapement = reader.ReadInt();
            Orientation = reader.ReadInt();
            Weight = reader.ReadInt();
            Italic = reader.ReadBool();
            Underline = reader.ReadBool();
            StrikeOut = reader.ReadBool();
            CharSet = reader.ReadByte();
            OutPrecision = reader.ReadByte();
            ClipPrecision = reader.ReadByte();
            Quality = reader.ReadByte();
            PitchAndFamily = reader.ReadByte();
            FaceName = reader.ReadString(32, true);
        }
    }

	internal class GraphicsStateData
	{
        internal bool StrokeEnabled;

        internal PenObject Clip;
        internal BrushObject Pen;
        internal LogFont Font;
		internal CreateDibPatternBrushRecord Brush;
		internal System.Drawing.Drawing2D.Matrix Transform;
		internal System.Drawing.Drawing2D.Matrix TextTransform;
        internal int PolyFillMode;
        internal int BackgroundMode;
        internal int MiterLimit;
        internal int TextAlignment;

        internal solroRio.PDFWriter.Graphics.PathElement ClipPath;
        internal solroRio.PDFWriter.Graphics.PathElement ActivePath;

        static GraphicsStateData()
		{
		}

		internal GraphicsStateData()
		{
			ResetState();
		}

		internal virtual void ResetState()
		{
			Clip = null;
			Pen = null;
			Font = null;
			Brush = null;
			Transform = new Matrix();
			TextTransform = new Matrix();
			PolyFillMode = 2;
			BackgroundMode = 1;
			MiterLimit = 10;
			StrokeEnabled = true;
            ClipPath = null;
            ActivePath = null;
        }

		internal GraphicsStateData Clone()
		{
			return CopyTo(new GraphicsStateData());
		}

		internal GraphicsStateData CopyTo(GraphicsStateData state)
		{
			state.Clip = Clip;
			state.Pen = Pen;
			state.Font = Font;
			state.Brush = Brush;
			state.Transform = Transform;
			state.TextTransform = TextTransform;
			state.PolyFillMode = PolyFillMode;
			state.BackgroundMode = BackgroundMode;
			state.MiterLimit = MiterLimit;
            state.StrokeEnabled = StrokeEnabled;
            state.TextAlignment = TextAlignment;
            state.ClipPath = ClipPath;
            state.ActivePath = ActivePath;

			return state;
		}
	}

    internal class EmfHeader
    {
        internal System.Drawing.Rectangle bounds;
        internal System.Drawing.Rectangle frame;
        internal string signature;
        internal int versionMajor;
        internal int versionMinor;
        internal int bytes;
        internal int records;
        internal int handles;
        internal string description;
        internal int palEntries;
        internal System.Drawing.Size device;
        internal System.Drawing.Size millimeters;
        internal Size micrometers;
        internal bool openGL;

        static internal System.Drawing.Size screenMM = new System.Drawing.Size(320, 240);

        internal EmfHeader(EmfReader reader)
        {
            reader.ReadUInt32(); //type

            int headerSize = reader.ReadUIntAsInt();

            bounds = reader.ReadRectangle();
            frame = reader.ReadRectangle();

            signature = solroRio.PDFWriter.AsciiText.__nba8dbf108960a62165fccc15(reader.ReadBytes(4));

            int version = reader.ReadUIntAsInt();

            versionMajor = version >> 16;
            versionMinor = version & 65535;
            bytes = reader.ReadUIntAsInt();
            records = reader.ReadUIntAsInt();
            handles = reader.ReadWord();

            reader.ReadWord();

            int descriptionLength = reader.ReadUIntAsInt();
            int descriptionOffset = reader.ReadUIntAsInt();

            palEntries = reader.ReadUIntAsInt();
            device = reader.ReadSize();
            millimeters = reader.ReadSize();

            int bytesRead = 88;

            if (descriptionOffset > 88)
            {
                reader.ReadUIntAsInt();
                reader.ReadUIntAsInt();
                this.openGL = (reader.ReadUIntAsInt() == 0 ? false : true);
                bytesRead += 12;

                if(descriptionOffset > 100)
                {
                    micrometers = reader.ReadSize();
                    bytesRead += 8;
                }
            }

            if (bytesRead < descriptionOffset)
            {
                reader.Skip(descriptionOffset - bytesRead);
                bytesRead = descriptionOffset;
            }

            description = reader.ReadString(descriptionLength, true);
            bytesRead += descriptionLength * 2; // Unicode

            if (bytesRead < headerSize)
            {
                reader.Skip(headerSize - bytesRead);
            }
        }
    }

    internal class TextRun
    {
        internal System.Drawing.Point Origin;
        internal string Text;
        internal int Options2;
        internal System.Drawing.Rectangle ClipBounds;
        internal int[] Advances;

        internal TextRun()
		{
		}

        internal void Draw(ref EmfRendererBase renderer)
        {
            solroRio.PDFWriter.__n5e23d0d5a5223045153cede9 writer = renderer.ht;

            if (Text == null || Text.Length == 0)
            {
                return;
            }

            string text = Text;
            solroRio.PDFWriter.Graphics.GraphicsState state = renderer.hr.__n9395dfc48829a492ce289f69;

            if (renderer.LogFont != null)
            {
                renderer.LogFont.ApplyFont(ref renderer);
            }

            solroRio.PDFWriter.PDFFont font = state.Font != null ? state.Font : (renderer.Font);

            bool escapeText = false;
            float ascent = 0;
            float descent = 0;
            float height = 0;
            float textWidth = 0;

            if (state.__ne560318ea1453bfef1c7a066 > 0 && font != null)
            {
                ascent = font.GetAscent(state.__ne560318ea1453bfef1c7a066);
                descent = font.GetDescent(state.__ne560318ea1453bfef1c7a066);
                height = font.Height(state.__ne560318ea1453bfef1c7a066);
                textWidth = font.GetTextWidth(Text, state.__ne560318ea1453bfef1c7a066);
            }

            if (height > 0 && ((Options2 & 2) == 2))
            {
                solroRio.PDFWriter.Graphics.PDFColor previousColor = state.__n102a19d5c3521723c0f13953;
                solroRio.PDFWriter.Graphics.GraphicsElement.__n4a693eb9401f68713b9cfdaf(Origin.X, Origin.Y, textWidth, height, new solroRio.PDFWriter.Graphics.RGBColor(renderer.BackColor), ref renderer.hr, ref renderer.ht);

                if (!object.ReferenceEquals(previousColor, null))
                {
                    previousColor.__nd427140acfa9f324230769c9(ref writer);
                    state.__n102a19d5c3521723c0f13953 = previousColor;
                }
            }

            if ((Options2 & 128) == 128)
            {
                escapeText = true;
            }

            if ((Options2 & 16) == 16)
            {
                escapeText = false;
                text = font.GlyphIndexToText(text);
            }

            if (escapeText)
            {
                text = solroRio.PDFWriter.Graphics.GraphicsElement.__ncd6baf734d7048a3f144bf48(ref text);
                text = solroRio.PDFWriter.Graphics.GraphicsElement.__n8fafc14011d52566db52ec34(ref text);
            }

            font.__nbc0ac803a1eb7b721976473a(text);
            writer.__n8f39e744b9112d4f5df7a506("q ");

            renderer.FillColor.__nd427140acfa9f324230769c9(ref writer);

            float offsetX = 0, offsetY = 0, originX = Origin.X, originY = Origin.Y;

            if ((renderer.PendingCount & 24) != 24)
            {
                if ((renderer.PendingCount & 0) == 0)
                {
                    offsetY = offsetY + ascent;
                }
                else if ((renderer.PendingCount & 8) == 8)
                {
                    offsetY = offsetY - descent;
                }
            }

            if ((renderer.PendingCount & 6) != 0)
            {
                if ((renderer.PendingCount & 6) == 6)
                {
                    offsetX = offsetX - (textWidth / 2);
                }
                else if ((renderer.PendingCount & 2) == 2)
                {
                    offsetX = offsetX - textWidth;
                }
            }

            if ((renderer.PendingCount & 1) == 1)
            {
                originX += renderer.CurrentPoint.X;
                originY += renderer.CurrentPoint.Y;

                renderer.CurrentPoint.X = originX + offsetX + textWidth;
                renderer.CurrentPoint.Y = originY;
            }

            originY = renderer.InvertY(originY);

            if (renderer.LogFont != null && renderer.LogFont.Orientation != 0)
            {
                float angle = renderer.LogFont.Orientation * 0.1f * ((float)System.Math.PI / 180);
                float sin = (float)System.Math.Sin(angle);
                float cos = (float)System.Math.Cos(angle);

                writer.__n8f39e744b9112d4f5df7a506(string.Format("{0} {1} {2} {0} {3} {4} cm", new object[]{solroRio.PDFWriter.__nf6d4031223ccfe9c6f52e2aa.__n2b5e39ebc1320e76fd291ceb(cos, false), solroRio.PDFWriter.__nf6d4031223ccfe9c6f52e2aa.__n2b5e39ebc1320e76fd291ceb(sin, false), solroRio.PDFWriter.__nf6d4031223ccfe9c6f52e2aa.__n2b5e39ebc1320e76fd291ceb(-sin, false), solroRio.PDFWriter.__nf6d4031223ccfe9c6f52e2aa.__n2b5e39ebc1320e76fd291ceb(originX, false), solroRio.PDFWriter.__nf6d4031223ccfe9c6f52e2aa.__n2b5e39ebc1320e76fd291ceb(originY, false)}));
            }
            else
            {
                offsetX = offsetX + originX;
                offsetY = offsetY + originY;
            }

            writer.__n8f39e744b9112d4f5df7a506("BT");
            writer.__n8f39e744b9112d4f5df7a506(string.Format("{0} {1} Td", solroRio.PDFWriter.__nf6d4031223ccfe9c6f52e2aa.__n2b5e39ebc1320e76fd291ceb(offsetX, false), solroRio.PDFWriter.__nf6d4031223ccfe9c6f52e2aa.__n2b5e39ebc1320e76fd291ceb(offsetY, false)));

            if (renderer.TextRenderingMode == solroRio.PDFWriter.Graphics.TextRenderMode.FillText)
            {
                solroRio.PDFWriter.Graphics.GraphicsElement.__nc99aef31b5bbb568821fbd77(0.0f, 0.0f, solroRio.PDFWriter.Graphics.TextRenderMode.FillText, ref renderer.hr, ref renderer.ht);
            }
            else if (renderer.TextRenderingMode == solroRio.PDFWriter.Graphics.TextRenderMode.StrokeText)
            {
                solroRio.PDFWriter.Graphics.GraphicsElement.__nc99aef31b5bbb568821fbd77(0.0f, 0.0f, solroRio.PDFWriter.Graphics.TextRenderMode.StrokeText, ref renderer.hr, ref renderer.ht);
            }

            writer.__n8f39e744b9112d4f5df7a506(string.Format("{0} Tj", font.__ne576aeb77a020ce53eac7e72(text)));
            writer.__n8f39e744b9112d4f5df7a506("ET Q ");
        }
    }
}
