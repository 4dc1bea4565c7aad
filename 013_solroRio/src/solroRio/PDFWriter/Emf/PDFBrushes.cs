/*
 * Reads brush definitions from an EMF+ record stream and turns them into objects that can set PDF
 * fill state. The static Read methods take fields in order from renderer.emfReader, pick a
 * subclass by the brush type word, and return null on unhandled types or on any read error, so
 * callers must expect no brush. An image-tile fill reads a nested image brush from the same reader
 * right after its own fields. SolidBrush.Render writes a fill color, with an alpha graphics state
 * when needed, while the Render bodies in ImageBrush and FillBrush are empty.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using solroRio.PDFWriter;
using solroRio.PDFWriter.Element;
using solroRio.PDFWriter.Graphics;

namespace solroRio.PDFWriter.Emf
{
    internal abstract class BrushBase
    {
        /// <summary>
        /// The byte handed to the constructor, returned unchanged by GetTypeCode; FillBrush.Read
        /// passes 128 here for the nested image brush it reads.
        /// </summary>
        private byte id;

        internal abstract EmfMapMode GetKind();

        internal abstract void Render(ref EmfRenderer renderer);

        internal BrushBase(byte id)
        {
            this.id = id;
        }

        internal byte GetTypeCode()
        {
            return id;
        }
    }

    internal class ImageBrush : BrushBase
    {
        internal Image Image;

        internal ImageBrush(byte id)
            : base(id)
        {
            Image = null;
        }

        internal override EmfMapMode GetKind()
        {
            return EmfMapMode.Image;
        }

        internal override void Render(ref EmfRenderer renderer)
        {
        }

        /// <summary>
        /// Reads one uint that is discarded, then a type word. Only type 1 builds a brush through
        /// ReadBitmap; 0, 2 and any other value give null. Any exception from the reader or from
        /// image decoding is swallowed and also gives null.
        /// </summary>
        internal static ImageBrush Read(byte id, ref EmfRenderer renderer)
        {
            EmfReader reader = renderer.emfReader;
            ImageBrush brush = null;
            try
            {
                reader.ReadUInt32();
                switch (reader.ReadUInt32())
                {
                    case 1:
                        brush = ReadBitmap(id, ref reader);
                        break;
                    case 0:
                        break;
                    case 2:
                        break;
                }
            }
            catch
            {
                brush = null;
            }
            return brush;
        }

        /// <summary>
        /// Skips three Int32 fields and one UInt32, then reads a bitmap type. Only type 1 is
        /// decoded, taking every remaining byte as encoded image data; other types return null.
        /// </summary>
        private static ImageBrush ReadBitmap(byte id, ref EmfReader reader)
        {
            ImageBrush brush = null;
            reader.ReadInt32();
            reader.ReadInt32();
            reader.ReadInt32();
            reader.ReadUInt32();
            uint bitmapType = reader.ReadUInt32();
            if (bitmapType == 1u)
            {
                byte[] data = reader.ReadRemainingBytes();
                if (data == null)
                {
                    return null;
                }
                // The stream stays open, since a System.Drawing image loaded from a stream needs
                // that stream for its whole lifetime.
                MemoryStream stream = new MemoryStream(data);
                stream.Position = 0L;
                Image image = Image.FromStream(stream);
                brush = new ImageBrush(id);
                brush.Image = image;
                // The flags turn off embedded color management and turn on image data validation;
                // a decode failure throws and is caught in Read, which then returns null.
                brush.Image = Image.FromStream(stream, false, true);
            }
            return brush;
        }
    }

    internal abstract class FillBrush : BrushBase
    {
        /// <summary>
        /// Read sets this from renderer.CaptureRecord() in the two gradient branches.
        /// </summary>
        internal EmfPlusRecord Mapping;

        internal abstract Color GetColor();

        internal abstract ColorSpaceKind GetPattern();

        internal FillBrush(byte id)
            : base(id)
        {
        }

        internal override EmfMapMode GetKind()
        {
            return EmfMapMode.Brush;
        }

        /// <summary>
        /// Defaults to opaque; SolidBrush overrides it from its alpha.
        /// </summary>
        internal virtual bool IsTransparent()
        {
            return false;
        }

        internal virtual void SetBounds(RectangleF bounds)
        {
        }

        internal override void Render(ref EmfRenderer renderer)
        {
        }

        /// <summary>
        /// Reads a discarded uint, then the brush type: 0 solid color, 1 pattern kind with fore and
        /// back colors, 2 image tile, 3 path gradient, 4 axial gradient. Other types and any
        /// exception return null.
        /// </summary>
        internal static FillBrush Read(byte id, ref EmfRenderer renderer)
        {
            EmfReader reader = renderer.emfReader;
            FillBrush brush = null;
            try
            {
                reader.ReadUInt32();
                BrushDataFlags flags;
                Matrix transform;
                WrapMode wrapMode;
                uint brushType = reader.ReadUInt32();
                switch (brushType)
                {
                    case 0:
                        Color solidColor = reader.ReadColor();
                        brush = new SolidBrush(id, solidColor);
                        break;
                    case 1:
                        PatternKind pattern = (PatternKind)reader.ReadUInt32();
                        Color foreColor = reader.ReadColor();
                        Color backColor = reader.ReadColor();
                        brush = new PatternBrush(id, pattern, foreColor, backColor);
                        break;
                    case 2:
                        // Without the Transform bit no matrix is read and the identity Matrix is
                        // kept.
                        flags = (BrushDataFlags)reader.ReadUInt32();
                        wrapMode = (WrapMode)reader.ReadInt32();
                        transform = new Matrix();
                        if ((flags & BrushDataFlags.Transform) == BrushDataFlags.Transform)
                        {
                            transform = reader.ReadMatrix();
                        }
                        // The nested image brush starts at the reader position just after the
                        // optional matrix, so these reads must stay in this order.
                        ImageBrush imageBrush = ImageBrush.Read(128, ref renderer);
                        // A tile fill is made only when an image was decoded and the wrap mode is
                        // not Clamp; otherwise this case returns null.
                        if (imageBrush != null && imageBrush.Image != null && wrapMode != WrapMode.Clamp)
                        {
                            brush = new ImageTileFill(id, flags, wrapMode, transform, imageBrush);
                        }
                        break;
                    case 3:
                        // The gradient data is not parsed here; the record is captured and kept in
                        // Mapping.
                        brush = new PathGradientFill(id) { Mapping = renderer.CaptureRecord() };
                        break;
                    case 4:
                        brush = new AxialGradientFill(id) { Mapping = renderer.CaptureRecord() };
                        break;
                }
            }
            catch
            {
                brush = null;
            }
            return brush;
        }
    }

    internal class SolidBrush : FillBrush
    {
        internal Color Color;

        internal SolidBrush(byte id, Color color)
            : base(id)
        {
            this.Color = color;
        }

        internal override ColorSpaceKind GetPattern()
        {
            return ColorSpaceKind.Solid;
        }

        internal override Color GetColor()
        {
            return this.Color;
        }

        /// <summary>
        /// Any alpha below 255 counts, e.g. A = 254 is transparent and A = 255 is opaque.
        /// </summary>
        internal override bool IsTransparent()
        {
            return this.Color.A < 255;
        }

        internal override void Render(ref EmfRenderer renderer)
        {
            // The alpha state is written only when renderer.wrapStateSaves is set; otherwise the
            // color is applied with no transparency. Example: A = 128 gives 128 / 255 ≈ 0.502,
            // passed to AddExtGState with 1f, and the returned state is selected with gs before
            // the color is set.
            if (IsTransparent() && renderer.wrapStateSaves)
            {
                float alpha = this.Color.A / 255f;
                ExtGState state = renderer.pdfResources.AddExtGState(1f, alpha);
                renderer.contentStream.Add(string.Format("/{0} gs", state.Label));
            }
            GraphicsElement.SetCurrentFillColor(new RGBColor(this.Color), ref renderer.pdfResources, ref renderer.contentStream);
        }
    }
}
