/*
 * Holds a report group's header, footer and an index. The first constructor stores its height
 * argument as GroupIndex; the second leaves GroupIndex at zero.
 */
using System.Windows.Forms;

namespace solroRio.DataReports.Design
{
	internal class GroupSection
	{
		internal int GroupIndex;
		internal GroupHeader Header;
		internal GroupFooter Footer;

		internal GroupSection(int height, GroupHeader header)
		{
			Header = header;
			GroupIndex = height;
		}

		internal GroupSection(GroupHeader header, GroupFooter footer)
		{
			Footer = footer;
			Header = header;
		}
	
	}
}
