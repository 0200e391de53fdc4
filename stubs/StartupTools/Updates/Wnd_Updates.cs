// Stand-in for the maker's update window (DORRENO.Common.CMI.StartupTools.Updates.Wnd_Updates),
// which no registry serves and which is not rebuilt here. Never opened, since UpdateDialogVM reports no new builds.
using System.Windows;

namespace DORRENO.Common.CMI.StartupTools.Updates
{
	public class Wnd_Updates : Window
	{
		public Wnd_Updates(UpdateDialogVM vm)
		{
			Title = vm.WindowTitle;
			Icon = vm.Icon;
		}
	}
}
