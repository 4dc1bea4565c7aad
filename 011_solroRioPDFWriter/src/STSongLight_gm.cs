/*
 * Describes the STSong-Light CJK font with fixed metrics and a rule-based glyph width for text
 * measurement. Register_gm reserves three PDF object numbers once, and Write_gm must follow it,
 * emitting a Type0 font, its CIDFontType2 descendant and a font descriptor at objIndex_gm, +1 and
 * +2.
 */
using System;
using System.Text;
using System.Drawing;

namespace solroRio.PDFWriter
{
	internal class STSongLight_gm : FontBase_gm
	{
		#region -- constructor --
		internal STSongLight_gm()
			: base(FontType_gm.CJK_gm)
		{
			_fontname_gm = "STSong-Light";
			_ascent_gm = 880;
			_descent_gm = 120;
			_linegap_gm = 3;

			_style_gm = FontStyle.Regular;
		}
		#endregion

		internal override float GlyphWidth_gm(char ch_pm)
		{
			// Widths are in thousandths of the font size; for example 'A' (0x41) fails both tests
			// and gets 500, so at size 12 GetCharWidth_gm gives 500 / 1000 * 12 = 6.
			if (0x5f < ch_pm && 0x32e > ch_pm)
			{
				return 1000F;
			}

			if (0x3ab < ch_pm && 0x1e20 != ch_pm && 0x1e24 != ch_pm)
			{
				return 1000F;
			}

			return 500F;
		}

		internal override float GetCharWidth_gm(char ch_pm, float fontsize_pm)
		{
			return GlyphWidth_gm(ch_pm) / 1000F * fontsize_pm;
		}

		internal override float GetTextWidth_gm(string text_pm, float fontsize_pm)
		{
			float width = 0F;
			for (int i = 0; i < text_pm.Length; i++)
			{
				width += GetCharWidth_gm(text_pm[i], fontsize_pm);
			}

			return width;
		}

		internal override void Register_gm()
		{
			// A positive objIndex_gm means the objects are already reserved, so registering again
			// does nothing.
			if (objIndex_gm > 0)
			{
				return;
			}

			_objIndex_gm = _doc_gm.RegisterNewObject_gm();
			// These two numbers are addressed by Write_gm as objIndex_gm + 1 and + 2.
			_doc_gm.RegisterNewObjects_gm(2);
		}

		internal override string ConvertToPDFText_gm(string text_pm)
		{
			return Converter_gm.ToUnicode_gm(text_pm);
		}

		internal override void Write_gm(ref BufferStream_gm bs_pm)
		{
			Encryptor_gm encryptor = _doc_gm.Encryptor_gm;
			if (encryptor != null)
			{
				// The key is set for the descendant object, which holds the encrypted Registry and
				// Ordering strings.
				encryptor.GenerateObjKey_gm(objIndex_gm + 1, 0);
			}

			// Each offset is recorded before its object header, so the cross-reference entry
			// points at it.
			_doc_gm.SetXRefByteOffset_gm(objIndex_gm, (int)bs_pm.Size_gm);
			bs_pm.Write13_gm(string.Format("{0} 0 obj", objIndex_gm));

			bs_pm.Write13_gm("<<");
			bs_pm.Write13_gm("/Type/Font ");
			bs_pm.Write13_gm("/Subtype/Type0");

			bs_pm.Write13_gm(string.Format("/Name /{0} ", _pdfname_gm));
			bs_pm.Write13_gm("/BaseFont/STSong-Light");
			bs_pm.Write13_gm("/Encoding/UniGB-UCS2-H");
			bs_pm.Write13_gm(string.Format("/DescendantFonts[{0} 0 R]", objIndex_gm + 1));
			bs_pm.Write13_gm(">>");
			bs_pm.Write13_gm("endobj");

			_doc_gm.SetXRefByteOffset_gm(objIndex_gm + 1, (int)bs_pm.Size_gm);
			bs_pm.Write13_gm(string.Format("{0} 0 obj", objIndex_gm + 1));

			bs_pm.Write13_gm("<<");
			bs_pm.Write13_gm("/Type/Font ");
			bs_pm.Write13_gm("/Subtype/CIDFontType2");
			bs_pm.Write13_gm("/BaseFont/STSong-Light");
			bs_pm.Write_gm("/CIDSystemInfo << /Registry ");
			PdfString.Write_gm(ref bs_pm, "Adobe", encryptor);
			bs_pm.Write_gm("/Ordering ");
			PdfString.Write_gm(ref bs_pm, "GB1", encryptor);
			bs_pm.Write13_gm("/Supplement 2 >>");
			bs_pm.Write13_gm(string.Format("/FontDescriptor {0} 0 R", objIndex_gm + 2));
			bs_pm.Write13_gm("/W[1 95 500 814 939 500 7712 [500] 7716 [500]]");
			// CIDs not listed in /W get width 1000.
			bs_pm.Write13_gm("/DW 1000");
			bs_pm.Write13_gm(">>");
			bs_pm.Write13_gm("endobj");

			_doc_gm.SetXRefByteOffset_gm(objIndex_gm + 2, (int)bs_pm.Size_gm);
			bs_pm.Write13_gm(string.Format("{0} 0 obj", objIndex_gm + 2));

			bs_pm.Write13_gm("<<");
			bs_pm.Write13_gm("/Type/FontDescriptor");
			bs_pm.Write13_gm("/FontBBox[-25 -254 1000 880]");

			bs_pm.Write13_gm(">>");
			bs_pm.Write13_gm("endobj");
		}
	}
}
