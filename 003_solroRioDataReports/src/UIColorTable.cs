/*
 * Holds one set of colors for bars, for items in normal, hot, pressed, checked and disabled
 * states, and for separators, exposed as public mutable fields. Each Scheme method overwrites all
 * nineteen color fields with a fixed palette, so calling one after another leaves nothing behind
 * from the previous scheme. Callers may adjust single fields after a scheme is applied, but the
 * next Scheme call discards those edits. The constructor sets Style to StyleManagerControlled and
 * then applies SchemeXpOliveGreen2003; Style is only stored here and never selects or reapplies a
 * scheme.
 */
using System.Drawing;
using System.Windows.Forms;
namespace solroRio.DataReports {
	public	class UIColorTable {
		/// <summary>
		/// Fields ending in 2 hold a second color for the same element; a scheme that gives that
		/// element only one color sets the second to Color.Empty, which a reader can detect through
		/// IsEmpty.
		/// </summary>
		public Color		m_BarBackground;		
		public Color		m_BarBackground2;		
		public Color		m_ItemCheckedBackground;		
		public Color		m_ItemCheckedBackground2;		
		public Color		m_ItemCheckedBorder;		
		public Color		m_ItemCheckedText;		
		/// <summary>
		/// Every scheme, SchemeDefault included, sets this to Color.Empty; none supplies a disabled
		/// background.
		/// </summary>
		public Color		m_ItemDisabledBackground;		
		public Color		m_ItemDisabledText;		
		public Color		m_ItemHotBackground;		
		public Color		m_ItemHotBackground2;		
		public Color		m_ItemHotBorder;		
		public Color		m_ItemHotText;		
		public Color		m_ItemPressedBackground;		
		public Color		m_ItemPressedBackground2;		
		public Color		m_ItemPressedBorder;		
		public Color		m_ItemPressedText;		
		public Color		m_ItemSeparator;		
		/// <summary>
		/// Companion color for m_ItemSeparator; only the three 2003 schemes and SchemeOffice2007
		/// set it, and every other scheme leaves it Color.Empty.
		/// </summary>
		public Color		m_ItemSeparatorShade;		
		public Color		m_ItemText;

        /// <summary>
        /// Kept apart from the colors: assigning Style changes no field above and calls no Scheme
        /// method.
        /// </summary>
        private UIStyle _Style;

		/// <summary>
		/// A new table therefore starts with the SchemeXpOliveGreen2003 palette, not with the empty
		/// colors of SchemeDefault.
		/// </summary>
		public UIColorTable(){
            _Style = UIStyle.StyleManagerControlled;
            SchemeXpOliveGreen2003();
		}
        public UIStyle Style
        {
            get
            {
                return _Style;
            }
            set
            {
                _Style = value;
            }
        }

