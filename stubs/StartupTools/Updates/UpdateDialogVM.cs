// Stand-in for the maker's update service (DORRENO.Common.CMI.StartupTools.Updates.UpdateDialogVM),
// which no registry serves and which is not rebuilt here. It reports no new builds.
using System;
using System.Windows.Media;

namespace DORRENO.Common.CMI.StartupTools.Updates
{
	public class UpdateDialogVM
	{
		public UpdateDialogVM(string productName, Version productVersion, string windowTitle, ImageSource icon, ImageSource headerImage, string revitYear)
		{
			WindowTitle = windowTitle;
			Icon = icon;
		}

		internal string WindowTitle { get; private set; }
		internal ImageSource Icon { get; private set; }

		public bool HasNewBuilds
		{
			get { return false; }
		}
	}
}
