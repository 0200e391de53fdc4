// Stand-in for the maker's registration service (DORRENO.Common.CMI.StartupTools.Registration.RegistrationVM),
// which no registry serves and which is not rebuilt here. Registration is a licence-like check and stays in
// force: this stand-in is never registered, and nothing (setting, file, date) changes that.
using System;
using System.Windows.Media;

namespace DORRENO.Common.CMI.StartupTools.Registration
{
	public class RegistrationVM
	{
		public RegistrationVM(string productName, Version productVersion, string revitVersion, string revitBuild, string revitLanguage, string windowTitle, ImageSource icon, ImageSource headerImage)
		{
			ProductName = productName;
			WindowTitle = windowTitle;
			Icon = icon;
		}

		internal string ProductName { get; private set; }
		internal string WindowTitle { get; private set; }
		internal ImageSource Icon { get; private set; }

		public bool HasRegistered
		{
			get { return false; }
		}
	}
}
