using System;
using System.Drawing;
using System.Drawing.Drawing2D;

using solroRio.PDFWriter.Graphics;

namespace solroRio.PDFWriter.ToolKit
{
	/// <summary>
	/// EMF+ solid brush: one ARGB colour. Alpha is written through an ExtGState (the parser wraps each drawing in q/Q).
	/// </summary>
	internal class SolidBrushObject : BrushObject2
	{
		internal Color Color;

		internal SolidBrushObject(byte id, Color color)
			: base(id)
		{
			Color = color;
		}

		internal override Color FillColor
		{
			get { return Color; }
		}

		internal override BrushType BrushKind
		{
			get { return BrushType.SolidColor; }
		}

		internal bool IsTransparent
		{
			get { return Color.A < 255; }
		}

		internal override void Render(ref EmfPlusParser b)
		{
			// An alpha of 128 gives about 0.5 opacity.
			if (IsTransparent && b.wrapStateSaves)
			{
				ExtGState state = b.currentResource.à423(1f, Color.A / 255f);
				b.cb.WriteLine(string.Format("/{0} gs", state.ObjectName));
			}
			GraphicsElement.à87(new RGBColor(Color), ref b.currentResource, ref b.cb);
		}
	}

	/// <summary>
	/// EMF+ texture brush: the image repeated as a coloured tiling pattern of its size in points.
	/// </summary>
	internal class TextureBrush : BrushObject2
	{
		private EmfPlusBrushData flags;
		private WrapMode wrapMode;
		private Matrix transform;
		private ImageObject image;

		internal TextureBrush(byte id, EmfPlusBrushData flags, WrapMode wrapMode, Matrix transform, ImageObject image)
			: base(id)
		{
			this.flags = flags;
			this.wrapMode = wrapMode;
			this.transform = transform;
			this.image = image;
		}

		internal override Color FillColor
		{
			get { return Color.Transparent; }
		}

		internal override BrushType BrushKind
		{
			get { return BrushType.TextureFill; }
		}

		internal override bool IsTextured
		{
			get { return true; }
		}

		internal override void Render(ref EmfPlusParser b)
		{
			// Nothing is drawn without an image or when the wrap mode is Clamp.
			if (image == null || image.Picture == null || wrapMode == WrapMode.Clamp)
				return;
			// RotateFlip changes an image in place: a copy is flipped, so each Render flips the brush's own picture.
			Image picture = (Image)image.Picture.Clone();
			switch (wrapMode)
			{
				case WrapMode.TileFlipX:
					picture.RotateFlip(RotateFlipType.Rotate180FlipX);
					break;
				case WrapMode.TileFlipY:
					picture.RotateFlip(RotateFlipType.RotateNoneFlipX);
					break;
				case WrapMode.TileFlipXY:
					picture.RotateFlip(RotateFlipType.RotateNoneFlipNone);
					break;
			}
			// The tile width is the image width in points (300 px at 150 dpi gives 144); the height keeps the aspect ratio.
			int tileWidth = (int)Math.Floor(picture.Width * 72f / picture.HorizontalResolution);
			int tileHeight = picture.Height * tileWidth / picture.Width;
			PDFTilingPattern pattern = new PDFTilingPattern(tileWidth, tileHeight, tileWidth, tileHeight, TilingType.ConstantSpacing);
			pattern.Graphics.DrawImage(picture, 0f, 0f, tileWidth, tileHeight);
			GraphicsElement.à87(new PatternColor(pattern), ref b.currentResource, ref b.cb);
		}
	}

	/// <summary>
	/// EMF+ linear gradient brush: an axial shading from the start to the end colour across the filled shape's bounds.
	/// </summary>
	internal class EmfPlusLinearGradientBrush : BrushObject2
	{
		internal WrapMode Wrap;
		internal RectangleF Bounds;
		internal Color StartColor;
		internal Color EndColor;
		internal Matrix Transform;

		internal EmfPlusLinearGradientBrush(byte id)
			: base(id)
		{
		}

		internal override Color FillColor
		{
			get { return StartColor; }
		}

		internal override BrushType BrushKind
		{
			get { return BrushType.LinearGradient; }
		}

		internal override void SetBounds(RectangleF rect)
		{
			Bounds = rect;
		}

		internal override void Render(ref EmfPlusParser b)
		{
			// The axis runs horizontally across the bounds at the top edge: (10, 20, 100, 50) gives (10, 20) to (110, 20).
			float startX = Bounds.X;
			float startY = Bounds.Y;
			float endX = Bounds.X + Bounds.Width;
			float endY = Bounds.Y;
			if (Wrap == WrapMode.TileFlipY || Wrap == WrapMode.TileFlipXY)
			{
				// The two ends are exchanged, which reverses the colour run.
				float swap = startX;
				startX = endX;
				endX = swap;
				swap = startY;
				startY = endY;
				endY = swap;
			}
			if ((StartColor.A < 255 || EndColor.A < 255) && b.wrapStateSaves)
			{
				// The two alphas are averaged into one opacity: 255 and 0 give 0.5.
				float opacity = (StartColor.A + EndColor.A) / 2f / 255f;
				ExtGState state = new ExtGState();
				state.BlendMode = BlendModes.Normal;
				state.NoneStrokeOpacity = opacity;
				state.StrokeOpacity = opacity;
				state = b.currentResource.à423(state);
				b.cb.WriteLine(string.Format("/{0} gs", state.ObjectName));
			}
			GraphicsElement.à87(new ShadingColor(new PDFAxialShading(startX, b.InvertY(startY), endX, b.InvertY(endY),
				new RGBColor(StartColor), new RGBColor(EndColor))), ref b.currentResource, ref b.cb);
		}

		/// <summary>
		/// Reads the brush data after its type: flags, wrap mode, rectangle, the two colours, 8 reserved bytes, then the
		/// transform when flag 2 is set. Null when a read fails.
		/// </summary>
		internal static BrushObject2 ReadBrush3(byte id, ref EmfPlusParser b)
		{
			EmfReader reader = b.Reader;
			EmfPlusLinearGradientBrush brush = new EmfPlusLinearGradientBrush(id);
			try
			{
				uint flags = reader.ReadUInt32();
				brush.Wrap = (WrapMode)reader.ReadInt32();
				brush.Bounds = reader.ReadRectangleF();
				brush.StartColor = reader.readEmfPlusARGBColor();
				brush.EndColor = reader.readEmfPlusARGBColor();
				reader.Skip(8);
				if ((flags & (uint)EmfPlusBrushData.Transform) != 0)
					brush.Transform = reader.ReadTransform();
			}
			catch
			{
				brush = null;
			}
			return brush;
		}
	}

	/// <summary>
	/// EMF+ path gradient brush: the record is kept as it is (RawData); it gives no single fill colour, so the shapes it
	/// fills are left unpainted.
	/// </summary>
	internal class EmfPlusPathGradientBrush : BrushObject2
	{
		internal EmfPlusRawData RawData;

		internal EmfPlusPathGradientBrush(byte id)
			: base(id)
		{
		}

		internal override Color FillColor
		{
			get { return Color.Transparent; }
		}

		internal override BrushType BrushKind
		{
			get { return BrushType.PathGradient; }
		}
	}
}
