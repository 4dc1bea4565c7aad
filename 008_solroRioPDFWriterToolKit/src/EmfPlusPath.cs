/*
 * Reads an EMF+ path object and reduces it to flattened subpaths, each a point array with a closed
 * flag. ReadPath reads the point count, the flags and the points in one of three encodings, then
 * the point types, which are either one byte per point or run-length entries, and then optional
 * padding. GetArc replays those points into a GDI+ GraphicsPath as lines and cubic Beziers,
 * cutting a new subpath at each start point or close flag. EmfPlusPathPointType splits each type
 * byte into a type (low four bits) and a flag (high four bits). GetPointArrays passes the result
 * on to region nodes.
 */
using System;
using System.IO;
using System.Linq;
using System.Drawing;
using System.Collections.Generic;

namespace solroRio.PDFWriter.ToolKit
{
    internal class EmfPlusPathRecord : EmfPlusRecord
    {
        /// <summary>
        /// Null until ReadPath has succeeded and GetArc has run.
        /// </summary>
        internal Subpath[] Subpaths = null;

        internal EmfPlusRawData RawData;

        internal EmfPlusPathRecord(byte objId):base(objId)
        {
        }

        internal override ElementKind Kind
        {
            get { return ElementKind.Path; }
        }

        /// <summary>
        /// Returns null when there are no subpaths. Otherwise it returns one entry per subpath that
        /// reuses that subpath's own array.
        /// </summary>
        internal PointF[][] GetPointArrays()
        {
            if (Subpaths == null)
                return null;

            PointF[][] boundPoints = new PointF[Subpaths.Length][];

            Subpath pa;

            for (int i = 0; i < Subpaths.Length; i++)
            {
                pa = Subpaths[i];

                boundPoints[i] = pa.Points;
            }

            return boundPoints;
        }

        /// <summary>
        /// Needs at least one point, because index 0 supplies the first start point and type;
        /// ReadPath rejects a count of zero. In run-length mode only the first index of each run
        /// holds a type and the other indices are null, so runCnt counts how many more points the
        /// current type still covers.
        /// </summary>
        private static Subpath[] GetArc(uint pointCount,
            EmfPlusPathPointType[] pointTypes, PointF[] pathPoints,
            bool isPointTypeRLE)
        {
            bool MeasureOrFill = false;

            int runCnt;

            EmfPlusPathPointType pointType;
            
            PointF start;
 
            pointType = pointTypes[0];

            start = pathPoints[0];

            List<Subpath> sections = new List<Subpath>();

            using(System.Drawing.Drawing2D.GraphicsPath gsPath =
                new System.Drawing.Drawing2D.GraphicsPath())
            {
                // A run of 3 starting at index 0 leaves runCnt at 2, so indices 1 and 2 reuse it
                // and index 3 reads a new entry; a run length of 0 is treated as 1.
                runCnt = Math.Max(pointType.RunCount, 1) - 1;

                for (int i = 1; i < pointCount; i++)
                {
                    // Marks the GraphicsPath as holding segments not yet saved as a subpath.
                    MeasureOrFill = true;

                    if (isPointTypeRLE)
                    {
                        if (runCnt == 0)
                        {
                            pointType = pointTypes[i];

                            if (pointType != null)
                            {
                                runCnt = pointType.RunCount;

                                runCnt--;
                            }
                        }
                        else
                        {
                            runCnt--;
                        }
                    }
                    else
                    {
                        pointType = pointTypes[i];
                    }

                    // A Start type after index 1 ends the current figure: it is flattened and
                    // saved as an open subpath, and this point becomes the next start without
                    // being drawn.
                    if (pointType != null &&
                        pointType.PointType == PathPointType.Start &&
                        i > 1)
                    {
                        // Flattening replaces curves with line segments, so the saved points form
                        // a polyline.
                        gsPath.Flatten();

                        sections.Add(new Subpath(gsPath.PathPoints, false));

                        gsPath.Reset();

                        MeasureOrFill = false;

                        start = pathPoints[i];

                        continue;
                    }

                    // A Bezier consumes three points: two control points and the end point.
                    // Starting from start P0 at i=1, the points at 1, 2 and 3 give a curve P0..P3
                    // and i becomes 3. Without two following points, the point is drawn as a line
                    // instead.
                    if (pointType != null &&
                        pointType.PointType == PathPointType.Bezier && i + 2 < pointCount)
                    {
                        PointF controlP1 = pathPoints[i];
                        PointF controlP2 = pathPoints[i + 1];
                        PointF endP = pathPoints[i + 2];

                        gsPath.AddBezier(start, controlP1, controlP2, endP);

                        // The two extra points consumed must also step the run counter, or later
                        // type lookups would fall on the wrong index; without run-length coding,
                        // the end point's own type is taken so that its close flag is checked.
                        if (isPointTypeRLE)
                        {
                            StepRun(pointTypes, i + 1, ref pointType, ref runCnt);
                            StepRun(pointTypes, i + 2, ref pointType, ref runCnt);
                        }
                        else
                            pointType = pointTypes[i + 2];
                        start = endP;

                        i = i + 2;
                    }
                    else
                    {
                        PointF point = pathPoints[i];

                        gsPath.AddLine(start, point);

                        start = point;
                    }

                    // A close flag saves the figure as a closed subpath. The point after it, if
                    // any, is consumed as the new start and advances the run counter by one.
                    if (pointType != null &&
                        pointType.PointFlag == PathPointTypeFlag.CloseSubpath)
                    {
                        if (i > 1)
                        {
                            gsPath.Flatten();

                            sections.Add(new Subpath(gsPath.PathPoints, true));

                            gsPath.Reset();

                            MeasureOrFill = false;

                            if (i + 1 < pointCount)
                            {
                                start = pathPoints[++i];

                                if (isPointTypeRLE)
                                    StepRun(pointTypes, i, ref pointType, ref runCnt);
                            }
                        }
                    }
                }

                // Segments left after the last point become the final subpath, closed only when
                // the last type seen carries the close flag.
                if (MeasureOrFill)
                {
                    gsPath.Flatten();

                    sections.Add(new Subpath(gsPath.PathPoints,
                        pointType != null && pointType.PointFlag == PathPointTypeFlag.CloseSubpath));

                    gsPath.Reset();

                    MeasureOrFill = false;
                }
            }

            return sections.ToArray();
        }

