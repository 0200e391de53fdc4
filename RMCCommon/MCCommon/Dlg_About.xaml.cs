using System.Reflection;
using System.Windows;

namespace DORRENO.Revit.ModelChecker.MCCommon
{
	/// <summary>
	/// Interaction logic for Dlg_About.xaml: the product name, RMCCommon's version and the header image.
	/// </summary>
	public partial class Dlg_About : Window
	{
		public Dlg_About()
		{
			InitializeComponent();

			Title = "About " + sharedData.NamePanel;
			txt_Name.Text = sharedData.NamePanel;
			// The version shown is that of the assembly defining sharedData, not that of the
			// calling add-in.
			txt_Version.Text = "Version " + Assembly.GetAssembly(typeof(sharedData)).GetName().Version.ToString();
		}
	}
}
