using System;
using System.ComponentModel;

namespace solroRio.DataReports
{
    /// <summary>Property-grid name of a barcode property, localized by key.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class BarcodeDisplayNameAttribute : DisplayNameAttribute
    {
        public BarcodeDisplayNameAttribute(string key)
            : base(LocalizedDescriptionAttribute.Localize(key, key))
        {
        }
    }
}

namespace solroRio.DataReports.Barcodes
{
    /// <summary>Name a barcode property is stored under.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class XmlNameAttribute : Attribute
    {
        public XmlNameAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    /// <summary>Name of the control property a barcode property follows.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class PropertyKeyAttribute : Attribute
    {
        public PropertyKeyAttribute(string key)
        {
            Key = key;
        }

        public string Key { get; private set; }
    }
}
