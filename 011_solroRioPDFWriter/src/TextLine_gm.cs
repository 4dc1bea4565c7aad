/*
 * Layout results for text. CharInfo_gm records a character with its index and width. TextLine_gm
 * copies one line's baseline, line space, height, width, indent, decoration flag and words from a
 * LineInfo_gm. TextFirstLine_gm also keeps the top space, while a plain TextLine_gm reports zero.
 */
namespace solroRio.PDFWriter
{
    class CharInfo_gm
    {
        int _index_pm;

        char _chr_pm;

        float _width_pm;

        /// <summary>
        /// The width is stored as passed, and this class does no measuring of its own.
        /// </summary>
        internal CharInfo_gm(int index_pm, char chr_pm, float width_pm)
        {
            _index_pm = index_pm;
            _chr_pm = chr_pm;
            _width_pm = width_pm;
        }

        internal int Index_gm
        {
            get
            {
                return _index_pm;
            }
        }

        internal char Chr_gm
        {
            get
            {
                return _chr_pm;
            }
        }

        internal float Width_gm
        {
            get
            {
                return _width_pm;
            }
        }
    }

    class TextLine_gm
    {
        float _indent_pm;

        float _linespace_pm;

        float _baseline_pm;

        float _height_pm;

        bool _decorated_pm;

        float _width_pm;

        WordList_gm _wordlist_pm;

        /// <summary>
        /// Every value is read from lineInfo_pm once, so later changes to its numeric fields do not
        /// reach this line. The words go into a new WordList_gm built from the info's list.
        /// </summary>
        internal TextLine_gm(LineInfo_gm lineInfo_pm)
        {
            _baseline_pm = lineInfo_pm.Baseline_gm;
            _linespace_pm = lineInfo_pm.LineSpace_gm;
            _decorated_pm = lineInfo_pm.Decorated_gm;
            _height_pm = lineInfo_pm.Height_gm;
            _width_pm = lineInfo_pm.Width_gm;
            _indent_pm = lineInfo_pm.Indent_gm;
            _wordlist_pm = new WordList_gm(lineInfo_pm.WordList_gm);
        }

        internal WordUnit_gm this[int index_pm]
        {
            get
            {
                // The valid index range and any checks on it are those of WordList_gm.
                return _wordlist_pm[index_pm];
            }
        }

        internal float Indent_gm
        {
            get
            {
                return _indent_pm;
            }
        }

        internal float Width_gm
        {
            get
            {
                return _width_pm;
            }
        }

        /// <summary>
        /// This is virtual so the first line can report the space above it, and other lines return
        /// 0.
        /// </summary>
        internal virtual float TopSpace_gm
        {
            get
            {
                return 0.0F;
            }
        }

        internal float LineSpace_gm
        {
            get
            {
                return _linespace_pm;
            }
        }

        internal float Baseline_gm
        {
            get
            {
                return _baseline_pm;
            }
        }

        internal float Height_gm
        {
            get
            {
                return _height_pm;
            }
        }

        internal bool Decorated_gm
        {
            get
            {
                return _decorated_pm;
            }
        }

        /// <summary>
        /// This counts words, not characters.
        /// </summary>
        internal int Size_gm
        {
            get
            {
                return _wordlist_pm.Size_gm;
            }
        }
    }

    class TextFirstLine_gm : TextLine_gm
    {
        float _topspace_pm;

        /// <summary>
        /// The base constructor runs first, and then the top space is read from the same
        /// LineInfo_gm.
        /// </summary>
        internal TextFirstLine_gm(LineInfo_gm lineInfo_pm)
            : base(lineInfo_pm)
        {
            _topspace_pm = lineInfo_pm.TopSpace_gm;
        }

        internal override float TopSpace_gm
        {
            get
            {
                return _topspace_pm;
            }
        }
    }
}
