/*
 * Paints an image brush as a PDF tiling pattern. Render copies the brush image and applies a flip
 * chosen by the wrap mode. It then draws the image once into a pattern tile sized in points and
 * sets that pattern as the current colour through à87. Clamp mode and a missing image produce no
 * output.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using solroRio.PDFWriter.Graphics;

namespace solroRio.PDFWriter.Emf {
    internal class ImageTileFill : FillBrush {
        private dd flags;
        private WrapMode wrapMode;
        private Matrix transform;
        private ImageBrush imageBrush;
        internal ImageTileFill(byte id, dd flags, WrapMode wrapMode, Matrix transform, ImageBrush imageBrush) : base(id) {
            this.flags = flags;
            this.wrapMode = wrapMode;
            this.transform = transform;
            this.imageBrush = imageBrush;
        }

        /// <summary>
        /// Returns Color.Transparent, which makes PenRecord2.Render write no stroke for a pen that
        /// uses this fill.
        /// </summary>
        internal override Color GetColor() {
            return Color.Transparent;
        }

        internal override ColorSpaceKind GetPattern() {
            return ColorSpaceKind.c;
        }

        internal override void Render(ref EmfRenderer renderer) {
            if (this.imageBrush == null || this.imageBrush.Image == null || this.wrapMode == WrapMode.Clamp) {
                return;
            }
            Image image;
            // RotateFlip changes an image in place: a copy is flipped, so each call to Render
            // flips the brush's own image.
            image = (Image) this.imageBrush.Image.Clone();
            switch (this.wrapMode) {
            case WrapMode.TileFlipX:
                image.RotateFlip(RotateFlipType.Rotate180FlipX);
                break;
            case WrapMode.TileFlipY:
                image.RotateFlip(RotateFlipType.RotateNoneFlipX);
                break;
            case WrapMode.TileFlipXY:
                image.RotateFlip(RotateFlipType.RotateNoneFlipNone);
                break;
            case WrapMode.Tile:
                break;
            }
            int tileWidth;
            // Converts pixels to points at 72 per inch, using the image's horizontal resolution:
            // 300 px at 96 dpi gives floor(225.0) = 225.
            tileWidth = (int) Math.Floor((double) (image.Width * 72f / image.HorizontalResolution));
            int tileHeight;
            // Integer arithmetic keeps the aspect ratio: a 300 × 200 px image with a 225-point
            // width gets a height of 200 * 225 / 300 = 150.
            tileHeight = (int) image.Height * tileWidth / image.Width;
            PDFColoredTilingPattern pattern;
            // The step equals the tile size, so the copies of the image sit edge to edge with no
            // gaps.
            pattern = new PDFColoredTilingPattern((float) tileWidth, (float) tileHeight, (float) tileWidth,
                (float) tileHeight, TilingType.ConstantSpacing);
            pattern.Graphics.DrawImage(image, 0f, 0f, (float) tileWidth, (float) tileHeight);
            GraphicsElement.à87(new PatternColor(pattern), ref renderer.pdfResources, ref renderer.contentStream);
        }
    }
}
