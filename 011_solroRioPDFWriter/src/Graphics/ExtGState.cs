/*
 * Graphics state dictionaries, built new or read from a loaded PDF object, that page content
 * selects by name and that are written once as their own object. The line width and miter limit
 * use -1 for "unset", and the cap, join and rendering intent use null, so Write can leave those
 * entries out. The two opacities are clamped to 0..1 and are always written. The static e compares
 * raw fields, so a page can reuse one object for two states that would write the same dictionary.
 */
using System;
using System.Text;
using solroRio.PDFWriter.Element;
using solroRio.PDFWriter.Graphics;

namespace solroRio.PDFWriter
{
	/// <summary>
	/// A graphics state parameter dictionary (/Type /ExtGState), selected in content by
	/// "/GSn gs": opacities, blend mode and line parameters. Values left unset are not written.
	/// </summary>
	public class ExtGState : PdfObject
	{
		/// <summary>
		/// Opacities start fully opaque (1), and unlike the other entries they are written even
		/// when left at their default.
		/// </summary>
		private float strokeOpacity = 1f;
		private float noneStrokeOpacity = 1f;
		private BlendModes blendMode = BlendModes.Normal;
		/// <summary>
		/// -1 means unset; Write emits /LW only for values &gt;= 0, so a width of 0 is still
		/// written.
		/// </summary>
		private float lineWidth = -1f;
		/// <summary>
		/// Nullable so that an unset entry stays out of the dictionary, while the getter still
		/// reports the default.
		/// </summary>
		private LineCap? lineCap;
		private LineJoin? lineJoin;
		private float miterLimit = -1f;
		private LineDashStyle dashPattern;
		private RenderingIntents? renderingIntent;

		public ExtGState()
		{
			this.IsNew = true;
		}

		/// <summary>
		/// A graphics state dictionary read from a PDF: its entries fill the properties.
		/// </summary>
		internal ExtGState(PdfObject loaded)
		{
			// A loaded state keeps the source's number and dictionary; IsNew false makes Write
			// skip it.
			this.IsNew = false;
			this.document = loaded.document;
			this.dictionary = loaded.dictionary;
			this.ObjectNumber = loaded.ObjectNumber;
			float value;
			int number;
			if (PdfData.TryGetFloat(loaded.GetDictionaryItem("LW"), out value))
			{
				this.lineWidth = value;
			}
			if (PdfData.TryGetInt(loaded.GetDictionaryItem("LC"), out number))
			{
				this.lineCap = (LineCap)number;
			}
			if (PdfData.TryGetInt(loaded.GetDictionaryItem("LJ"), out number))
			{
				this.lineJoin = (LineJoin)number;
			}
			if (PdfData.TryGetFloat(loaded.GetDictionaryItem("ML"), out value))
			{
				this.miterLimit = value;
			}
			if (PdfData.TryGetFloat(loaded.GetDictionaryItem("CA"), out value))
			{
				// Assigned through the property, so a stored 1.5 is clamped to 1.
				this.StrokeOpacity = value;
			}
			if (PdfData.TryGetFloat(loaded.GetDictionaryItem("ca"), out value))
			{
				this.NoneStrokeOpacity = value;
			}
			PdfData blend = loaded.GetDictionaryItem("BM");
			if (blend != null && blend.DataType == PdfDataType.Name)
			{
				BlendModes mode;
				// The name is matched after its leading slash is removed; a name that parses to no
				// member leaves Normal.
				if (Enum.TryParse(blend.RawData.TrimStart('/'), out mode))
				{
					this.blendMode = mode;
				}
			}
			PdfData intent = loaded.GetDictionaryItem("RI");
			if (intent != null && intent.DataType == PdfDataType.Name)
			{
				RenderingIntents parsed;
				if (Enum.TryParse(intent.RawData.TrimStart('/'), out parsed))
				{
					this.renderingIntent = parsed;
				}
			}
			// /D [[dash array] phase]
			PdfArray dash = loaded.GetDictionaryItem("D") as PdfArray;
			// Only the [[lengths] phase] shape is read; any other shape leaves no dash pattern.
			if (dash != null && dash.Items.Count == 2 && dash.Items[0] is PdfArray)
			{
				PdfArray lengths = (PdfArray)dash.Items[0];
				int[] dashArray = new int[lengths.Items.Count];
				for (int i = 0; i < dashArray.Length; i++)
				{
					if (PdfData.TryGetFloat(lengths.Items[i], out value))
					{
						// Lengths are truncated to int (2.7 becomes 2), and a non-numeric entry
						// stays 0.
						dashArray[i] = (int)value;
					}
				}
				int phase;
				PdfData.TryGetInt(dash.Items[1], out phase);
				this.dashPattern = new LineDashStyle(dashArray, phase);
			}
		}

		/// <summary>
		/// Chains to the public constructor, so the state counts as new and will be written.
		/// </summary>
		internal ExtGState(float strokeOpacity, float fillOpacity, DocumentBase document) : this()
		{
			this.StrokeOpacity = strokeOpacity;
			this.NoneStrokeOpacity = fillOpacity;
			this.document = document;
		}

		/// <summary>Stroking alpha (CA), 0 to 1.</summary>
		public float StrokeOpacity
		{
			get { return this.strokeOpacity; }
			// Clamps to 0..1, for example -0.2 gives 0 and 1.3 gives 1.
			set { this.strokeOpacity = value < 0f ? 0f : (value > 1f ? 1f : value); }
		}

		/// <summary>Non-stroking alpha (ca), 0 to 1.</summary>
		public float NoneStrokeOpacity
		{
			get { return this.noneStrokeOpacity; }
			set { this.noneStrokeOpacity = value < 0f ? 0f : (value > 1f ? 1f : value); }
		}

