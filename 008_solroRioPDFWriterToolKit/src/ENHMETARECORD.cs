/*
 * Parses individual enhanced-metafile records into typed fields and, for a few of them, renders
 * the parsed data. Each handler passes its record type to the MetaRecordHandler base and reads its
 * payload in TryRead from the EmfReader held by the renderer. It then acts on that renderer in
 * Apply. TryRead turns any exception from the reader into a false return, so fields read before
 * the failure keep their values. Records with no payload return true without reading anything, and
 * most Apply methods here leave the renderer untouched; only the brush-origin and arc handlers
 * change renderer state or output.
 */
using System.Drawing;
using System.Drawing.Imaging;

using solroRio.PDFWriter;

namespace solroRio.PDFWriter.ToolKit
{
	#region GradientFillRecord
	/// <summary>
	/// Holds one gradient-fill record: a bounding rectangle, a vertex list and an element list
	/// whose entries are triangles or rectangles depending on GradientMode.
	/// </summary>
	internal class GradientFillRecord : MetaRecordHandler
	{
		internal Rectangle Bounds;
		internal int GradientMode;
		internal GradientVertex[] Vertices;
		internal GradientElement[] Elements;
		internal GradientFillRecord() : base(MetaRecordType.EMR_GRADIENTFILL) {}

		/// <summary>
		/// Reads the bounds, the two counts, the mode, then all vertices and then all elements, in
		/// stream order; the mode is read before any element is parsed because it decides each
		/// element's type.
		/// </summary>
		internal override bool TryRead(int tagID,int len,ref EmfRendererBase t)
		{
			EmfReader emf=t.Reader;
			bool ret=false;
			try
			{
				Bounds=emf.ReadRectangle();
				int nVertices=emf.ReadUIntAsInt();	//nTriVert
				int nElements=emf.ReadUIntAsInt();	// nGradObj
				// Rejects negative counts, and counts whose minimum size exceeds the record
				// length, before allocating, charging 8 bytes per vertex and per element; the long
				// casts keep the sum from overflowing. Example: 3 vertices and 1 element need 32,
				// so a len of 20 returns false.
				if(nVertices<0 || nElements<0 || (long)nVertices*8+(long)nElements*8>len)
					return false;
				Vertices=new GradientVertex[nVertices];
				Elements=new GradientElement[nElements];
				GradientMode=emf.ReadLongAsInt();
				for(int i=0;i<Vertices.Length;i++)
					Vertices[i]=new GradientVertex(emf);
				for(int i=0;i<Elements.Length;i++)
				{
					// Mode 2 matches GdiConstants.GRADIENT_FILL_TRIANGLE; any other value,
					// including the two rectangle modes, parses two-index rectangles.
					if(GradientMode==2)
					{
						Elements[i]=new GradientTriangle(emf);
					}
					else
					{
						Elements[i]=new GradientRect(emf);
					}
				}
				ret=true;
			}
			catch
			{
				ret=false;
			}
			return ret;
		}

		internal override void Apply(ref EmfRendererBase emf)
		{
		}
	}
	#endregion

	#region WidenPathRecord
    internal class WidenPathRecord : MetaRecordHandler
    {
        internal WidenPathRecord()
            : base(MetaRecordType.EMR_WIDENPATH)
        {
        }

        internal override bool TryRead(int tagID, int len, ref EmfRendererBase t)
        {
            return true;
        }

        internal override void Apply(ref EmfRendererBase emf)
        {
        }
    }
	#endregion

	#region SetStretchBltModeRecord
	internal class SetStretchBltModeRecord :MetaRecordHandler
	{
        internal int Mode;
        internal SetStretchBltModeRecord()
            : base(MetaRecordType.EMR_SETSTRETCHBLTMODE)
        {
        }

        internal override bool TryRead(int tagID, int len, ref EmfRendererBase t)
        {
            EmfReader emf = t.Reader;
            bool ret = false;
            try
            {

                // The mode is stored as read; GdiConstants names values 1 to 4 (BLACKONWHITE
                // through HALFTONE) for it, but no range check is made here.
                Mode = emf.ReadUIntAsInt();
                ret = true;
            }
            catch
            {
                ret = false;
            }
            return ret;
        }

        internal override void Apply(ref EmfRendererBase emf)
        {
        }
    }

	#endregion
	#region SetPixelVRecord
	internal class SetPixelVRecord:MetaRecordHandler
	{
        internal Point Position;
        internal Color PixelColor;
        internal SetPixelVRecord()
            : base(MetaRecordType.EMR_SETPIXELV)
        {
        }

