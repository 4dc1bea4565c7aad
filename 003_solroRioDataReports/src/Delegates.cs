using System.Drawing;

namespace solroRio.DataReports
{
    /// <summary>Raised by jaldeRel.PageInitialize before a page is laid out.</summary>
    public delegate void PageInitializeHandler(object sender, PageInitializeArgs e);

    /// <summary>Raised by SectionCollection when a section is inserted or removed at index.</summary>
    public delegate void CollectionChange(int index, Section value);

    /// <summary>Turns an image into the string a XAML page refers to it by.</summary>
    public delegate string ImageStringConverter(Image image);

    /// <summary>Raised by a control after RecordChange for each property change.</summary>
    public delegate void PropertyChangedHandler(object sender, PropertyChangeArgs e);
}
