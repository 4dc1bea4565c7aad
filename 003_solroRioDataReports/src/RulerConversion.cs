/*
 * Adapts lengths for property editing through TypeConverter. Both converters pass all work to
 * ScaledValueConverter.ParseLength and FormatLength and differ only in the scale factor they hand
 * over: 1 for UnitConverter and 100 for PercentageConverter. Each converter reports that it can
 * convert from and to every type, so whether a given conversion succeeds rests entirely on those
 * two helpers.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Globalization;

namespace solroRio.DataReports
{
	/// <summary>
	/// Converts values with a scale factor of 1.
	/// </summary>
	public class UnitConverter: TypeConverter {
		
		/// <summary>
		/// Accepts every source type. Values the helper cannot parse surface from ConvertFrom, not
		/// here.
		/// </summary>
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) {
			return true;
		}

		/// <summary>
		/// The culture argument is not forwarded, so only the context, the value and the scale
		/// reach the parser.
		/// </summary>
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value) {
			return ScaledValueConverter.ParseLength(context, value, 1f);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType) {
			return ScaledValueConverter.FormatLength(context, value, destinationType, 1f);
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType) { 
			return true;
		}
	} // UnitConverter

    /// <summary>
    /// Converts values with a scale factor of 100.
    /// </summary>
    public class PercentageConverter: TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return true;
        }
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // Same path as UnitConverter with a factor of 100 instead of 1.
            return ScaledValueConverter.ParseLength(context, value, 100f);
        }
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            return ScaledValueConverter.FormatLength(context, value, destinationType, 100f);
        }
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return true;
        }
    }
}