        internal override bool TryRead(int tagID, int len, ref EmfRendererBase t)
        {
            EmfReader emf = t.Reader;
            bool ret = false;
            try
            {
                // The point comes first and the COLORREF color second; the reads must follow that
                // stream order.
                Position = emf.ReadPoint();
                PixelColor = emf.ReadColorRef();
                ret = true;
            }
            catch
            {
                ret = false;
            }
            return ret;
        }

        internal override void Apply(ref EmfRendererBase emf)
        {
        }
    }

    #endregion
    #region SetMetaRgnRecord
    internal class SetMetaRgnRecord :MetaRecordHandler
	{
    internal SetMetaRgnRecord()
        : base(MetaRecordType.EMR_SETMETARGN)
    {
    }

    internal override bool TryRead(int tagID, int len, ref EmfRendererBase t)
    {
        return true;
    }

    internal override void Apply(ref EmfRendererBase emf)
    {
    }
}

	#endregion
	#region SetMapperFlagsRecord
	internal class SetMapperFlagsRecord:MetaRecordHandler
	{
		internal int MapperFlags;
        internal SetMapperFlagsRecord()
            : base(MetaRecordType.EMR_SETMAPPERFLAGS)
        {
        }

        internal override bool TryRead(int tagID, int len, ref EmfRendererBase t)
        {
            EmfReader emf = t.Reader;
            bool ret = false;
            try
            {

                // The flags are kept as a raw unsigned value converted to int, with no
                // interpretation.
                MapperFlags = emf.ReadUIntAsInt();
                ret = true;
            }
            catch
            {
                ret = false;
            }
            return ret;
        }
        internal override void Apply(ref EmfRendererBase emf)
        {
        }
    }

	#endregion
	#region SetIcmModeRecord
	internal class SetIcmModeRecord:MetaRecordHandler
	{
		internal int Mode;
        internal SetIcmModeRecord()
            : base(MetaRecordType.EMR_SETICMMODE)
        {
        }

        internal override bool TryRead(int tagID, int len, ref EmfRendererBase t)
        {
            EmfReader emf = t.Reader;
            bool ret = false;
            try
            {

                // The value is stored unchecked; GdiConstants ICM_OFF through ICM_DONE_OUTSIDEDC
                // name the values 1 to 4.
                Mode = emf.ReadUIntAsInt();
                ret = true;
            }
            catch
            {
                ret = false;
            }
            return ret;
        }

        internal override void Apply(ref EmfRendererBase emf)
        {
        }
    }

	#endregion
	#region SetBrushOrgRecord
	internal class SetBrushOrgRecord:MetaRecordHandler
	{
		internal Point Origin;
		internal SetBrushOrgRecord() : base(MetaRecordType.EMR_SETBRUSHORGEX) {}

		internal override bool TryRead(int tagID,int len,ref EmfRendererBase t)
		{
			EmfReader emf=t.Reader;
			bool ret=false;
			try
			{
				Origin=emf.ReadPoint();
				ret=true;
			}
			catch
			{
				ret=false;
			}
			return ret;
		}

		internal override void Apply(ref EmfRendererBase emf)
		{
			// Copies the origin into the renderer's TextOrigin, replacing whatever point it held
			// before.
			emf.TextOrigin = Origin;
		}
	}

	#endregion
	#region SelectPaletteRecord
	internal class SelectPaletteRecord:MetaRecordHandler
	{
		internal int PaletteHandle;
        internal SelectPaletteRecord()
            : base(MetaRecordType.EMR_SELECTPALETTE)
        {
        }

        internal override bool TryRead(int tagID, int len, ref EmfRendererBase t)
        {
            EmfReader emf = t.Reader;
            bool ret = false;
            try
            {
                // Only the handle number is kept; nothing is looked up while reading.
                PaletteHandle = emf.ReadUIntAsInt();
                ret = true;
            }
            catch
            {
                ret = false;
            }
            return ret;
        }

        internal override void Apply(ref EmfRendererBase emf)
        {
        }
    }
	#endregion
	#region ScaleWindowExtRecord
	internal class ScaleWindowExtRecord:MetaRecordHandler
	{
		internal int XNum;
		internal int XDenom;
		internal int YNum;
		internal int YDenom;

		internal ScaleWindowExtRecord() : base(MetaRecordType.EMR_SCALEWINDOWEXTEX) {}

