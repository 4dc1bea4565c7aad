using System.Drawing;
using System.Drawing.Printing;

namespace solroRio.DataReports
{
	/// <summary>
	/// Class that contains predefined paper information.
	/// </summary>
	public class PaperInfo
	{
		private string _paperName;
		private System.Drawing.Printing.PaperKind m_PaperKind;
		//size in millimeters when metric, otherwise in thousandths of an inch
		private System.Drawing.Size m_SizeMm;
		private bool	m_Metric = false;

		/// <summary>
		/// Custom constructor.
		/// </summary>
		public PaperInfo(System.Drawing.Printing.PaperKind paperkind, System.Drawing.Size size, bool metric)
		{
            // Name starts as null and changes only through the property.
            _paperName = null;
			m_PaperKind = paperkind;
			m_SizeMm = size;
			this.m_Metric = metric;
		}

		/// <summary>
		/// Gets or sets the paper name.
		/// </summary>
		public string Name
		{
			get{return _paperName;}
			set{_paperName = value;}
		}

		/// <summary>
		/// Gets the paper kind.
		/// </summary>
		public PaperKind Kind
		{
			get{return m_PaperKind;}
		}

		/// <summary>
		/// Gets the size in inches.
		/// </summary>
		public System.Drawing.SizeF SizeInInch
		{
			get
			{
				return GetSizeInInch(m_SizeMm, m_Metric);
			}
		}

		/// <summary>
		/// Gets the <see cref="PaperInfo"/> metric mode.
		/// </summary>
		public bool Metric
		{
			get{return m_Metric;}
		}

		/// <summary>
		/// Metric sizes are millimetres divided by 25.4, so 210 x 297 gives about 8.27 x 11.69 in.
		/// Other sizes are thousandths of an inch divided by 1000, so 8500 x 11000 gives 8.5 x 11.
		/// </summary>
		static System.Drawing.SizeF GetSizeInInch(Size sizeMm, bool metric)
		{
			if(metric)
			{
				return new SizeF(sizeMm.Width / 25.4f, sizeMm.Height / 25.4f);
			}
			else
			{
				return new SizeF(sizeMm.Width / 1000f, sizeMm.Height / 1000f);
			}
		}
	}
}
