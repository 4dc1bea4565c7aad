using System;

namespace solroRio.PDFWriter.Graphics
{
	/// <summary>
	/// A colour in one of the PDF colour spaces. GetColorOperator gives the content-stream
	/// operator that selects it for filling or stroking.
	/// </summary>
	public abstract class PDFColor
	{
		public static readonly RGBColor Transparent = new RGBColor(1f, 1f, 1f, ColorSpaceKind.Auto);
		public static readonly RGBColor Black = new RGBColor(0f, 0f, 0f);
		public static readonly RGBColor White = new RGBColor(1f, 1f, 1f);
		public static readonly RGBColor Red = new RGBColor(1f, 0f, 0f);
		public static readonly RGBColor Green = new RGBColor(0f, 128 / 255f, 0f);
		public static readonly RGBColor Blue = new RGBColor(0f, 0f, 1f);
		public static readonly RGBColor Yellow = new RGBColor(1f, 1f, 0f);
		public static readonly RGBColor Gray = new RGBColor(128 / 255f, 128 / 255f, 128 / 255f);
		public static readonly RGBColor DarkGray = new RGBColor(169 / 255f, 169 / 255f, 169 / 255f);
		public static readonly RGBColor LightGray = new RGBColor(211 / 255f, 211 / 255f, 211 / 255f);
		public static readonly RGBColor Lavender = new RGBColor(230 / 255f, 230 / 255f, 250 / 255f);

		/// <summary>
		/// The colour space the colour belongs to.
		/// </summary>
		public abstract ColorSpaceKind Kind { get; }

		/// <summary>
		/// The components as content-stream numbers, separated by spaces ("r g b", "c m y k",
		/// "g" or the tint).
		/// </summary>
		internal abstract string ToColorComponents();

		/// <summary>
		/// The operator that selects the colour: "r g b rg" / "RG", "c m y k k" / "K", "g g" / "G".
		/// Spot and pattern colours need a resource name and are selected by GraphicsElement.à87/à93.
		/// </summary>
		internal virtual string GetColorOperator(bool stroke)
		{
			switch (this.Kind)
			{
				case ColorSpaceKind.CMYK:
					return this.ToColorComponents() + (stroke ? " K" : " k");
				case ColorSpaceKind.Grayscale:
					return this.ToColorComponents() + (stroke ? " G" : " g");
				default:
					return this.ToColorComponents() + (stroke ? " RG" : " rg");
			}
		}

		/// <summary>
		/// Writes the selecting operator as one line of the content stream.
		/// </summary>
		internal void _toPdfString(ref à14 writer, bool stroke)
		{
			writer.WriteLine(this.GetColorOperator(stroke));
		}

		/// <summary>
		/// The same colour with each component moved toward black by factor (0.7 keeps 70%).
		/// </summary>
		internal virtual PDFColor DarkenColor(float factor)
		{
			return this;
		}

		internal static string Format(float value)
		{
			return PdfNumberFormat.Format(value, false);
		}

		/// <summary>
		/// Naive device conversion: K is the distance of the brightest channel from full, the
		/// others what remains of each channel.
		/// </summary>
		internal static byte[] RgbToCmyk(byte red, byte green, byte blue)
		{
			int c = 255 - red;
			int m = 255 - green;
			int y = 255 - blue;
			int k = Math.Min(c, Math.Min(m, y));
			if (k == 255)
			{
				return new byte[] { 0, 0, 0, 255 };
			}
			return new byte[]
			{
				(byte)((c - k) * 255 / (255 - k)),
				(byte)((m - k) * 255 / (255 - k)),
				(byte)((y - k) * 255 / (255 - k)),
				(byte)k
			};
		}

		/// <summary>
		/// RgbToCmyk for 16-bit samples.
		/// </summary>
		internal static short[] RgbToCmyk16(ushort red, ushort green, ushort blue)
		{
			int c = 65535 - red;
			int m = 65535 - green;
			int y = 65535 - blue;
			int k = Math.Min(c, Math.Min(m, y));
			if (k == 65535)
			{
				return new short[] { 0, 0, 0, unchecked((short)65535) };
			}
			return new short[]
			{
				unchecked((short)((long)(c - k) * 65535 / (65535 - k))),
				unchecked((short)((long)(m - k) * 65535 / (65535 - k))),
				unchecked((short)((long)(y - k) * 65535 / (65535 - k))),
				unchecked((short)k)
			};
		}

