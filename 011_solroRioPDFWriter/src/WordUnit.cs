/*
 * Base class for word-layout units, whose properties default to index -1, zero count and zero
 * width, with setters that do nothing. Space_gm is the one unit here that stores its own width.
 */
namespace solroRio.PDFWriter
{
    internal abstract class WordUnit_gm
    {
        private InputInfo_gm _input_pm;

        internal WordUnit_gm(InputInfo_gm input_pm)
        {
            _input_pm = input_pm;
        }

        internal InputInfo_gm Input_gm
        {
            get { return _input_pm; }
        }

        internal virtual int Index_gm
        {
            get { return -1; }
        }

        internal virtual int Count_gm
        {
            get { return 0; }
            set { }
        }

        internal virtual float Width_gm
        {
            get { return 0; }
            set { }
        }

        internal virtual float ExtraWidth_gm
        {
            set { }
        }

        internal virtual bool IsSpace_gm
        {
            get { return false; }
        }
    }

    internal class Space_gm : WordUnit_gm
    {
        private float _width_pm;

        internal Space_gm(InputInfo_gm input_pm, float width_pm)
            : base(input_pm)
        {
            _width_pm = width_pm;
        }

        internal override float Width_gm
        {
            get { return _width_pm; }
        }

        /// <summary>
        /// Extra width adds to the stored width instead of replacing it; for example, a width of 3
        /// plus an extra 1.5 gives 4.5. Setting Width_gm on a space still reaches the base setter,
        /// which does nothing.
        /// </summary>
        internal override float ExtraWidth_gm
        {
            set { _width_pm += value; }
        }

        internal override bool IsSpace_gm
        {
            get { return true; }
        }
    }
}
