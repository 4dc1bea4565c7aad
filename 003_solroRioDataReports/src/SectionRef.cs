/*
 * Holds a SectionLayout and a float Top; Load stores the section and copies its Height into Top.
 */
namespace solroRio.DataReports
{
    internal class SectionRef
    {
        internal float Top;
        internal SectionLayout Section;

        internal SectionRef()
        {
        }

        internal void Load(ref SectionLayout section)
        {
            this.Section = section;
            Top = section.Height;
        }
    }
}
