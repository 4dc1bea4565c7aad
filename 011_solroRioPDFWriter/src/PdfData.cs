using System;

namespace solroRio.PDFWriter
{
	/// <summary>
	/// Base class for all the types of values that can be used in pdf dictionaries and arrays. The <see cref="PdfData.DataType">DataType</see> property can be
	/// checked to know what derived type it really is.
	/// </summary>
	public class PdfData
	{
		internal PdfData(PdfDataType dataType)
		{
			this.dataType = dataType;
		}

		internal PdfData(PdfDataType dataType, string rawData)
		{
			this.dataType = dataType;
			this.rawData = rawData;
		}

		/// <summary>
		/// Gets the type of data
		/// </summary>
		public PdfDataType DataType
		{
			get
			{
				return this.dataType;
			}
		}

		/// <summary>
		/// Gets or sets a string that holds the content of the object. This is used in a base class but it doesn't apply. For instance, a <see cref="PdfImage"/>
		/// doesn't have a string that represents raw data.
		/// </summary>
		public string RawData
		{
			get
			{
				return this.rawData;
			}
			set
			{
				this.rawData = value;
			}
		}

		/// <summary>
		/// This property applies only to <see cref="PdfString"/> objects. It determines if they are written in normal string form or in hexadecimal form.
		/// </summary>
		public virtual bool IsHex
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Only untyped data (DataType None) with non-empty raw text is written; derived types
		/// override this to write their own form.
		/// </summary>
		internal virtual void Write(ref PdfStreamWriter writer, ref PdfEncryption encryption)
		{
			if (DataType == PdfDataType.None && !Helper.IsNullOrEmpty(RawData))
			{
				writer.Write(RawData);
			}
		}

		/// <summary>
		/// The copy shares the same raw string and data type; nothing else is held in the base
		/// class.
		/// </summary>
		internal virtual PdfData Clone()
		{
			return new PdfData(this.dataType, this.rawData);
		}

		/// <summary>
		/// Returns false with value 0 when data is null, is not a Number, has empty raw text, or
		/// fails to parse.
		/// </summary>
		internal static bool TryGetInt(PdfData data, out int value)
		{
			value = 0;
			bool flag = false;
			if (data != null && data.DataType == PdfDataType.Number && !Helper.IsNullOrEmpty(data.RawData))
			{
				flag = Helper.TryParseInt(data.RawData, out value);
			}
			return flag;
		}

		/// <summary>
		/// Same rules as TryGetInt: null, non-Number, empty or unparsable data gives false and 0.
		/// </summary>
		internal static bool TryGetFloat(PdfData data, out float value)
		{
			value = 0f;
			bool flag = false;
			if (data != null && data.DataType == PdfDataType.Number && !Helper.IsNullOrEmpty(data.RawData))
			{
				flag = Helper.TryParseFloat(data.RawData, out value);
			}
			return flag;
		}

		/// <summary>
		/// Null or None data yields an empty string, never null from this branch; only String data
		/// is run through Unicode decoding, and only when asked.
		/// </summary>
		internal static string GetString(PdfData data, bool decodeUnicode)
		{
			if (data != null && data.DataType != PdfDataType.None)
			{
				if (decodeUnicode && data.DataType == PdfDataType.String)
				{
					PdfString pdfString = (PdfString)data;
					return PdfString.ProcessUnicode(pdfString.RawData, pdfString.IsHex);
				}
				return data.RawData;
			}
			return string.Empty;
		}

		/// <summary>
		/// Reads the last six entries of the list as a b c d e f, so extra leading operands are
		/// ignored; for a list of 8 items, indices 2 to 7 are used.
		/// </summary>
		internal static bool TryGetMatrix(PdfDataList list, out Matrix2D matrix)
		{
			matrix = null;
			// Fewer than six entries cannot form a matrix; matrix stays null.
			if (list.Count < 6)
			{
				return false;
			}
			float m11 = 0f;
			if (!Helper.TryGetFloat(list[list.Count - 6], out m11))
			{
				return false;
			}
			float m12 = 0f;
			if (!Helper.TryGetFloat(list[list.Count - 5], out m12))
			{
				return false;
			}
			float m21 = 0f;
			if (!Helper.TryGetFloat(list[list.Count - 4], out m21))
			{
				return false;
			}
			float m22 = 0f;
			if (!Helper.TryGetFloat(list[list.Count - 3], out m22))
			{
				return false;
			}
			float offsetX = 0f;
			if (!Helper.TryGetFloat(list[list.Count - 2], out offsetX))
			{
				return false;
			}
			float offsetY = 0f;
			if (!Helper.TryGetFloat(list[list.Count - 1], out offsetY))
			{
				return false;
			}
			// Reached only when all six entries parsed as floats; any failure returns false with
			// matrix still null.
			matrix = new Matrix2D(m11, m12, m21, m22, offsetX, offsetY);
			return true;
		}

		private string rawData;

		private PdfDataType dataType;
	}
}