		/// <summary>
		/// Color.Empty differs from Color.Black and Color.Transparent and reports IsEmpty as true,
		/// so after this call a reader of any field can tell that no color was chosen.
		/// </summary>
		public void SchemeDefault(){
			this.m_BarBackground = Color.Empty;
			this.m_BarBackground2 = Color.Empty;
			this.m_ItemCheckedBackground = Color.Empty;
			this.m_ItemCheckedBackground2 = Color.Empty;
			this.m_ItemCheckedBorder = Color.Empty;
			this.m_ItemCheckedText = Color.Empty;
			this.m_ItemDisabledBackground = Color.Empty;
			this.m_ItemDisabledText = Color.Empty;
			this.m_ItemHotBackground = Color.Empty;
			this.m_ItemHotBackground2 = Color.Empty;
			this.m_ItemHotBorder = Color.Empty;
			this.m_ItemHotText = Color.Empty;
			this.m_ItemPressedBackground = Color.Empty;
			this.m_ItemPressedBackground2 = Color.Empty;
			this.m_ItemPressedBorder = Color.Empty;
			this.m_ItemPressedText = Color.Empty;
			this.m_ItemSeparator = Color.Empty;
			this.m_ItemSeparatorShade = Color.Empty;
			this.m_ItemText = Color.Empty;
		}
		/// <summary>
		/// Unlike the XP and VS2005 schemes, this one uses no SystemColors, so none of its colors
		/// follow the user's Windows color settings.
		/// </summary>
		public void SchemeOffice2007(){
			this.m_BarBackground = Helper.GetColor(0xE3EFFF);
			this.m_BarBackground2 = Helper.GetColor(0xA9CEFE);
			this.m_ItemCheckedBackground = Helper.GetColor(0xFCD578);
			this.m_ItemCheckedBackground2 = Helper.GetColor(0xFBC84F);
			this.m_ItemCheckedBorder = Helper.GetColor(0xBB5503);
			this.m_ItemCheckedText = Helper.GetColor(0);
			this.m_ItemDisabledBackground = Color.Empty;
			this.m_ItemDisabledText = Helper.GetColor(0x8D8D8D);
			this.m_ItemHotBackground = Helper.GetColor(0xFFF5CC);
			this.m_ItemHotBackground2 = Helper.GetColor(0xFFDB75);
			this.m_ItemHotBorder = Helper.GetColor(0xFFBD69);
			this.m_ItemHotText = Helper.GetColor(0);
			this.m_ItemPressedBackground = Helper.GetColor(0xFC973D);
			this.m_ItemPressedBackground2 = Helper.GetColor(0xFFB85E);
			this.m_ItemPressedBorder = Helper.GetColor(0xFB8C3C);
			this.m_ItemPressedText = Helper.GetColor(0);
			// Color.FromArgb(alpha, baseColor) keeps the RGB of the base color and replaces only
			// its alpha, so the separator is partly transparent at 80 of 255 and its shade almost
			// opaque at 250 of 255.
			this.m_ItemSeparator = Color.FromArgb(80, Helper.GetColor(0x9AC6FF));
			this.m_ItemSeparatorShade = Color.FromArgb(250, Helper.GetColor(0xFFFFFF));
			this.m_ItemText = Helper.GetColor(0);
		}
		/// <summary>
		/// The XP schemes mix fixed RGB values with SystemColors; Highlight, ControlText and
		/// ControlDark are read from the current Windows settings, so borders and text follow the
		/// user's theme while the backgrounds stay fixed.
		/// </summary>
		public void SchemeXpBlue(){
			this.m_BarBackground = Color.FromArgb(0xEF, 0xED, 0xDE);
			this.m_ItemCheckedBackground = Color.FromArgb(0xE1, 0xE6, 0xE8);
			this.m_ItemCheckedBorder = SystemColors.Highlight;
			this.m_ItemCheckedText = SystemColors.ControlText;
			this.m_ItemDisabledBackground = Color.Empty;
			this.m_ItemDisabledText = SystemColors.ControlDark;
			this.m_ItemHotBackground = Color.FromArgb(0xC1, 210, 0xEE);
			this.m_ItemHotBorder = SystemColors.Highlight;
			this.m_ItemHotText = SystemColors.ControlText;
			this.m_ItemPressedBackground = Color.FromArgb(0x98, 0xB5, 0xE2);
			this.m_ItemPressedBorder = SystemColors.Highlight;
			this.m_ItemPressedText = Color.FromArgb(0x49, 0x49, 0x49);
			this.m_ItemSeparator = Color.FromArgb(0xC5, 0xC2, 0xB8);
			this.m_ItemText = SystemColors.ControlText;
			// The second colors and the separator shade are assigned last, all as Color.Empty, so
			// this scheme gives each element a single color.
			this.m_BarBackground2 = Color.Empty;
			this.m_ItemHotBackground2 = Color.Empty;
			this.m_ItemPressedBackground2 = Color.Empty;
			this.m_ItemCheckedBackground2 = Color.Empty;
			this.m_ItemSeparatorShade = Color.Empty;
		}
		public void SchemeXpOliveGreen(){
			this.m_BarBackground = Color.FromArgb(0xEF, 0xED, 0xDE);
			this.m_ItemCheckedBackground = Color.FromArgb(0xEA, 0xEB, 0xDF);
			this.m_ItemCheckedBorder = SystemColors.Highlight;
			this.m_ItemCheckedText = SystemColors.ControlText;
			this.m_ItemDisabledBackground = Color.Empty;
			this.m_ItemDisabledText = SystemColors.ControlDark;
			this.m_ItemHotBackground = Color.FromArgb(0xCE, 0xD1, 0xC3);
			this.m_ItemHotBorder = SystemColors.Highlight;
			this.m_ItemHotText = SystemColors.ControlText;
			this.m_ItemPressedBackground = Color.FromArgb(0xC9, 0xD0, 0xB8);
			this.m_ItemPressedBorder = SystemColors.Highlight;
			this.m_ItemPressedText = Color.FromArgb(0x66, 0x66, 0x66);
			this.m_ItemSeparator = Color.FromArgb(0xC5, 0xC2, 0xB8);
			this.m_ItemText = SystemColors.ControlText;
			this.m_BarBackground2 = Color.Empty;
			this.m_ItemHotBackground2 = Color.Empty;
			this.m_ItemPressedBackground2 = Color.Empty;
			this.m_ItemCheckedBackground2 = Color.Empty;
			this.m_ItemSeparatorShade = Color.Empty;
		}
		public void SchemeXpSilver(){
			this.m_BarBackground = Color.FromArgb(0xE5, 0xE4, 0xE8);
			this.m_ItemCheckedBackground = Color.FromArgb(0xE9, 0xEA, 0xED);
			this.m_ItemCheckedBorder = SystemColors.Highlight;
			this.m_ItemCheckedText = SystemColors.ControlText;
			this.m_ItemDisabledBackground = Color.Empty;
			this.m_ItemDisabledText = SystemColors.ControlDark;
			this.m_ItemHotBackground = Color.FromArgb(0xC7, 0xC7, 0xCA);
			// Unlike the other two XP schemes, Silver gives hot items a fixed border color instead
			// of SystemColors.Highlight.
			this.m_ItemHotBorder = Color.FromArgb(0xA9, 0xAB, 0xB5);
			this.m_ItemHotText = SystemColors.ControlText;
			this.m_ItemPressedBackground = Color.FromArgb(210, 0xD3, 0xD8);
			this.m_ItemPressedBorder = SystemColors.Highlight;
			this.m_ItemPressedText = SystemColors.ControlText;
			this.m_ItemSeparator = Color.FromArgb(0xBA, 0xBA, 0xBD);
			this.m_ItemText = SystemColors.ControlText;
			this.m_BarBackground2 = Color.Empty;
			this.m_ItemHotBackground2 = Color.Empty;
			this.m_ItemPressedBackground2 = Color.Empty;
			this.m_ItemCheckedBackground2 = Color.Empty;
			this.m_ItemSeparatorShade = Color.Empty;
		}
		/// <summary>
		/// The three 2003 schemes fill every paired field and share the same checked, hot and
		/// pressed backgrounds and disabled text; they differ only in bar background, borders,
		/// separator and separator shade.
		/// </summary>
		public void SchemeXpBlue2003(){
			this.m_BarBackground = Color.FromArgb(0xDF, 0xED, 0xFE);
			this.m_BarBackground2 = Color.FromArgb(0x8E, 0xB3, 0xE7);
			this.m_ItemCheckedBackground = Color.FromArgb(0xFF, 0xD5, 140);
			this.m_ItemCheckedBackground2 = Color.FromArgb(0xFF, 0xAD, 0x55);
			// One border color serves checked, hot and pressed items alike in this scheme.
			this.m_ItemCheckedBorder = Color.FromArgb(0, 0, 0x80);
			this.m_ItemCheckedText = SystemColors.ControlText;
			this.m_ItemDisabledBackground = Color.Empty;
			this.m_ItemDisabledText = Color.FromArgb(0x8D, 0x8D, 0x8D);
			this.m_ItemHotBackground = Color.FromArgb(0xFF, 0xF4, 0xCC);
			this.m_ItemHotBackground2 = Color.FromArgb(0xFF, 0xD0, 0x91);
			this.m_ItemHotBorder = Color.FromArgb(0, 0, 0x80);
			this.m_ItemHotText = SystemColors.ControlText;
			this.m_ItemPressedBackground = Color.FromArgb(0xFE, 0x8E, 0x4B);
			this.m_ItemPressedBackground2 = Color.FromArgb(0xFF, 0xCF, 0x8B);
			this.m_ItemPressedBorder = Color.FromArgb(0, 0, 0x80);
			this.m_ItemPressedText = SystemColors.ControlText;
			this.m_ItemSeparator = Color.FromArgb(0x6A, 140, 0xCB);
			this.m_ItemSeparatorShade = Color.FromArgb(0xF1, 0xF9, 0xFF);
			this.m_ItemText = SystemColors.ControlText;
		}
		public void SchemeXpOliveGreen2003(){
			this.m_BarBackground = Color.FromArgb(0xF4, 0xF7, 0xDE);
			this.m_BarBackground2 = Color.FromArgb(0xB7, 0xC6, 0x91);
			this.m_ItemCheckedBackground = Color.FromArgb(0xFF, 0xD5, 140);
			this.m_ItemCheckedBackground2 = Color.FromArgb(0xFF, 0xAD, 0x55);
			this.m_ItemCheckedBorder = Color.FromArgb(0x3F, 0x5D, 0x38);
			this.m_ItemCheckedText = SystemColors.ControlText;
			this.m_ItemDisabledBackground = Color.Empty;
			this.m_ItemDisabledText = Color.FromArgb(0x8D, 0x8D, 0x8D);
			this.m_ItemHotBackground = Color.FromArgb(0xFF, 0xF4, 0xCC);
			this.m_ItemHotBackground2 = Color.FromArgb(0xFF, 0xD0, 0x91);
			this.m_ItemHotBorder = Color.FromArgb(0x3F, 0x5D, 0x38);
			this.m_ItemHotText = SystemColors.ControlText;
			this.m_ItemPressedBackground = Color.FromArgb(0xFE, 0x8E, 0x4B);
			this.m_ItemPressedBackground2 = Color.FromArgb(0xFF, 0xCF, 0x8B);
			this.m_ItemPressedBorder = Color.FromArgb(0x3F, 0x5D, 0x38);
			this.m_ItemPressedText = SystemColors.ControlText;
			this.m_ItemSeparator = Color.FromArgb(0x60, 0x80, 0x58);
			// The separator shade reuses the first bar background color of this scheme.
			this.m_ItemSeparatorShade = Color.FromArgb(0xF4, 0xF7, 0xDE);
			this.m_ItemText = SystemColors.ControlText;
		}
		public void SchemeXpSilver2003(){
			this.m_BarBackground = Color.FromArgb(0xF3, 0xF4, 250);
			this.m_BarBackground2 = Color.FromArgb(0x99, 0x97, 0xB5);
			this.m_ItemCheckedBackground = Color.FromArgb(0xFF, 0xD5, 140);
			this.m_ItemCheckedBackground2 = Color.FromArgb(0xFF, 0xAD, 0x55);
			this.m_ItemCheckedBorder = Color.FromArgb(0x4B, 0x4B, 0x6F);
			this.m_ItemCheckedText = SystemColors.ControlText;
			this.m_ItemDisabledBackground = Color.Empty;
			this.m_ItemDisabledText = Color.FromArgb(0x8D, 0x8D, 0x8D);
			this.m_ItemHotBackground = Color.FromArgb(0xFF, 0xF4, 0xCC);
			this.m_ItemHotBackground2 = Color.FromArgb(0xFF, 0xD0, 0x91);
			this.m_ItemHotBorder = Color.FromArgb(0x4B, 0x4B, 0x6F);
			this.m_ItemHotText = SystemColors.ControlText;
			this.m_ItemPressedBackground = Color.FromArgb(0xFE, 0x8E, 0x4B);
			this.m_ItemPressedBackground2 = Color.FromArgb(0xFF, 0xCF, 0x8B);
			this.m_ItemPressedBorder = Color.FromArgb(0x4B, 0x4B, 0x6F);
			this.m_ItemPressedText = SystemColors.ControlText;
			this.m_ItemSeparator = Color.FromArgb(110, 0x6D, 0x8F);
			this.m_ItemSeparatorShade = Color.White;
			this.m_ItemText = SystemColors.ControlText;
		}
		/// <summary>
		/// The VS2005 schemes do not share one layout: this one and SchemeXpOliveGreenVS2005 leave
		/// the checked, hot and pressed second colors Empty, while SchemeXpSilverVS2005 fills them
		/// as the 2003 schemes do.
		/// </summary>
		public void SchemeXpBlueVS2005(){
			this.m_BarBackground = Color.FromArgb(0xFB, 250, 0xF7);
			this.m_BarBackground2 = Color.FromArgb(0xB5, 0xB5, 0x9A);
			this.m_ItemCheckedBackground = Color.FromArgb(0xE1, 0xE6, 0xE8);
			this.m_ItemCheckedBackground2 = Color.Empty;
			this.m_ItemCheckedBorder = Color.FromArgb(0x31, 0x6A, 0xC5);
			this.m_ItemCheckedText = SystemColors.ControlText;
			this.m_ItemDisabledBackground = Color.Empty;
			this.m_ItemDisabledText = Color.FromArgb(180, 0xB1, 0xA3);
			this.m_ItemHotBackground = Color.FromArgb(0xC1, 210, 0xEE);
			this.m_ItemHotBackground2 = Color.Empty;
			this.m_ItemHotBorder = Color.FromArgb(0x31, 0x6A, 0xC5);
			this.m_ItemHotText = SystemColors.ControlText;
			this.m_ItemPressedBackground = Color.FromArgb(0x98, 0xB5, 0xE2);
			this.m_ItemPressedBackground2 = Color.Empty;
			this.m_ItemPressedBorder = Color.FromArgb(0x4B, 0x4B, 0x6F);
			this.m_ItemPressedText = SystemColors.ControlText;
			this.m_ItemSeparator = Color.FromArgb(0xC5, 0xC2, 0xB8);
			this.m_ItemSeparatorShade = Color.Empty;
			this.m_ItemText = SystemColors.ControlText;
		}
		public void SchemeXpOliveGreenVS2005(){
			// This scheme and SchemeXpSilverVS2005 build colors from single hex literals passed to
			// Helper.GetColor instead of separate Color.FromArgb components.
			this.m_BarBackground = Helper.GetColor(0xFAFAF6);
			this.m_BarBackground2 = Helper.GetColor(0xEDEADB);
			this.m_ItemCheckedBackground = Helper.GetColor(0xB6C68D);
			this.m_ItemCheckedBackground2 = Color.Empty;
			this.m_ItemCheckedBorder = Helper.GetColor(0x93A070);
			this.m_ItemCheckedText = SystemColors.ControlText;
			this.m_ItemDisabledBackground = Color.Empty;
			this.m_ItemDisabledText = Helper.GetColor(0xB4B1A3);
			// The hot background equals the checked background here, and one value serves as the
			// pressed background and as all three borders.
			this.m_ItemHotBackground = Helper.GetColor(0xB6C68D);
			this.m_ItemHotBackground2 = Color.Empty;
			this.m_ItemHotBorder = Helper.GetColor(0x93A070);
			this.m_ItemHotText = SystemColors.ControlText;
			this.m_ItemPressedBackground = Helper.GetColor(0x93A070);
			this.m_ItemPressedBackground2 = Color.Empty;
			this.m_ItemPressedBorder = Helper.GetColor(0x93A070);
			// This is the only scheme that uses Color.White for pressed text.
			this.m_ItemPressedText = Color.White;
			this.m_ItemSeparator = Helper.GetColor(0xC5C2B8);
			this.m_ItemSeparatorShade = Color.Empty;
			this.m_ItemText = SystemColors.ControlText;
		}
		/// <summary>
		/// Fills every paired field like the 2003 schemes but leaves the separator shade Empty, and
		/// fixes pressed text to Color.Black rather than SystemColors.ControlText.
		/// </summary>
		public void SchemeXpSilverVS2005(){
			this.m_BarBackground = Helper.GetColor(0xF3F4FA);
			this.m_BarBackground2 = Helper.GetColor(0x9997B5);
			this.m_ItemCheckedBackground = Helper.GetColor(0xFFD58C);
			this.m_ItemCheckedBackground2 = Helper.GetColor(0xFFAD55);
			this.m_ItemCheckedBorder = Helper.GetColor(0x4B4B6F);
			this.m_ItemCheckedText = SystemColors.ControlText;
			this.m_ItemDisabledBackground = Color.Empty;
			this.m_ItemDisabledText = Helper.GetColor(0x8D8D8D);
			this.m_ItemHotBackground = Helper.GetColor(0xFFF4CC);
			this.m_ItemHotBackground2 = Helper.GetColor(0xFFD091);
			this.m_ItemHotBorder = Helper.GetColor(0x4B4B6F);
			this.m_ItemHotText = SystemColors.ControlText;
			this.m_ItemPressedBackground = Helper.GetColor(0xFE914E);
			this.m_ItemPressedBackground2 = Helper.GetColor(0xFFD38E);
			this.m_ItemPressedBorder = Helper.GetColor(0x4B4B6F);
			this.m_ItemPressedText = Color.Black;
			this.m_ItemSeparator = Helper.GetColor(0x6E6D8F);
			this.m_ItemSeparatorShade = Color.Empty;
			this.m_ItemText = SystemColors.ControlText;
		}
	}
}