		/// <summary>
		/// Luminance with the ITU-R BT.601 weights.
		/// </summary>
		internal static byte RgbToGray(byte red, byte green, byte blue)
		{
			return (byte)Math.Round(0.299 * red + 0.587 * green + 0.114 * blue);
		}
	}

	public class RGBColor : PDFColor
	{
		private float r;
		private float g;
		private float b;
		private ColorSpaceKind kind = ColorSpaceKind.RGB;

		/// <summary>
		/// Components from 0 to 1.
		/// </summary>
		public RGBColor(float red, float green, float blue)
		{
			this.r = Clamp(red);
			this.g = Clamp(green);
			this.b = Clamp(blue);
		}

		/// <summary>
		/// Components from 0 to 255.
		/// </summary>
		public RGBColor(int red, int green, int blue) : this(red / 255f, green / 255f, blue / 255f)
		{
		}

		public RGBColor(System.Drawing.Color color) : this(color.R / 255f, color.G / 255f, color.B / 255f)
		{
			if (color.A == 0)
			{
				this.kind = ColorSpaceKind.Auto;
			}
		}

		internal RGBColor(float red, float green, float blue, ColorSpaceKind kind) : this(red, green, blue)
		{
			this.kind = kind;
		}

		public float R { get { return this.r; } set { this.r = Clamp(value); } }

		public float G { get { return this.g; } set { this.g = Clamp(value); } }

		public float B { get { return this.b; } set { this.b = Clamp(value); } }

		public override ColorSpaceKind Kind
		{
			get { return this.kind; }
		}

		internal static float Clamp(float value)
		{
			return value < 0f ? 0f : (value > 1f ? 1f : value);
		}

		internal override string ToColorComponents()
		{
			return string.Format("{0} {1} {2}", Format(this.r), Format(this.g), Format(this.b));
		}

		internal override PDFColor DarkenColor(float factor)
		{
			return new RGBColor(this.r * factor, this.g * factor, this.b * factor);
		}

		public override bool Equals(object obj)
		{
			RGBColor other = obj as RGBColor;
			return other != null && other.kind == this.kind && other.r == this.r && other.g == this.g && other.b == this.b;
		}

		public override int GetHashCode()
		{
			return this.r.GetHashCode() ^ (this.g.GetHashCode() << 1) ^ (this.b.GetHashCode() << 2);
		}
	}

	public class CMYKColor : PDFColor
	{
		private float c;
		private float m;
		private float y;
		private float k;

		/// <summary>
		/// Components from 0 to 1; black is the fourth.
		/// </summary>
		public CMYKColor(float cyan, float magenta, float yellow, float black)
		{
			this.c = RGBColor.Clamp(cyan);
			this.m = RGBColor.Clamp(magenta);
			this.y = RGBColor.Clamp(yellow);
			this.k = RGBColor.Clamp(black);
		}

		public float C { get { return this.c; } set { this.c = RGBColor.Clamp(value); } }

		public float M { get { return this.m; } set { this.m = RGBColor.Clamp(value); } }

		public float Y { get { return this.y; } set { this.y = RGBColor.Clamp(value); } }

		/// <summary>
		/// The black component.
		/// </summary>
		public float B { get { return this.k; } set { this.k = RGBColor.Clamp(value); } }

		public override ColorSpaceKind Kind
		{
			get { return ColorSpaceKind.CMYK; }
		}

		internal override string ToColorComponents()
		{
			return string.Format("{0} {1} {2} {3}", Format(this.c), Format(this.m), Format(this.y), Format(this.k));
		}

		internal override PDFColor DarkenColor(float factor)
		{
			return new CMYKColor(this.c, this.m, this.y, 1f - (1f - this.k) * factor);
		}

		public override bool Equals(object obj)
		{
			CMYKColor other = obj as CMYKColor;
			return other != null && other.c == this.c && other.m == this.m && other.y == this.y && other.k == this.k;
		}

