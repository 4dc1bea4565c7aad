/*
 * Builds the dropdown of data sources that a designer offers for a property. The base converter
 * collects `IListSource` components and a second converter collects `IList` components. Both lists
 * are filtered down to `DataSet` and `DataTable` items and joined, and a null entry is added at
 * the end.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;

namespace solroRio.DataReports
{
    public class DataSourceReferenceConverter : ReferenceConverter
    {
        // Fields
        private ReferenceConverter _listConverter;

        // Methods
        public DataSourceReferenceConverter()
            : base(typeof(IListSource))
        {
            _listConverter = new ReferenceConverter(typeof(System.Collections.IList));
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            // Returning true limits the property to the listed values, so free text cannot be
            // entered.
            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            StandardValuesCollection values = base.GetStandardValues(context);
            StandardValuesCollection values2 = _listConverter.GetStandardValues(context);
            // The order is `IListSource` matches first, then `IList` matches, then null last,
            // which gives the user an entry for clearing the reference.
            ArrayList list = this.FilterDataSources(values);
            list.AddRange(this.FilterDataSources(values2));
            list.Add(null);
            return new StandardValuesCollection(list);
        }

        private ArrayList FilterDataSources(ICollection items)
        {
            ArrayList list = new ArrayList();
            foreach (object item in items)
            {
                // Only `DataSet` and `DataTable` pass, so any other component found by either
                // converter is dropped.
                if ((item != null) && ((item is DataSet) || (item is DataTable)))
                {
                    list.Add(item);
                }
            }
            return list;
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }
    }
}