		internal override bool TryRead(int tagID,int len,ref EmfRendererBase t)
		{
			EmfReader emf=t.Reader;
			bool ret=false;
			try
			{
				// Both numerator/denominator pairs are kept raw and no division happens here, so a
				// zero denominator is stored without error.
				XNum=emf.ReadInt();
				XDenom=emf.ReadInt();
				YNum=emf.ReadInt();
				YDenom=emf.ReadInt();
				ret=true;
			}
			catch 
			{
				ret=false;
			}
			return ret;
		}

		internal override void Apply(ref EmfRendererBase emf)
		{
		}
	}
	#endregion
	#region ScaleViewportExtRecord
	internal class ScaleViewportExtRecord:MetaRecordHandler
	{
		internal int XNum;
		internal int XDenom;
		internal int YNum;
		internal int YDenom;

		internal ScaleViewportExtRecord() : base(MetaRecordType.EMR_SCALEVIEWPORTEXTEX) {}

		internal override bool TryRead(int tagID,int len,ref EmfRendererBase t)
		{
			EmfReader emf=t.Reader;
			bool ret=false;
			try
			{
				// Same four-int layout as the window-extent record, stored without validation.
				XNum=emf.ReadInt();
				XDenom=emf.ReadInt();
				YNum=emf.ReadInt();
				YDenom=emf.ReadInt();
				ret=true;
			}
			catch 
			{
				ret=false;
			}
			return ret;
		}

		internal override void Apply(ref EmfRendererBase emf)
		{
		}
	}
	#endregion
	#region RealizePaletteRecord
	internal class RealizePaletteRecord:MetaRecordHandler
	{
		internal RealizePaletteRecord() : base(MetaRecordType.EMR_REALIZEPALETTE) {}

		internal override bool TryRead(int tagID,int len,ref EmfRendererBase t)
		{

			return true;
		}

		internal override 	void Apply(ref EmfRendererBase emf)
		{
		}    

	}
	#endregion
	#region ResizePaletteRecord
	internal class ResizePaletteRecord:MetaRecordHandler
	{
		internal int StartIndex;
		internal int EntryCount;
		internal ResizePaletteRecord() : base(MetaRecordType.EMR_RESIZEPALETTE) {}

		internal override bool TryRead(int tagID,int len,ref EmfRendererBase t)
		{
			EmfReader emf=t.Reader;
			bool ret=false;
			try
			{
				// Two unsigned values are read in stream order into StartIndex and then
				// EntryCount.
				StartIndex=emf.ReadUIntAsInt();
				EntryCount=emf.ReadUIntAsInt();
				ret=true;
			}
			catch
			{
				ret=false;
			}
			return ret;
		}

		internal override void Apply(ref EmfRendererBase emf)
		{
		}
	}
	#endregion
	#region PolyDraw16Record
	internal class PolyDraw16Record : MetaRecordHandler
	{
		internal Rectangle Bounds;
		internal Point[] Points;
		internal byte[] PointTypes;
		internal PolyDraw16Record() : base(MetaRecordType.EMR_POLYDRAW16) {}

		internal override bool TryRead(int tagID,int len,ref EmfRendererBase t)
		{
			EmfReader emf=t.Reader;
			bool ret=false;
			try
			{
				Bounds=emf.ReadRectangle();
				int cnt=emf.ReadUIntAsInt();
				// The count is checked against the record length before any array is built, so a
				// corrupt count such as 1,000,000 with a len of 200 returns false instead of
				// allocating. Points are read first, followed by one type byte per point.
				if(cnt<0 || cnt>len)
					return false;
				// ReadPointSArray is used here where PolyDrawRecord uses ReadPointArray; the two
				// records otherwise share the same layout and checks.
				Points=emf.ReadPointSArray(cnt);
				PointTypes=emf.ReadBytes(cnt);
				ret=true;
			}
			catch
			{
				ret=false;
			}
			return ret;
		}

		internal override void Apply(ref EmfRendererBase emf)
		{
		}    
	}
	#endregion
    #region PolyDrawRecord
    internal class PolyDrawRecord : MetaRecordHandler
    {
        internal Rectangle Bounds;
        internal Point[] Points;
        internal byte[] PointTypes;

        internal PolyDrawRecord()
            : base(MetaRecordType.EMR_POLYDRAW)
        {
        }