		public BlendModes BlendMode { get { return this.blendMode; } set { this.blendMode = value; } }

		public float LineWidth { get { return this.lineWidth; } set { this.lineWidth = value; } }

		/// <summary>
		/// Returns Butt when unset, so reading this cannot tell an unset cap from an explicit Butt.
		/// </summary>
		public LineCap LineCap { get { return this.lineCap ?? LineCap.Butt; } set { this.lineCap = value; } }

		public LineJoin LineJoin { get { return this.lineJoin ?? LineJoin.Miter; } set { this.lineJoin = value; } }

		public float MiterLimit { get { return this.miterLimit; } set { this.miterLimit = value; } }

		public LineDashStyle DashPattern { get { return this.dashPattern; } set { this.dashPattern = value; } }

		public RenderingIntents RenderingIntent
		{
			get { return this.renderingIntent ?? RenderingIntents.RelativeColorimetric; }
			set { this.renderingIntent = value; }
		}

		/// <summary>
		/// Names the state for the content ("GS" and the number given).
		/// </summary>
		internal void e(string number)
		{
			this.ObjectName = "GS" + number;
		}

		/// <summary>
		/// True when both states write the same dictionary, so one object can serve both.
		/// </summary>
		internal static bool e(ExtGState first, ExtGState second)
		{
			// Two nulls are equal; a single null is not.
			if (first == null || second == null)
			{
				return first == second;
			}
			// Compares the raw fields, not the getters, so an unset cap differs from an explicit
			// Butt, just as their written dictionaries differ. The name and document are not
			// compared.
			return first.strokeOpacity == second.strokeOpacity
				&& first.noneStrokeOpacity == second.noneStrokeOpacity
				&& first.blendMode == second.blendMode
				&& first.lineWidth == second.lineWidth
				&& first.lineCap == second.lineCap
				&& first.lineJoin == second.lineJoin
				&& first.miterLimit == second.miterLimit
				&& first.renderingIntent == second.renderingIntent
				&& SameDash(first.dashPattern, second.dashPattern);
		}

		private static bool SameDash(LineDashStyle first, LineDashStyle second)
		{
			if (first == null || second == null)
			{
				return first == second;
			}
			// The phase and whether each dash array is null must match before the lengths are
			// compared element by element.
			if (first.Phase != second.Phase || (first.DashArray == null) != (second.DashArray == null))
			{
				return false;
			}
			if (first.DashArray == null)
			{
				return true;
			}
			if (first.DashArray.Length != second.DashArray.Length)
			{
				return false;
			}
			for (int i = 0; i < first.DashArray.Length; i++)
			{
				if (first.DashArray[i] != second.DashArray[i])
				{
					return false;
				}
			}
			return true;
		}

		private static string F(float value)
		{
			return PdfNumberFormat.Format(value, false);
		}

		/// <summary>
		/// Selects the state in the content ("/GSn gs"), registering it with the page.
		/// </summary>
		internal override void à55(ref à88 page, ref à14 writer)
		{
			// The page supplies the state whose name goes into the content, which may be a
			// different object from this one; when it returns null, nothing is written.
			ExtGState registered = page.à423(this);
			if (registered != null)
			{
				writer.WriteLine(string.Format("/{0} gs", registered.ObjectName));
			}
		}

		public override void Write(ref PdfStreamWriter writer)
		{
			// closed is set at the end, so a second call writes nothing.
			if (this.closed || !this.IsNew)
			{
				return;
			}
			// The offset is recorded before the header so that the cross-reference entry points at
			// "n 0 obj".
			this.document.SetObjectOffset(this.ObjectNumber, (int)writer.Position);
			writer.WriteLine(string.Format("{0} 0 obj", this.ObjectNumber));
			writer.WriteLine("<< /Type /ExtGState");
			writer.WriteLine(string.Format("/CA {0} /ca {1}", F(this.strokeOpacity), F(this.noneStrokeOpacity)));
			if (this.blendMode != BlendModes.Normal)
			{
				writer.WriteLine("/BM /" + this.blendMode.ToString());
			}
			if (this.lineWidth >= 0f)
			{
				writer.WriteLine(string.Format("/LW {0}", F(this.lineWidth)));
			}
			if (this.lineCap.HasValue)
			{
				writer.WriteLine(string.Format("/LC {0}", (int)this.lineCap.Value));
			}
			if (this.lineJoin.HasValue)
			{
				writer.WriteLine(string.Format("/LJ {0}", (int)this.lineJoin.Value));
			}
			if (this.miterLimit >= 0f)
			{
				writer.WriteLine(string.Format("/ML {0}", F(this.miterLimit)));
			}
			if (this.dashPattern != null)
			{
				// For example, the array {3, 2} with phase 1 writes "/D [[3 2] 1]"; a null array
				// writes "/D [[] 1]".
				StringBuilder dash = new StringBuilder("/D [[");
				if (this.dashPattern.DashArray != null)
				{
					for (int i = 0; i < this.dashPattern.DashArray.Length; i++)
					{
						dash.Append(i == 0 ? string.Empty : " ").Append(this.dashPattern.DashArray[i]);
					}
				}
				dash.Append("] ").Append(this.dashPattern.Phase).Append(']');
				writer.WriteLine(dash.ToString());
			}
			if (this.renderingIntent.HasValue)
			{
				writer.WriteLine("/RI /" + this.renderingIntent.Value.ToString());
			}
			writer.WriteLine(">>");
			writer.WriteLine("endobj");
			this.closed = true;
		}
	}
}