        /// <summary>
        /// Applies the main loop's run rule to one point that was consumed outside the loop's own
        /// step: when the run is used up it reads the entry at index, otherwise it decrements the
        /// counter.
        /// </summary>
        private static void StepRun(EmfPlusPathPointType[] pointTypes, int index,
            ref EmfPlusPathPointType pointType, ref int runCnt)
        {
            if (runCnt == 0)
            {
                pointType = pointTypes[index];

                if (pointType != null)
                    runCnt = Math.Max(pointType.RunCount, 1) - 1;
            }
            else
            {
                runCnt--;
            }
        }

        internal override void Render(ref EmfPlusParser b)
        {
        }

        /// <summary>
        /// Reads the path at the parser reader's current position. It returns null when the point
        /// count is zero or exceeds the remaining bytes, when ReadPoints fails, or when any read
        /// throws. When readAlignPadding is set, size is the path's byte length and the reader ends
        /// at start plus size.
        /// </summary>
        internal static EmfPlusPathRecord ReadPath(byte objID, int size,
            ref EmfPlusParser b, bool readAlignPadding)
        {
            EmfReader dm = b.Reader;

            EmfPlusPathRecord result = new EmfPlusPathRecord(objID);

            result.RawData = b.ReadRawData();

            uint pointCount = 0;

            EmfPlusPathPointType[] pointTypes = null;

            PointF[] pathPoints = null;

            bool isPointTypeRLE = false;

            try
            {
                int start = dm.Position;

                uint Version = dm.ReadUInt32();

                pointCount = dm.ReadUInt32();

                // Rejects a count larger than the remaining bytes before any array is sized by it.
                if (pointCount == 0 || pointCount > (long)dm.Length - dm.Position)
                    return null;

                pathPoints = new PointF[pointCount];

                pointTypes = new EmfPlusPathPointType[pointCount];

                // The 16-bit flags value is split into bytes by FlagBufferReader; the first byte
                // is passed over and only the second byte's bits are tested below.
                FlagBufferReader flagReader = new FlagBufferReader(dm.ReadUInt16());

                flagReader.ReadByte();

                byte flags = (byte)flagReader.ReadByte();

                // Skips two bytes between the flags and the point data.
                dm.Skip(2);

                // Bit 3 routes point reading through PdfHelpers.ReadPoints, bit 6 selects pairs of
                // 16-bit integers, and otherwise each point is a pair of 32-bit floats.
                if (PdfHelpers.IsBitSet(flags, 3))
                {
                    PointF[] arcPoints = new PointF[pointCount];
                    if (PdfHelpers.ReadPoints(ref dm, (int)pointCount, out arcPoints))
                        pathPoints = arcPoints;
                    else result = null;
                }
                else if (PdfHelpers.IsBitSet(flags, 6))
                {
                    for (int i = 0; i < pointCount; i++)
                    {
                        pathPoints[i] = new PointF(
                            (float)dm.ReadInt16(), (float)dm.ReadInt16());
                    }
                }
                else
                {
                    for (int i = 0; i < pointCount; i++)
                    {
                        pathPoints[i] = new PointF(dm.ReadFloat(), dm.ReadFloat());
                    }
                }

                // Bit 4 selects run-length point types; each entry is two bytes, a run byte
                // followed by a type byte.
                isPointTypeRLE = PdfHelpers.IsBitSet(flags, 4);
                if (isPointTypeRLE)
                {
                    for (int i = 0; i < pointCount; i++)
                    {
                        byte runLenVal = (byte)dm.ReadByte();

                        // In the run byte, bit 7 marks a Bezier run and the low six bits give the
                        // run length.
                        bool isBezier = PdfHelpers.IsBitSet(runLenVal, 7);

                        int runLen = PdfHelpers.TakeLowBits(6, runLenVal);

                        pointTypes[i] = new EmfPlusPathPointType(isBezier,
                            runLen, (byte)dm.ReadByte(), true);

                        // Jumps past the points the run covers: a run of 3 read at i=0 sets i to
                        // 2, and the loop step moves it to 3. A length of 0 still moves forward by
                        // one.
                        i = i + Math.Max(runLen, 1) - 1;
                    }
                }
                else
                {
                    for (int i = 0; i < pointCount; i++)
                    {
                        pointTypes[i] = new EmfPlusPathPointType((byte)dm.ReadByte());
                    }
                }

                //Padding to 4-byte align
                if (readAlignPadding && size > 0)
                {
                    int len = dm.Position - start;
                    if (size > len)
                        dm.Skip(size - len);
                }
            }
            catch
            {
                result = null;
            }

            if (result != null)
            {
                // Subpaths are built only for a successful read, which also keeps null arrays out
                // of GetArc.
                result.Subpaths = GetArc(pointCount, pointTypes, pathPoints,
                    isPointTypeRLE);
            }

            return result;
        }
    }