		public override int GetHashCode()
		{
			return this.c.GetHashCode() ^ (this.m.GetHashCode() << 1) ^ (this.y.GetHashCode() << 2) ^ (this.k.GetHashCode() << 3);
		}
	}

	public class Grayscale : PDFColor
	{
		private float level;

		/// <summary>
		/// 0 is black, 1 white.
		/// </summary>
		public Grayscale(float grayLevel)
		{
			this.level = RGBColor.Clamp(grayLevel);
		}

		public float GrayLevel { get { return this.level; } set { this.level = RGBColor.Clamp(value); } }

		public override ColorSpaceKind Kind
		{
			get { return ColorSpaceKind.Grayscale; }
		}

		internal override string ToColorComponents()
		{
			return Format(this.level);
		}

		internal override PDFColor DarkenColor(float factor)
		{
			return new Grayscale(this.level * factor);
		}

		public override bool Equals(object obj)
		{
			Grayscale other = obj as Grayscale;
			return other != null && other.level == this.level;
		}

		public override int GetHashCode()
		{
			return this.level.GetHashCode();
		}
	}

	/// <summary>
	/// A tint of a named colorant (Separation colour space) with a device colour that stands in
	/// for it where the colorant is not available.
	/// </summary>
	public class SpotColor : PDFColor
	{
		private PDFColor alternateColor;
		private float tint;
		private string name;

		public SpotColor(string name, PDFColor alternateColor, float tint)
		{
			if (alternateColor == null || alternateColor.Kind == ColorSpaceKind.Spot || alternateColor.Kind == ColorSpaceKind.Pattern)
			{
				throw new ArgumentException("The alternate colour of a spot colour must be an RGB, CMYK or gray colour.");
			}
			this.name = name;
			this.alternateColor = alternateColor;
			this.tint = RGBColor.Clamp(tint);
		}

		public SpotColor(string name, PDFColor alternateColor) : this(name, alternateColor, 1f)
		{
		}

		public string Name { get { return this.name; } }

		public PDFColor AlternateColor { get { return this.alternateColor; } }

		public float Tint { get { return this.tint; } set { this.tint = RGBColor.Clamp(value); } }

		public override ColorSpaceKind Kind
		{
			get { return ColorSpaceKind.Spot; }
		}

		internal override string ToColorComponents()
		{
			return Format(this.tint);
		}

		internal override PDFColor DarkenColor(float factor)
		{
			return new SpotColor(this.name, this.alternateColor, 1f - (1f - this.tint) * factor);
		}
	}

	/// <summary>
	/// Paint with a tiling pattern. Color, when given, is the colour of an uncoloured pattern and
	/// gives the base colour space of the Pattern colour space.
	/// </summary>
	public class PatternColor : PDFColor
	{
		private PDFTilingPattern pattern;
		private PDFColor color;
		/// <summary>
		/// The colour-space object registered for this colour in the current document.
		/// </summary>
		internal PatternColorObject c;

		public PatternColor(PDFTilingPattern pattern)
		{
			this.pattern = pattern;
		}

		public PatternColor(PDFTilingPattern pattern, PDFColor color)
		{
			this.pattern = pattern;
			this.color = color;
		}

		public PDFTilingPattern Pattern { get { return this.pattern; } }

		public PDFColor Color { get { return this.color; } }

		public override ColorSpaceKind Kind
		{
			get { return ColorSpaceKind.Pattern; }
		}

		internal override string ToColorComponents()
		{
			return this.color != null ? this.color.ToColorComponents() : string.Empty;
		}
	}

	/// <summary>
	/// An 8-bit RGB sample.
	/// </summary>
	public struct ColorData
	{
		public byte Blue;
		public byte Green;
		public byte Red;
	}

	/// <summary>
	/// A 16-bit RGB sample, in the memory order of 48 bpp bitmaps.
	/// </summary>
	public struct ColorData16
	{
		public ushort Blue;
		public ushort Green;
		public ushort Red;
	}

	/// <summary>
	/// An 8-bit RGB sample with alpha, in the memory order of 32 bpp bitmaps.
	/// </summary>
	public struct ColorDataEx
	{
		public byte Blue;
		public byte Green;
		public byte Red;
		public byte Alpha;
	}
}