        internal override bool TryRead(int tagID, int len, ref EmfRendererBase t)
        {
            EmfReader emf = t.Reader;
            bool ret = false;
            try
            {
                Bounds = emf.ReadRectangle();
                int cnt = emf.ReadUIntAsInt();
                // Same length bound as PolyDraw16Record, applied before the point and type arrays
                // are read.
                if (cnt < 0 || cnt > len)
                    return false;
                Points = emf.ReadPointArray(cnt);
                PointTypes = emf.ReadBytes(cnt);
                ret = true;
            }
            catch
            {
                ret = false;
            }
            return ret;
        }

        internal override void Apply(ref EmfRendererBase emf)
        {
        }
    }

    #endregion
    #region OffsetClipRgnRecord
    internal class OffsetClipRgnRecord : MetaRecordHandler
    {
        internal Point Offset;
        internal OffsetClipRgnRecord()
            : base(MetaRecordType.EMR_OFFSETCLIPRGN)
        {
        }

        internal override bool TryRead(int tagID, int len, ref EmfRendererBase t)
        {
            EmfReader ein = t.Reader;
            bool ret = false;
            try
            {
                // The payload is a single point, read into Offset.
                Offset = ein.ReadPoint();
                ret = true;
            }
            catch
            {
                ret = false;
            }
            return ret;
        }

        internal override void Apply(ref EmfRendererBase emf)
        {
        }
    }

    #endregion
    #region SaveDcRecord3
    internal class SaveDcRecord3 : MetaRecordHandler
    {
        internal Rectangle Bounds;
        internal SaveDcRecord3()
            : base(MetaRecordType.META_SAVEDC)
        {
        }

        internal override bool TryRead(int tagID, int len, ref EmfRendererBase t)
        {
            EmfReader emf = t.Reader;
            bool ret = false;
            try
            {
                // Reads one rectangle as the whole payload.
                Bounds = emf.ReadRectangle();
                ret = true;
            }
            catch
            {
                ret = false;
            }
            return ret;
        }

        internal override void Apply(ref EmfRendererBase emf)
        {
        }
    }

    #endregion
    #region FlattenPathRecord
    internal class FlattenPathRecord : MetaRecordHandler
    {
        internal FlattenPathRecord()
            : base(MetaRecordType.EMR_FLATTENPATH)
        {
        }

        internal override bool TryRead(int tagID, int len, ref EmfRendererBase t)
        {
            return true;
        }

        internal override void Apply(ref EmfRendererBase emf)
        {
        }
    }

    #endregion
    #region ExtSelectClipRgnRecord
    /// <summary>
    /// This is not currently supported in the PDF Rendering
    /// </summary>
    internal class ExtSelectClipRgnRecord : MetaRecordHandler
    {
        internal int Mode;
        internal ClipRegion Region;
        internal ExtSelectClipRgnRecord()
            : base(MetaRecordType.EMR_EXTSELECTCLIPRGN)
        {
        }

        internal override bool TryRead(int tagID, int len, ref EmfRendererBase t)
        {
            EmfReader emf = t.Reader;
            bool ret = false;
            try
            {
                // The first value is the region data byte count and decides whether a region
                // follows: 8 or less leaves Region null. Only larger sizes hand the reader to
                // ClipRegion, which consumes the region header and rectangles.
                int cbRgnData = emf.ReadUIntAsInt();
                Mode = emf.ReadUIntAsInt();
                Region = (cbRgnData > 8 ?
                        new ClipRegion(emf) : null);
                ret = true;
            }
            catch
            {
                ret = false;
            }
            return ret;
        }

        internal override void Apply(ref EmfRendererBase emf)
        {
        }
    }

    #endregion
    #region MetaSetPixelRecord
    internal class MetaSetPixelRecord :
        MetaRecordHandler
    {
        internal Point Position;
        internal Color PixelColor;
        internal int ColorIndex;

        internal MetaSetPixelRecord()
            : base(MetaRecordType.META_REALIZEPALETTE)
        {
        }

        internal override bool TryRead(int tagID, int len, ref EmfRendererBase t)
        {
            EmfReader emf = t.Reader;
            bool ret = false;
            try
            {
                // Reads a point, a COLORREF and then one more unsigned value into ColorIndex, in
                // that order.
                Position = emf.ReadPoint();
                PixelColor = emf.ReadColorRef();
                ColorIndex = emf.ReadUIntAsInt();
                ret = true;
            }
            catch
            {
                ret = false;
            }
            return ret;
        }

        internal override void Apply(ref EmfRendererBase emf)
        {
        }
    }