    /// <summary>
    /// One flattened figure: its polyline points and whether a close flag ended it.
    /// </summary>
    internal class Subpath
    {
        internal bool IsClosed;

        internal PointF[] Points;

        internal Subpath(PointF[] pathPoints, bool isCloseFigure)
        {
            this.Points = pathPoints;

            this.IsClosed = isCloseFigure;
        }
    }

    internal class EmfPlusPathPointType
    {
        internal PathPointTypeFlag PointFlag;

        internal PathPointType PointType;

        internal bool IsBezier;

        internal int RunCount;

        private bool _isRLE;

        /// <summary>
        /// Run-length form: the run byte supplies IsBezier and RunCount, and ptVal supplies the
        /// type and flag.
        /// </summary>
        internal EmfPlusPathPointType(bool isBezier, int runCount,
            byte ptVal, bool isRLE)
        {
            this.IsBezier = isBezier;

            this.RunCount = runCount;

            this._isRLE = isRLE;

            setPointType(ptVal);
        }

        /// <summary>
        /// One-byte form: RunCount stays 0 and IsBezier stays false.
        /// </summary>
        internal EmfPlusPathPointType(byte ptVal)
        {
            _isRLE = false;

            setPointType(ptVal);
        }

        private void setPointType(byte ptVal)
        {
            PointFlag = GetPathPointTypeFlag(ptVal);

            PointType = GetPathPointType(ptVal);
        }

        internal bool IsRLE
        {
            get { return _isRLE; }
        }

        /// <summary>
        /// From the top four bits, 1 gives DashMode, 8 gives CloseSubpath and any other value gives
        /// PathMarker.
        /// </summary>
        private static PathPointTypeFlag GetPathPointTypeFlag(byte val)
        {
            val = PdfHelpers.TakeHighBits(4, val);

            PathPointTypeFlag pVal = PathPointTypeFlag.PathMarker;

            switch (val)
            {
                case 1:

                    pVal = PathPointTypeFlag.DashMode;
                    break;

                case 8:

                    pVal = PathPointTypeFlag.CloseSubpath;
                    break;

                default:

                    pVal = PathPointTypeFlag.PathMarker;
                    break;
            }

            return pVal;
        }

        /// <summary>
        /// From the low four bits, 0 gives Start, 3 gives Bezier and any other value gives Line.
        /// </summary>
        private static PathPointType GetPathPointType(byte val)
        {
            val = PdfHelpers.TakeLowBits(4, val);

            PathPointType pVal = PathPointType.Line;

            switch (val)
            {
                case 0:

                    pVal = PathPointType.Start;

                    break;
                case 3:

                    pVal = PathPointType.Bezier;

                    break;
                default:

                    pVal = PathPointType.Line;

                    break;
            }

            return pVal;
        }
    }
}
