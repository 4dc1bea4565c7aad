/*
 * Gives a description attribute whose text comes from the static Localization object, looked up by
 * resKey with the default text as fallback. With Localization null the default is used. The lookup
 * runs only in the constructor, so Localization must be set before the attribute is read.
 */
using System;
using System.ComponentModel;
using solroRio.DataReports;

namespace solroRio.DataReports
{
      [AttributeUsage(AttributeTargets.All)]
      public class LocalizedDescriptionAttribute : DescriptionAttribute
      {
            public static Languages Localization = null;
            internal static String Localize(string resKey, string defResstring)
            {
                  if (Localization == null)
                  {
                        return defResstring;
                  }
                  return Localization.GetResText(resKey, defResstring);
            }

            internal LocalizedDescriptionAttribute(string resKey, string defResstring)
                  : base(defResstring)
            {
                  base.DescriptionValue = Localize(resKey, defResstring);
            }
      }
}
