/*
 * Converts between float lengths held in units of one inch divided by `resolution`, where
 * `ConvertFrom` and `ConvertTo` pass 96, and text such as "1.5 in" or "3.81 cm". If the designer's
 * root component is a `jaldeRel`, its `ReportUnits` pick the unit. Otherwise parsing looks for a
 * suffix in the text, and formatting falls back to inches.
 */
using System;
using System.Globalization;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms.Design;

namespace solroRio.DataReports
{
    /// <summary>
    /// Converts the string value to one-unit system.
    /// </summary>
    public class ScaledValueConverter : TypeConverter
    {
        // Methods
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return true;
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // `ParseLength` returns any value that is not a string unchanged.
            return ParseLength(context, value, 96);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return true;
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // The destination type is not used, so the result is always a string. The value is
            // cast to float, so a value of any other type fails and is reported as a format error.
            return FormatLength(context, value, destinationType, 96);
        }

		#region ParseLength
		//Converts from the string value
		internal static object ParseLength(ITypeDescriptorContext context, object value, float resolution)
		{
			try
			{
				string strValue = value as string;
				if (strValue == null)
					return value;
				// If this is still false at the parse step, the text is read as a plain number
				// with no scaling.
				bool unit_defined = false;
				//use report units
				ReportUnits reportUnits = ReportUnits.Inch;

				if (context != null)
				{
					IDesignerHost host = context.GetService(typeof(IDesignerHost)) as IDesignerHost;
					if (host != null)
					{
						jaldeRel report = host.RootComponent as jaldeRel;
						if (report != null)
						{
							reportUnits = report.ReportUnits;
							// With report units known, the suffix check is skipped, so "2" under
							// inch units gives 2 * 96 = 192.
							unit_defined = true;
						}
					}
				}
				if (!unit_defined)
				{
					// `IndexOf > 0` requires at least one character before the suffix. "in" is
					// tested first, so text holding both suffixes goes to inches.
					if (strValue.IndexOf("in") > 0)
					{
						reportUnits = ReportUnits.Inch;
						unit_defined = true;
					}
					else if (strValue.IndexOf("cm") > 0)
					{
						reportUnits = ReportUnits.Centimeter;
						unit_defined = true;
					}
				}
				float result;
				if (!unit_defined)
				{
					// "120" gives 120 unchanged.
					result = float.Parse(strValue, NumberFormatInfo.InvariantInfo);
				}
				else
				{
					switch (reportUnits)
					{
						case ReportUnits.Inch:
							// Example: "1.5 in" loses "in" in any case, leaving "1.5 ", which
							// parses to 1.5, and 1.5 * 96 = 144.
							result = float.Parse(System.Text.RegularExpressions.Regex.Replace(strValue, "in", "", System.Text.RegularExpressions.RegexOptions.IgnoreCase), NumberFormatInfo.InvariantInfo);
							result *= resolution;
							break;
						default:
							result = float.Parse(System.Text.RegularExpressions.Regex.Replace(strValue, "cm", "", System.Text.RegularExpressions.RegexOptions.IgnoreCase), NumberFormatInfo.InvariantInfo);
							// Centimeters go through inches: "2.54 cm" gives 2.54 / 2.54 * 96 =
							// 96.
							result = result / 2.54f * resolution;
							break;
					}
					return result;
				}
				return result;
			}
			catch
			{
				// Any failure becomes a plain `Exception` holding the value's text, without the
				// inner exception.
				throw new Exception("Value " + (value == null ? null : value.ToString()) + " Not in correct format");
			}
		}
		#endregion

		#region FormatLength
		//Converts to the string value
		internal static object FormatLength(ITypeDescriptorContext context, object value, Type destinationType, float resolution)
		{
			try
			{
				//use report units
				ReportUnits reportUnits = ReportUnits.Inch;

				if (context != null)
				{
					IDesignerHost host = context.GetService(typeof(IDesignerHost)) as IDesignerHost;
					if (host != null)
					{
						jaldeRel report = host.RootComponent as jaldeRel;
						if (report != null)
						{
							reportUnits = report.ReportUnits;
						}
					}
				}
				// Without a `jaldeRel` root, the output is in inches.
				switch (reportUnits)
				{
					case ReportUnits.Inch:
						// Example: 144 / 96 = 1.5, rounded to three decimals, gives "1.5 in". In
						// centimeters, 96 gives "2.54 cm".
						decimal ddd = decimal.Round((decimal)((float)value / resolution), 3);
						return String.Format(NumberFormatInfo.InvariantInfo, "{0} in", ddd);
					default:
						decimal num = decimal.Round((decimal)((float)value / resolution * 2.54f), 3);
						return String.Format(NumberFormatInfo.InvariantInfo, "{0} cm", num);
				}
			}
			catch
			{
				throw new Exception("Value " + (value == null ? null : value.ToString()) + " Not in correct format");
			}
		}
		#endregion
	}
}
