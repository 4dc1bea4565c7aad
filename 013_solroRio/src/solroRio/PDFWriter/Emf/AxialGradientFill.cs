/*
 * Turns a linear gradient brush into PDF output: Read parses the brush fields from the renderer's
 * reader, and Render writes an axial shading that runs across Bounds from StartColor to EndColor.
 * When either colour is partly transparent and the renderer's wrapStateSaves is set, Render first
 * emits an opacity graphics state, so the shading that follows is drawn with that opacity.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using solroRio.PDFWriter.Element;
using solroRio.PDFWriter.Graphics;

namespace solroRio.PDFWriter.Emf {
    internal class AxialGradientFill : FillBrush {
        internal WrapMode Wrap;
        internal RectangleF Bounds;
        internal Color StartColor;
        internal Color EndColor;
        internal Matrix Transform;
        internal AxialGradientFill(byte id) : base(id) {
        }

        /// <summary>
        /// Stands for the whole gradient wherever a single colour is wanted; the end colour is not
        /// considered.
        /// </summary>
        internal override Color GetColor() {
            return this.StartColor;
        }

        internal override ColorSpaceKind GetPattern() {
            return ColorSpaceKind.e;
        }

        /// <summary>
        /// Opaque only when both ends have alpha 255; a gradient from opaque red to a colour with
        /// alpha 254 counts as transparent.
        /// </summary>
        internal override bool IsTransparent() {
            if (this.StartColor.A >= byte.MaxValue && this.EndColor.A >= byte.MaxValue) {
                return false;
            }
            return true;
        }

        internal override void SetBounds(RectangleF bounds) {
            this.Bounds = bounds;
        }

        internal override void Render(ref EmfRenderer renderer) {
            // The axis runs along the top edge of Bounds, from its left side to its right side, so
            // the colour changes only horizontally.
            var startX = this.Bounds.X;
            var startY = this.Bounds.Y;
            var endX = this.Bounds.X + this.Bounds.Width;
            var endY = this.Bounds.Y;
            switch (Wrap) {
                // For these two wrap modes the ends are exchanged, so StartColor is placed at the
                // right edge and EndColor at the left.
                case WrapMode.TileFlipY:
                case WrapMode.TileFlipXY: {
                    float swap;
                    swap = startX;
                    startX = endX;
                    endX = swap;
                    swap = startY;
                    startY = endY;
                    endY = swap;
                    break;
                }
            }
            if (this.StartColor.A < byte.MaxValue || this.EndColor.A < byte.MaxValue) {
                if (renderer.wrapStateSaves) {
                    float opacity;
                    // One opacity serves the whole shading: the mean of the two alphas over 255.
                    // For example, alphas 255 and 127 give 382 / 2 / 255 ≈ 0.75.
                    opacity = (this.StartColor.A + this.EndColor.A) / (float) 2 / (float) byte.MaxValue;
                    ExtGState state;
                    state = new ExtGState();
                    state.BlendMode = BlendModes.Normal;
                    state.NoneStrokeOpacity = opacity;
                    state.StrokeOpacity = opacity;
                    // The name written with the gs operator comes from the state that à423
                    // returns, not from the one built here.
                    state = renderer.pdfResources.à423(state);
                    renderer.contentStream.à123($"/{state.à167} gs");
                }
            }
            GraphicsElement.à87(new ShadingColor(new PDFAxialShading(startX, startY,
                endX, endY, new RGBColor(this.StartColor),
                new RGBColor(this.EndColor))), ref renderer.pdfResources, ref renderer.contentStream);
        }

        internal static FillBrush Read(byte id, ref EmfRenderer renderer) {
            EmfReader reader;
            reader = renderer.emfReader;
            AxialGradientFill fill;
            fill = new AxialGradientFill(id);
            try {
                uint flags;
                // Record layout as read: flags, wrap mode, rectangle, two colours and 8 skipped
                // bytes, then a matrix only when flag value 2 is set.
                flags = reader.ReadUInt32();
                fill.Wrap = (WrapMode) reader.ReadInt32();
                fill.Bounds = reader.ReadRectangleF();
                fill.StartColor = reader.ReadColor();
                fill.EndColor = reader.ReadColor();
                reader.Skip(8);
                if ((flags & 2u) == 2u) {
                    fill.Transform = reader.ReadMatrix();
                }
            }
            catch {
                // Any read that throws, such as one that runs out of data, yields null instead of
                // a partly filled brush.
                fill = null;
            }
            return fill;
        }
    }
}
