// Stand-in for the maker's registration window (DORRENO.Common.CMI.StartupTools.Registration.Wnd_Register),
// which no registry serves and which is not rebuilt here. It never reports success: ShowDialog tells the
// user the product is not registered and returns false.
using System.Windows;

namespace DORRENO.Common.CMI.StartupTools.Registration
{
	public class Wnd_Register : Window
	{
		private readonly RegistrationVM _vm;

		public Wnd_Register(RegistrationVM vm)
		{
			_vm = vm;
			Title = vm.WindowTitle;
			Icon = vm.Icon;
		}

		public new bool? ShowDialog()
		{
			MessageBox.Show(_vm.ProductName + " is not registered. Registration cannot be completed with this build.", _vm.WindowTitle, MessageBoxButton.OK, MessageBoxImage.Information);
			return false;
		}
	}
}
