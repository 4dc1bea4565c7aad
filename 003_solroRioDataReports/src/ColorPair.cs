/*
 * Pairs a foreground and a background color and compares two pairs by value.
 */
using System.Drawing;
namespace solroRio.DataReports
{
    internal class ColorPair
    {
        internal Color Foreground;
        internal Color Background;
        /// <summary>
        /// The constructor takes the background first, then the foreground.
        /// </summary>
        internal ColorPair(Color background, Color foreground)
        {
            Foreground = foreground;
            Background = background;
        }
        /// <summary>
        /// Two pairs are equal if they are the same reference or if both colors match.
        /// </summary>
        internal static bool AreEqual(ColorPair first, ColorPair second)
        {
            return first == second || (first.Foreground == second.Foreground && first.Background == second.Background);
        }
    }
}
