using System.Collections.Generic;

namespace solroRio.PDFWriter.Graphics
{
	/// <summary>
	/// The graphics state of a content stream (PDF 32000-1, 8.4 and 9.3): kept by the page
	/// resource set while writing (à88.à113, saved by q and restored by Q) and by the
	/// content-stream reader while analysing a page.
	/// </summary>
	public class GraphicsState
	{
		/// <summary>Line width (w).</summary>
		internal float a;
		/// <summary>Line cap (J).</summary>
		internal LineCap b;
		/// <summary>Line join (j).</summary>
		internal LineJoin c;
		/// <summary>Miter limit (M).</summary>
		internal float d;
		/// <summary>Dash pattern (d); null for a solid line.</summary>
		internal LineDashStyle e;
		/// <summary>Rendering intent (ri).</summary>
		internal RenderingIntents f;
		/// <summary>Flatness tolerance (i).</summary>
		internal float g;
		/// <summary>Stroking colour.</summary>
		internal PDFColor h;
		/// <summary>Non-stroking (fill) colour.</summary>
		internal PDFColor j;
		/// <summary>Font size (Tf).</summary>
		internal float k;
		/// <summary>Stroking alpha (CA).</summary>
		internal float m;
		/// <summary>Non-stroking alpha (ca).</summary>
		internal float n;
		/// <summary>Character spacing (Tc).</summary>
		internal float o;
		/// <summary>Text rise (Ts).</summary>
		internal float p;
		/// <summary>Text rendering mode (Tr).</summary>
		internal TextRenderMode q;
		/// <summary>Word spacing (Tw).</summary>
		internal float t;
		/// <summary>Leading (TL).</summary>
		internal float u;
		/// <summary>Horizontal scaling (Tz), 100 for none.</summary>
		internal float v;
		/// <summary>Clipping path as polygons in device units.</summary>
		internal List<List<IntPoint>> w;
		/// <summary>Non-stroking colour space name.</summary>
		internal PdfName x;
		/// <summary>Stroking colour space name.</summary>
		internal PdfName y;
		/// <summary>Current transformation matrix.</summary>
		internal Matrix2D z;
		/// <summary>Current font (Tf).</summary>
		internal FontBase aa;

		/// <summary>
		/// The document the state's resources belong to, and whether form-field appearances are
		/// drawn with it.
		/// </summary>
		internal DocumentBase Doc;
		internal bool renderFormFld;

		public GraphicsState()
		{
			this.Reset();
		}

		/// <summary>
		/// The initial state of a page: 1 unit wide solid black lines, black fill, identity matrix,
		/// opaque, no clipping.
		/// </summary>
		internal void Reset()
		{
			this.a = 1f;
			this.b = LineCap.Butt;
			this.c = LineJoin.Miter;
			this.d = 10f;
			this.e = null;
			this.f = RenderingIntents.RelativeColorimetric;
			this.g = 1f;
			this.h = PDFColor.Black;
			this.j = PDFColor.Black;
			this.k = 0f;
			this.m = 1f;
			this.n = 1f;
			this.o = 0f;
			this.p = 0f;
			this.q = TextRenderMode.Fill;
			this.t = 0f;
			this.u = 0f;
			this.v = 100f;
			this.w = null;
			this.x = null;
			this.y = null;
			this.z = new Matrix2D();
			this.aa = null;
			this.Font = null;
		}

		/// <summary>
		/// A copy for q: the matrix and the clipping polygons are copied, so changing the
		/// current state leaves the saved one as it was.
		/// </summary>
		internal GraphicsState Clone()
		{
			GraphicsState copy = (GraphicsState)this.MemberwiseClone();
			copy.z = this.z != null ? this.z.Clone() : null;
			if (this.w != null)
			{
				copy.w = new List<List<IntPoint>>(this.w.Count);
				foreach (List<IntPoint> polygon in this.w)
				{
					copy.w.Add(new List<IntPoint>(polygon));
				}
			}
			return copy;
		}

		/// <summary>Current font while writing (à92 records it with its size in k).</summary>
		internal PDFFont Font;

		/// <summary>
		/// The operators that bring a content stream to the state Reset describes: written first
		/// and again before the trial mark of a metafile form.
		/// </summary>
		internal const string ab = "1 w 0 J 0 j 10 M [] 0 d 0 G 0 g 0 Tc 0 Tw 100 Tz 0 TL 0 Ts 0 Tr";
	}
}
