using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using solroRio.PDFWriter;
using Xunit;

public class FontSubsetTests
{
	const string SansPath = "/usr/share/fonts/truetype/liberation/LiberationSans-Regular.ttf";

	internal static Font2 Load(byte[] data, bool subset = false)
	{
		var font = new Font2();
		if (subset)
		{
			// A subset carries the tables a PDF font program needs: no cmap, name, OS/2 or post.
			font.GetCmapTable().d = false;
			font.GetNameTable().d = false;
			font.GetOs2Table().d = false;
			font.GetPostTable().d = false;
		}
		font.ReadFrom(new StreamFontReader(new MemoryStream(data)));
		return font;
	}

	static uint Sum(byte[] data, uint offset, uint length)
	{
		uint sum = 0;
		for (uint i = 0; i < (length + 3) / 4 * 4; i += 4)
		{
			uint word = 0;
			for (uint k = 0; k < 4; k++)
				word = (word << 8) | (offset + i + k < data.Length ? data[offset + i + k] : 0u);
			sum = unchecked(sum + word);
		}
		return sum;
	}

	// The subset of a text holds the glyphs of its characters and the components of its composite glyphs, each
	// with the outline and advance width of the original, under the original glyph ids; the rest are empty, and
	// every table checksum and the head's checkSumAdjustment are right.
	[Fact]
	public void SubsetKeepsUsedGlyphsAndComponents()
	{
		byte[] file = File.ReadAllBytes(SansPath);
		Font2 source = Load(file);
		Glyph[] glyphs = source.GetGlyfTable().a();
		char composite = Enumerable.Range(0xC0, 0x100).Select(c => (char)c)
			.First(c => glyphs[source.MapCharCode(c)] != null && glyphs[source.MapCharCode(c)].f() is CompositeGlyph);
		string text = "Hello, PDF " + composite;

		ushort[] used = source.ComputeSubset(text.Select(c => (ushort)c).ToArray(), null);
		byte[] subsetBytes = source.Subset(used, "AAAAAA+LiberationSans");
		Font2 subset = Load(subsetBytes, true);

		var components = (CompositeGlyph)glyphs[source.MapCharCode(composite)].f();
		Assert.Contains((ushort)0, used);
		for (int i = 0; i < components.a(); i++)
			Assert.Contains(components.a(i), used);
		Glyph[] kept = subset.GetGlyfTable().a();
		Assert.Equal(glyphs.Length, kept.Length);
		Assert.Equal(source.GetMaxpTable().GetNumGlyphs(), subset.GetMaxpTable().GetNumGlyphs());
		for (ushort id = 0; id < glyphs.Length; id++)
		{
			if (used.Contains(id) && glyphs[id] != null)
			{
				Assert.Equal(glyphs[id].GetData(), kept[id].GetData());
				Assert.Equal(source.GetAdvanceWidth(id), subset.GetAdvanceWidth(id));
			}
			else
				Assert.Null(kept[id]);
		}
		foreach (char c in text.Where(c => c != ' '))
			Assert.NotNull(kept[source.MapCharCode(c)]);
		Assert.True(subsetBytes.Length < file.Length / 10);

		var directory = subset.GetDirectory();
		Assert.Equal(new[] { "cvt ", "fpgm", "glyf", "head", "hhea", "hmtx", "loca", "maxp", "prep" },
			new[] { "cvt ", "fpgm", "glyf", "head", "hhea", "hmtx", "loca", "maxp", "prep" }.Where(t => directory.GetEntry(t) != null));
		Assert.Equal(9, directory.Count);
		foreach (string tag in new[] { "cvt ", "fpgm", "glyf", "head", "hhea", "hmtx", "loca", "maxp", "prep" })
		{
			TableDirectoryEntry entry = directory.GetEntry(tag);
			uint sum = Sum(subsetBytes, entry.Offset, entry.Length);
			if (tag == "head")
				sum = unchecked(sum - subset.GetHeadTable().GetCheckSumAdjustment());
			Assert.Equal(entry.CheckSum, sum);
		}
		Assert.Equal(0xB1B0AFBAu, Sum(subsetBytes, 0, (uint)subsetBytes.Length));
	}
}

public class FontFileLocatorTests
{
	// A System.Drawing family and style find the installed file of that face: bold before italic, the plain face
	// of a family (Book, Bold) before its weight and width variants (ExtraLight, Condensed).
	[Theory]
	[InlineData("DejaVu Sans", System.Drawing.FontStyle.Regular, "DejaVuSans.ttf")]
	[InlineData("DejaVu Sans", System.Drawing.FontStyle.Bold, "DejaVuSans-Bold.ttf")]
	[InlineData("Liberation Serif", System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic, "LiberationSerif-BoldItalic.ttf")]
	[InlineData("liberation mono", System.Drawing.FontStyle.Italic | System.Drawing.FontStyle.Underline, "LiberationMono-Italic.ttf")]
	public void FindsTheFileOfAFace(string family, System.Drawing.FontStyle style, string file)
	{
		Assert.Equal(file, Path.GetFileName(FontFileLocator.Find(family, style).Path));
	}
}

public class StandardFontTests
{
	// Base fonts measure text by their AFM widths through WinAnsiEncoding (the euro sign is code 128), Courier is
	// fixed pitch, Symbol takes its own codes (also from the private-use range), a face keeps its bold/italic and
	// of the style asked for only underline, and CJK fonts count ASCII half width.
	[Fact]
	public void WidthsAndStyles()
	{
		var helvetica = new HelveticaBold(System.Drawing.FontStyle.Italic | System.Drawing.FontStyle.Underline);
		Assert.Equal((722 + 556 + 278 + 278 + 611 + 556) * 12 / 1000f, helvetica.GetTextWidth("Hello\u20AC", 12f), 3);
		Assert.Equal(System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline, helvetica.Style);
		Assert.Equal(0f, new TimesRoman(System.Drawing.FontStyle.Regular).GetCharWidth('\u0100'));
		Assert.Equal(600f * 3, new CourierOblique(System.Drawing.FontStyle.Bold).GetTextWidth("i\u4E2DW", 1000f));
		var symbol = new SymbolFont(System.Drawing.FontStyle.Regular);
		Assert.Equal(symbol.GetCharWidth('a'), symbol.GetCharWidth('\uF061'));
		Assert.Equal(1500f, new HeiseiMinW3().GetTextWidth("a\u65E5", 1000f));
	}
}
