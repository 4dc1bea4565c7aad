/*
 * Holds a line control and the LineSection item that goes with it.
 */
namespace solroRio.DataReports
{
    internal class LineBinding
    {
        internal obtaDexLine Line;
        internal LineSection Item;

        internal LineBinding(ref obtaDexLine line)
        {
            this.Line = line;
        }
    }
}