    #endregion
    #region ExcludeClipRectRecord
    internal class ExcludeClipRectRecord : MetaRecordHandler
    {
        internal Rectangle Bounds;
        internal ExcludeClipRectRecord()
            : base(MetaRecordType.EMR_EXCLUDECLIPRECT)
        {
        }

        internal override bool TryRead(int tagID, int len, ref EmfRendererBase t)
        {
            EmfReader emf = t.Reader;
            bool ret = false;
            try
            {
                // The payload is one rectangle, stored in Bounds.
                Bounds = emf.ReadRectangle();
                ret = true;
            }
            catch
            {
                ret = false;
            }
            return ret;
        }

        internal override void Apply(ref EmfRendererBase emf)
        {
        }
    }

    #endregion
    #region EofRecord
    internal class EofRecord : MetaRecordHandler
    {
        internal EofRecord()
            : base(MetaRecordType.EMR_EOF)
        {
        }

        internal override bool TryRead(int tagID, int len, ref EmfRendererBase t)
        {
            EmfReader emf = t.Reader;
            bool ret = false;
            try
            {
                // Reads len bytes and discards the array, so the reader ends past them.
                emf.ReadBytes(len);
                ret = true;
            }
            catch
            {
                ret = false;
            }
            return ret;
        }

        internal override void Apply(ref EmfRendererBase emf)
        {
        }
    }

    #endregion
    #region AngleArcRecord
    internal class AngleArcRecord : MetaRecordHandler
    {
        internal Point Center;
        internal int Radius;
        internal float StartAngle;
        internal float SweepAngle;
        internal AngleArcRecord()
            : base(MetaRecordType.EMR_ANGLEARC)
        {
        }

        internal override bool TryRead(int tagID, int len, ref EmfRendererBase t)
        {
            EmfReader emf = t.Reader;
            bool ret = false;
            try
            {
                // Reads the center point first, then the radius as an unsigned value, then the
                // start and sweep angles as floats.
                Center = emf.ReadPoint();
                Radius = emf.ReadUIntAsInt();
                StartAngle = emf.ReadFloat();
                SweepAngle = emf.ReadFloat();
                ret = true;
            }
            catch
            {
                ret = false;
            }
            return ret;
        }

        internal override void Apply(ref EmfRendererBase emf)
        {
        }
    }

    #endregion
    #region ArcRecord2
    internal class ArcRecord2 : MetaRecordHandler
    {
        internal Rectangle Bounds;
        internal Point Start;
        internal Point End;

        internal ArcRecord2() : base(MetaRecordType.EMR_ARC)
		{
		}

        /// <summary>
        /// Lets other record types that share the bounds/start/end layout reuse this parser and
        /// renderer under their own type.
        /// </summary>
        internal ArcRecord2(MetaRecordType emrType) : base(emrType)
        {
        }

		internal override bool TryRead(int tagID, int len, ref EmfRendererBase t)
		{
            EmfReader emf = t.Reader;
			bool ret = false;
			try
			{
                Bounds = emf.ReadRectangle();
                Start = emf.ReadPoint();
                End = emf.ReadPoint();
                ret = true;
            }
			catch
			{
                ret = false;
			}
            return ret;
        }

		internal override void Apply(ref EmfRendererBase emf)
		{
            // Point.IsEmpty is true only at (0,0), so an arc whose start and end are both the
            // origin is skipped.
            if (Start.IsEmpty && End.IsEmpty)
                return; // nothing to render
            // While a brush is active, the arc is handed to that brush and this method returns
            // without drawing or stroking.
            if (emf.ActiveBrush != null)
            {
                emf.ActiveBrush.Add(this);
                return;
            }
            GraphicsMode og = GraphicsMode.None;

            // A stroke is only attempted outside a path; when TryStrokeWithPen succeeds, the
            // stroke flag is added to og so that the closing SetGraphicsMode call paints the arc.
            if (!emf.IsPathActive && EmfRendererBase.TryStrokeWithPen(ref emf))
            {
                og |= GraphicsMode.stroke;
            }
            GraphicsHelper.DrawArcByPoints(ref emf.Target,
                Bounds,
                Start, End, AnchorPosition.Arc);
            // Inside an active path SetGraphicsMode is skipped; outside one it runs even when og
            // is still None because no pen stroke was set up.
            if (!emf.IsPathActive)
            {
                EmfRendererBase.SetGraphicsMode(ref emf, og, false);
            }
		}
	}
	#endregion
}
