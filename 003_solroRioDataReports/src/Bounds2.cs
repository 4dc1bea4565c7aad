/*
 * Holds a rectangle's four edges with copy-on-write edits. An instance whose IsOwned is false may
 * be shared, so SetTop, SetBottom and SetRight leave it untouched and point the caller's reference
 * at a new owned copy that carries the change. An owned instance is edited in place. Setting an
 * edge to its current value changes nothing.
 */
namespace solroRio.DataReports
{
    internal class Bounds2
    {
        internal float Left;
        internal float Top;
        internal float Right;
        internal float Bottom;
        /// <summary>
        /// Every copy made by the setters and by Clone is owned; Shifted takes its ownership from
        /// the caller.
        /// </summary>
        internal bool IsOwned;
        internal Bounds2(float left, float top, float right, float bottom, bool isOwned)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
            IsOwned = isOwned;
        }
        /// <summary>
        /// Because the parameter is by ref, a shared instance is swapped out for the caller only,
        /// and other holders keep the old edges.
        /// </summary>
        internal static void SetTop(ref Bounds2 bounds, float value)
        {
            if (bounds.Top != value)
            {
                if (!bounds.IsOwned)
                {
                    bounds = new Bounds2(bounds.Left, value, bounds.Right, bounds.Bottom, true);
                    return;
                }
                bounds.Top = value;
            }
        }
        internal static void SetBottom(ref Bounds2 bounds, float value)
        {
            if (bounds.Bottom != value)
            {
                if (!bounds.IsOwned)
                {
                    bounds = new Bounds2(bounds.Left, bounds.Top, bounds.Right, value, true);
                    return;
                }
                bounds.Bottom = value;
            }
        }
        internal static void SetRight(ref Bounds2 bounds, float value)
        {
            if (bounds.Right != value)
            {
                if (!bounds.IsOwned)
                {
                    bounds = new Bounds2(bounds.Left, bounds.Top, value, bounds.Bottom, true);
                    return;
                }
                bounds.Right = value;
            }
        }
        /// <summary>
        /// Always returns a new, owned instance, whatever the source's ownership.
        /// </summary>
        internal static Bounds2 Clone(ref Bounds2 bounds)
        {
            return new Bounds2(bounds.Left, bounds.Top, bounds.Right, bounds.Bottom, true);
        }
        /// <summary>
        /// Builds a new instance even when the source is owned, with IsOwned set by the caller.
        /// </summary>
        internal static Bounds2 Shifted(ref Bounds2 bounds, float offset, bool isOwned)
        {
            return new Bounds2(bounds.Left + offset, bounds.Top, bounds.Right, bounds.Bottom, isOwned);
        }
    }
}
