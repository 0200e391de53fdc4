using System.Windows;

namespace DORRENO.Revit.ModelChecker.MCCommon
{
  /// <summary>
  /// Interaction logic for Dlg_GenSettings.xaml: edits the user settings it is given as DataContext.
  /// </summary>
  public partial class Dlg_GenSettings : Window
  {
    /// <summary>
    /// The caller supplies DataContext and saves the settings after the dialog closes.
    /// </summary>
    public Dlg_GenSettings()
    {
      this.InitializeComponent();
    }
  }
}
