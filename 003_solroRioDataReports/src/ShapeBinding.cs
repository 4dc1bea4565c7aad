/*
 * Holds a shape control with the ShapeSection item built for it; the constructor sets only the
 * shape.
 */
#region Imports

using System.Drawing.Printing;
using System.Windows.Forms;

#endregion
#region << USINGS >>

using solroRio.DataReports;

#endregion
namespace solroRio.DataReports
{
    internal class ShapeBinding
    {
        internal obtaDexShape Shape;
        internal ShapeSection Item;


        internal ShapeBinding(ref obtaDexShape shape)
        {
            this.Shape = shape;
        }
    }
}
