/*
 * Reads a path gradient brush and rebuilds it as a GDI+ PathGradientBrush. Read fills the fields
 * in record order, and the flags decide which optional parts follow: an outline polygon or a plain
 * point list, a transform, preset colours and blend factors. GetTypeCode then checks the same
 * flags to decide which fields to apply, so Flags has to stay in step with the fields. Render
 * emits no content, and GetColor reports Color.Transparent.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace solroRio.PDFWriter.Emf {
    internal class PathGradientFill : FillBrush {
        /// <summary>
        /// Bit dd.a picks Outline over Points, dd.b enables Transform, dd.c enables the preset
        /// colours, and dd.d or dd.e enables the blend factors.
        /// </summary>
        internal dd Flags;
        internal WrapMode Wrap;
        internal Matrix Transform;
        internal Color CenterColor;
        internal PointF CenterPoint;
        internal Color[] SurroundColors;
        internal PolygonRecord Outline;
        internal PointF[] Points;
        internal float[] Positions;
        internal Color[] Colors;
        internal float[] Factors;
        internal PathGradientFill(byte id) : base(id) {
        }

        internal override Color GetColor() {
            return Color.Transparent;
        }

        internal override ColorSpaceKind GetPattern() {
            return ColorSpaceKind.d;
        }

        internal override void Render(ref EmfRenderer renderer) {
        }

        /// <summary>
        /// Builds the path from the outline's polygons when dd.a is set and from Points otherwise;
        /// null point lists are skipped, which leaves those figures out of the path.
        /// </summary>
        internal PathGradientBrush GetTypeCode() {
            GraphicsPath path;
            path = new GraphicsPath();
            if ((Flags & dd.a) == dd.a) {
                if (this.Outline != null) {
                    PolygonPath[] polygons;
                    polygons = this.Outline.Polygons;
                    if (polygons != null) {
                        int count;
                        count = polygons.Length;
                        int index;
                        index = 0;
                        while (index < count) {
                            PointF[] points;
                            points = polygons[index].Points;
                            if (points != null) {
                                path.AddPolygon(points);
                            }
                            index++;
                        }
                    }
                }
            }
            else {
                if (this.Points != null) {
                    path.AddPolygon(this.Points);
                }
            }
            PathGradientBrush brush;
            brush = new PathGradientBrush(path);
            brush.WrapMode = this.Wrap;
            // Without dd.b, the brush keeps its own default transform and the stored matrix is not
            // applied.
            if ((Flags & dd.b) == dd.b) {
                brush.Transform = this.Transform;
            }
            brush.CenterPoint = new PointF(this.CenterPoint.X, this.CenterPoint.Y);
            brush.CenterColor = this.CenterColor;
            if (this.SurroundColors != null) {
                brush.SurroundColors = this.SurroundColors;
            }
            // Preset colours are applied only when both arrays were read; a zero count in Read
            // leaves the arrays null, so nothing is set.
            if ((Flags & dd.c) == dd.c && this.Positions != null && this.Colors != null) {
                ColorBlend colorBlend;
                colorBlend = new ColorBlend();
                colorBlend.Positions = this.Positions;
                colorBlend.Colors = this.Colors;
                brush.InterpolationColors = colorBlend;
            }
            // Either flag enables the factor blend, which pairs Positions with Factors entry by
            // entry.
            if ((Flags & dd.e) == dd.e || (Flags & dd.d) == dd.d) {
                if (this.Positions != null && this.Factors != null) {
                    Blend factorBlend;
                    factorBlend = new Blend();
                    factorBlend.Factors = this.Factors;
                    factorBlend.Positions = this.Positions;
                    brush.Blend = factorBlend;
                }
            }
            return brush;
        }

        /// <summary>
        /// True when count items of elementSize bytes still fit in the unread part of the data. For
        /// example, 40 bytes left with 8-byte items allow at most 5 items. Negative counts fail,
        /// and because count is a long, a large uint passed in keeps its value instead of turning
        /// negative.
        /// </summary>
        private static bool HasRoomFor(EmfReader reader, long count, int elementSize) {
            long remaining;
            remaining = (long) reader.GetLength() - reader.GetPosition();
            return count >= 0 && count <= remaining / elementSize;
        }

        internal static FillBrush Read(byte id, ref EmfRenderer renderer) {
            EmfReader reader;
            reader = renderer.emfReader;
            PathGradientFill fill;
            fill = new PathGradientFill(id);
            try {
                fill.Flags = (dd) reader.ReadUInt32();
                fill.Wrap = (WrapMode) reader.ReadInt32();
                fill.CenterColor = reader.ReadColor();
                fill.CenterPoint = new PointF(reader.ReadSingle(), reader.ReadSingle());
                uint surroundCount;
                surroundCount = reader.ReadUInt32();
                fill.SurroundColors = null;
                // Each surround colour takes 4 bytes, so the count is checked against the
                // remaining data before the array is allocated; a count too large for the data
                // returns null.
                if (surroundCount > 0u) {
                    if (!HasRoomFor(reader, surroundCount, 4)) {
                        return null;
                    }
                    fill.SurroundColors = new Color[(int) surroundCount];
                    int surroundIndex;
                    surroundIndex = 0;
                    while ((ulong) surroundIndex < (ulong) surroundCount) {
                        fill.SurroundColors[surroundIndex] = reader.ReadColor();
                        surroundIndex++;
                    }
                }
                // The outline is read as a nested polygon record preceded by its byte size;
                // skipToEnd makes PolygonRecord.Read move past the whole size even when it uses
                // fewer bytes.
                if ((fill.Flags & dd.a) == dd.a) {
                    int outlineSize;
                    outlineSize = reader.ReadInt32();
                    fill.Outline = PolygonRecord.Read(128, outlineSize, ref renderer, true);
                }
                else {
                    int pointCount;
                    // The count is read as a signed value, so a negative count fails HasRoomFor
                    // and the whole brush is null. Each point is two floats, hence 8 bytes.
                    pointCount = reader.ReadInt32();
                    if (!HasRoomFor(reader, pointCount, 8)) {
                        return null;
                    }
                    fill.Points = new PointF[pointCount];
                    int pointIndex;
                    pointIndex = 0;
                    while (pointIndex < pointCount) {
                        fill.Points[pointIndex] = new PointF(reader.ReadSingle(), reader.ReadSingle());
                        pointIndex++;
                    }
                }
                // Starts as an identity matrix, so Transform is set even when the record carries
                // no matrix.
                fill.Transform = new Matrix();
                if ((fill.Flags & dd.b) == dd.b) {
                    fill.Transform = reader.ReadMatrix();
                }
                if ((fill.Flags & dd.c) == dd.c) {
                    uint colorCount;
                    colorCount = reader.ReadUInt32();
                    if (colorCount > 0u) {
                        // Each entry is a 4-byte position plus a 4-byte colour, making 8 bytes per
                        // entry; all the positions come first, then all the colours.
                        if (!HasRoomFor(reader, colorCount, 8)) {
                            return null;
                        }
                        fill.Positions = new float[(int) colorCount];
                        int positionIndex;
                        positionIndex = 0;
                        while ((ulong) positionIndex < (ulong) colorCount) {
                            fill.Positions[positionIndex] = reader.ReadSingle();
                            positionIndex++;
                        }
                        fill.Colors = new Color[(int) colorCount];
                        int colorIndex;
                        colorIndex = 0;
                        while ((ulong) colorIndex < (ulong) colorCount) {
                            fill.Colors[colorIndex] = reader.ReadColor();
                            colorIndex++;
                        }
                    }
                }
                if ((fill.Flags & dd.e) == dd.e || (fill.Flags & dd.d) == dd.d) {
                    uint factorCount;
                    factorCount = reader.ReadUInt32();
                    if (factorCount > 0u) {
                        // Likewise two floats per entry, with all positions read before all
                        // factors.
                        if (!HasRoomFor(reader, factorCount, 8)) {
                            return null;
                        }
                        fill.Positions = new float[(int) factorCount];
                        int blendPositionIndex;
                        blendPositionIndex = 0;
                        while ((ulong) blendPositionIndex < (ulong) factorCount) {
                            fill.Positions[blendPositionIndex] = reader.ReadSingle();
                            blendPositionIndex++;
                        }
                        fill.Factors = new float[(int) factorCount];
                        int factorIndex;
                        factorIndex = 0;
                        while ((ulong) factorIndex < (ulong) factorCount) {
                            fill.Factors[factorIndex] = reader.ReadSingle();
                            factorIndex++;
                        }
                    }
                }
            }
            catch {
                // A read that throws, for instance at the end of the data, gives null, the same
                // result as the early returns above.
                fill = null;
            }
            return fill;
        }
    }
}
