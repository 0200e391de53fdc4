/*
 * A report view. Its constructor looks up four ConvResultToVisibility resources and gives each one
 * a CheckResults value, Pass, Fail, Error or Report, as its DesiredType. Element IDs that reach
 * UC_Result_ShowElement are forwarded to anyone listening on the public ShowElement event.
 */
using DORRENO.Revit.ModelChecker.MCCommon.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace DORRENO.Revit.ModelChecker.MCCommon
{
	/// <summary>
	/// Interaction logic for UC_Report.xaml
	/// </summary>
	public partial class UC_Report : UserControl
	{
		#region Delegates and Events
		public delegate void ShowEvent(int ElemID);

		public event ShowEvent ShowElement;
		#endregion

		public UC_Report()
		{
			InitializeComponent();
			// FindResource throws if a key is missing, so the XAML must define all four converter
			// keys.
			ConvResultToVisibility convPass = this.FindResource("ConvPassVisibility") as ConvResultToVisibility;
			ConvResultToVisibility convFail = this.FindResource("ConvFailVisibility") as ConvResultToVisibility;
			ConvResultToVisibility convError = this.FindResource("ConvErrorVisibility") as ConvResultToVisibility;
			ConvResultToVisibility convReport = this.FindResource("ConvReportVisibility") as ConvResultToVisibility;
			convPass.DesiredType = sharedData.CheckResults.Pass;
			convFail.DesiredType = sharedData.CheckResults.Fail;
			convError.DesiredType = sharedData.CheckResults.Error;
			convReport.DesiredType = sharedData.CheckResults.Report;
		}
		
		/// <summary>
		/// Passes the element ID on to ShowElement subscribers. If there are none, it does nothing.
		/// </summary>
		private void UC_Result_ShowElement(int ElemID)
		{
			if(ShowElement!=null)
				ShowElement(ElemID);
		}
	}
}
