using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

// Stand-in: GlyphDataLoader called the native pdftoolkit32/64.dll, which is not shipped; its
// GetGlyphData now maps characters to glyph ids through the font's cmap (FontHandleTable, Font2), without shaping.
namespace solroRio.PDFWriter
{
	/**
	 * Stores information about a single glyph coming from a text run.
	 */
	internal class GlyphEntry
	{
		internal string GlyphName;
		internal ushort[] GlyphCodes;	// CID
		internal float Width;
		internal GlyphEntry(string _characterIDs,ushort[] _glyphArray)
		{
			GlyphName = _characterIDs;
			GlyphCodes = _glyphArray;
			// Width is -1 until a caller assigns one.
			Width=-1f;
		}
	}

	/**
	 * A simple Cache for storing CID mappings.
	 */
	internal class GlyphCache
	{
		private GlyphEntry[] entries;
		private int count;

		internal GlyphCache()
		{
			// Fixed at 15 slots; the array never grows.
			entries=new GlyphEntry[15];
		}

		internal GlyphEntry this[int _index]
		{
			get
			{
				// Indexes the array, not the live count. Slots past Count may still hold older
				// entries, and indexes above 14 throw.
				return entries[_index];
			}
		}

		internal int Count
		{
			get
			{
				return count;
			}
		}

		internal void Add(GlyphEntry _g)
		{
			// When all 15 slots are used, count returns to 0 and this entry overwrites slot 0, the
			// oldest. After the 16th Add, Count is 1.
			WrapIfFull();
			entries[count] = _g;
			count ++;
		}
		/**
		 * Implementing a Queue(First In First Out) Circular.
		 */
		private void WrapIfFull()
		{
			if (count < entries.Length)
			{
				return ;
			}
			// In case we exceed cache entry size start at position 0 (FIFO)
			count = 0;
		}

		internal void Clear()
		{
			for (int _i =0; _i < count; _i++)
			{
				entries[_i] = null;
			}
			count=0;
		}
	}

	/**
	 * Provides a mechanism for mapping character codes to CIDs.
	 */
	internal class GlyphDataLoader
	{
		/**
		 * Maintains a Cache of font handles.
		 */
		private FontHandleTable fontHandles;
		// pdftoolkit32.dll / pdftoolkit64.dll (GetGlyphData) are not shipped: FontHandleTable stands in for both.
		public static int GetGlyphData32(IntPtr font,string S,int len,ushort[] cid,int gb) { return FontHandleTable.GetGlyphData(font, S, len, cid, gb); }

		public static int GetGlyphData64(IntPtr font,string S,int len,ushort[] cid,int gb) { return FontHandleTable.GetGlyphData(font, S, len, cid, gb); }

		/**
		 * Constructor.
		 */
		internal GlyphDataLoader()
		{
			fontHandles = new FontHandleTable();
		}

		/**
		 * Converts characters to an array of CIDs.
		 * @return Converted CID.
		 */
		internal ushort[] GetGlyphCodes(string _fontFamily,string _characters)
		{
			if (Utilities.IsNullOrEmptyString(_characters)|| Utilities.IsNullOrEmptyString(_fontFamily))
			{
				return null;
			}
			/* A single Character can consist of multiple glyphs.
			 * Hence as a precaution we assume 2 glyphs per character and resize the
			 * array if we have used less.
			 */
			int _gb = _characters.Length * 2;
			ushort[] rt = new ushort[_gb];
			IntPtr _p = fontHandles.GetFontHandle(_fontFamily);
			int _i=0;
			// Both imports bind the same native entry point, and IntPtr.Size picks the build for
			// the process. Any other size leaves _i at 0, so null is returned.
			if(IntPtr.Size==4)
			{
				// CharSet.Unicode marshals the string as UTF-16, and Length counts UTF-16 code
				// units, so a surrogate pair counts as two.
				_i = GetGlyphData32(_p, _characters, _characters.Length,rt, _gb);
			}
			else if(IntPtr.Size==8)
			{
				_i = GetGlyphData64(_p, _characters, _characters.Length,rt, _gb);
			}
			// A count of 0 or less, or one reaching the buffer size, yields null. Otherwise the
			// array is trimmed to the count; "ab" gives a 4-slot buffer.
			if (_i > 0 && _i < _gb)
			{
				ushort[] rt2 = new ushort[_i];
				Array.Copy(rt,rt2,_i);
				return rt2;
			}
			return null;
		}

		/**
		 * Releases the font handles held in the cache.
		 */
		internal void Dispose()
		{
			fontHandles.ReleaseAll();
		}
	}
}
