/*
 * Renders a metafile into PDF content by enumerating its records through GDI+ and handing each
 * supported one to a record object that uses the shared EmfRenderContext state. The two Render
 * overloads open the metafile from a file name or a stream and turn any exception into false.
 * RenderMetafile resets state and creates the byte reader, content stream and pageWriter. It then
 * takes the scale from the DPI and the page size from the bounds, writes the initial transform,
 * and enumerates records into OnMetafileRecord before appending closing content. For each record,
 * OnMetafileRecord picks an element by WMF record type, loads the record bytes, lets the element
 * read them, and applies it unless the record creates an object.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using solroRio.PDFWriter.Graphics;

namespace solroRio.PDFWriter.Emf
{
	internal class MetafileRenderer : EmfRenderContext
	{
		/// <summary>
		/// Set true when rendering starts and false if anything throws; this is what RenderMetafile
		/// returns.
		/// </summary>
		private bool rendered;

		/// <summary>
		/// The fragments are joined in RenderMetafile in a fixed index order, not in array order,
		/// so reordering this array changes the output.
		/// </summary>
		private static string[] watermarkParts = new string[]
		{
			"0 rg B",
			"re f",
			" rg 0 -2",
			" 1 0 ",
			" 84 -16 ",
			"564552534",
			"j ET",
			"94F4E> T",
			"d <5452",
			"49414C20",
			" 1 1 1",
			"T 3 -14 T"
		};

		internal MetafileRenderer(EmfGraphics graphics) : base(graphics)
		{
			this.scaleX = 1f;
			this.scaleY = 1f;
			this.isFlagged = false;
			// The base constructor has already called ResetState; the scale and flag fields set
			// above are not touched by it.
			this.ResetState();
		}

		protected override void ResetState()
		{
			base.ResetState();
		}

		public bool Render(string fileName)
		{
			bool result = false;
			// Any exception while opening or rendering gives false, and the using block disposes
			// the metafile on both paths.
			try
			{
				using (Metafile metafile = new Metafile(fileName))
				{
					result = this.RenderMetafile(metafile);
				}
			}
			catch
			{
				result = false;
			}
			return result;
		}

		public bool Render(Stream stream)
		{
			bool result = false;
			try
			{
				using (Metafile metafile = new Metafile(stream))
				{
					result = this.RenderMetafile(metafile);
				}
			}
			catch
			{
				result = false;
			}
			return result;
		}

		internal override bool RenderMetafile(Metafile metafile)
		{
			this.ResetState();
			this.rendered = true;
			try
			{
				// The 1x1 bitmap only provides a Graphics for EnumerateMetafile. OnMetafileRecord
				// never calls PlayRecord, so nothing is drawn on it.
				using (Bitmap bitmap = new Bitmap(1, 1))
				{
					using (System.Drawing.Graphics canvas = System.Drawing.Graphics.FromImage(bitmap))
					{
						this.byteBuffer = new UnmanagedByteReader();
						this.contentStream = new à14();
						((à588)this.contentStream).à57(GraphicsState.ab);
						// The writer's elements (rounded rectangle, text background) turn y as the records
						// do: negated under the "1 0 0 1 0 height cm" below.
						this.pageWriter = new InvertYMapper(this.graphics);
						MetafileHeader metafileHeader = metafile.GetMetafileHeader();
						float dpiX;
						// Both axes must exceed 72 DPI, or both scales stay 1. For example, 96 DPI
						// gives 72/96 = 0.75.
						if ((dpiX = metafileHeader.DpiX) > 72f && metafileHeader.DpiY > 72f)
						{
							this.scaleX = 72f / dpiX;
							this.scaleY = 72f / metafileHeader.DpiY;
						}
						Rectangle bounds;
						// Bounds with zero or negative size leave the page size already held by
						// the graphics object.
						if ((bounds = metafileHeader.Bounds).Width > 0 && bounds.Height > 0)
						{
							this.PageWidth = (float)bounds.Width;
							this.PageHeight = (float)bounds.Height;
						}
						((à588)this.contentStream).à123(string.Format("1 0 0 1 0 {0} cm ", à7.à8(this.PageHeight, false)));
						canvas.EnumerateMetafile(metafile, new PointF(0f, 0f), new System.Drawing.Graphics.EnumerateMetafileProc(this.OnMetafileRecord));
						GraphicsElement.à92(this.graphics.Document.à346(), 10f, ref this.pageWriter, ref this.contentStream);
						((à588)this.contentStream).à123(GraphicsState.ab + MetafileRenderer.watermarkParts[10] + MetafileRenderer.watermarkParts[2] + MetafileRenderer.watermarkParts[4] + MetafileRenderer.watermarkParts[1] + MetafileRenderer.watermarkParts[3] + MetafileRenderer.watermarkParts[0] + MetafileRenderer.watermarkParts[11] + MetafileRenderer.watermarkParts[8] + MetafileRenderer.watermarkParts[9] + MetafileRenderer.watermarkParts[5] + MetafileRenderer.watermarkParts[7] + MetafileRenderer.watermarkParts[6]);
					}
				}
			}
			catch
			{
				this.rendered = false;
			}
			return this.rendered;
		}

		/// <summary>
		/// The return value goes back to GDI+. False stops the enumeration, so a TryRead failure
		/// ends rendering of the remaining records.
		/// </summary>
		private unsafe bool OnMetafileRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callbackData)
		{
			ObjectElement element = null;

			bool result = true;
			bool applyRecord = true;
			// Record types not listed leave element null and return true, so they are skipped
			// while enumeration goes on.
			switch (recordType)
			{
			case EmfPlusRecordType.WmfSaveDC:
				element = new SaveStateRecord2();
				break;
			case EmfPlusRecordType.WmfSetBkMode:
				element = new PolyFillModeRecord2();
				break;
			case EmfPlusRecordType.WmfRestoreDC:
				element = new PathEndRecord();
				break;
			case EmfPlusRecordType.WmfSelectObject:
				element = new ReferenceRecord();
				break;
			case EmfPlusRecordType.WmfSetTextAlign:
				element = new BkModeRecord2();
				break;
			case EmfPlusRecordType.WmfDeleteObject:
				element = new ModeRecord();
				break;
			case EmfPlusRecordType.WmfSetBkColor:
				element = new BackgroundColorRecord();
				break;
			case EmfPlusRecordType.WmfSetTextColor:
				element = new TextColorRecord();
				break;
			case EmfPlusRecordType.WmfSetWindowOrg:
				element = new WindowOriginRecord();
				break;
			case EmfPlusRecordType.WmfSetWindowExt:
				element = new WindowExtentRecord();
				break;
			case EmfPlusRecordType.WmfLineTo:
				element = new LineToRecord2();
				break;
			case EmfPlusRecordType.WmfMoveTo:
				element = new MoveToRecord3();
				break;
			// Object-creation records are only read; setting applyRecord to false keeps Apply from
			// running for them.
			case EmfPlusRecordType.WmfCreatePenIndirect:
				element = new ImageObjectRecord();
				applyRecord = false;
				break;
			case EmfPlusRecordType.WmfCreateFontIndirect:
				element = new BrushObjectRecord();
				applyRecord = false;
				break;
			case EmfPlusRecordType.WmfCreateBrushIndirect:
				element = new ClipPathRecord();
				applyRecord = false;
				break;
			case EmfPlusRecordType.WmfPolygon:
				element = new PolylineClosedRecord();
				break;
			case EmfPlusRecordType.WmfPolyline:
				element = new PolylineRecord3();
				break;
			case EmfPlusRecordType.WmfEllipse:
				element = new FillRectangleRecord();
				break;
			case EmfPlusRecordType.WmfRectangle:
				element = new EllipseRecord2();
				break;
			case EmfPlusRecordType.WmfSetPixel:
				element = new ColorDotRecord();
				break;
			case EmfPlusRecordType.WmfTextOut:
				element = new TextRecord();
				break;
			case EmfPlusRecordType.WmfPolyPolygon:
				element = new PolyPolygonRecord3();
				break;
			case EmfPlusRecordType.WmfRoundRect:
				element = new RoundRectangleRecord();
				break;
			case EmfPlusRecordType.WmfArc:
				element = new ArcRecord2();
				break;
			case EmfPlusRecordType.WmfPie:
				element = new ChordRecord2();
				break;
			case EmfPlusRecordType.WmfChord:
				element = new PieRecord2();
				break;
			case EmfPlusRecordType.WmfExtTextOut:
				element = new ClippedTextRecord();
				break;
			}
			if (element != null)
			{
				// A local copy is needed because this cannot be passed by ref in a class.
				EmfRenderContext context = this;
				// A record with no data skips Load and TryRead, and result stays true, so Apply
				// still runs unless the record creates an object.
				if (!data.Equals(IntPtr.Zero))
				{
					context.byteBuffer.Load((byte*)data.ToPointer(), dataSize);
					result = element.TryRead((int)recordType, dataSize, ref context);
				}
				if (result && applyRecord)
				{
					element.Apply(ref context);
				}
			}
			return result;
		}
	}
}
