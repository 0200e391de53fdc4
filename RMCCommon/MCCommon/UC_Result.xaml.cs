/*
 * Displays check results with three bindable widths (defaults 250, 75 and 600) and turns a click
 * on a button bound to a failure or report entry into a ShowElement event carrying that element's
 * integer ID. The constructor fetches four visibility converters from the control's resources and
 * sets each one's DesiredType to a single check result: Pass, Fail, Error or Report.
 */
using DORRENO.Revit.ModelChecker.MCCommon.ViewModel;
using System;
using System.Windows;
using System.Windows.Controls;

namespace DORRENO.Revit.ModelChecker.MCCommon
{
    /// <summary>
    /// Interaction logic for UC_Result.xaml
    /// </summary>
    public partial class UC_Result : UserControl
    {
        /// <summary>
        /// Handlers receive the element ID as an int; Button_Click raises the event only when at
        /// least one handler is attached.
        /// </summary>
        public delegate void ShowEvent(int ElemID);
        public event ShowEvent ShowElement;
        //property for width
        public double ReportWidth
        {
            get { return (double)GetValue(reportWidthProperty); }
            set { SetValue(reportWidthProperty, value); }
        }
        public static readonly DependencyProperty reportWidthProperty =
            DependencyProperty.Register("ReportWidth", typeof(double), typeof(UC_Result), new PropertyMetadata(250.0));

        //property for width
        public double TotalWidth
        {
            get { return (double)GetValue(totalWidthProperty); }
            set { SetValue(totalWidthProperty, value); }
        }
        public static readonly DependencyProperty totalWidthProperty =
            DependencyProperty.Register("TotalWidth", typeof(double), typeof(UC_Result), new PropertyMetadata(75.0));

        //property for width
        public double ResultWidth
        {
            get { return (double)GetValue(resultWidthProperty); }
            set { SetValue(resultWidthProperty, value); }
        }
        public static readonly DependencyProperty resultWidthProperty =
            DependencyProperty.Register("ResultWidth", typeof(double), typeof(UC_Result), new PropertyMetadata(600.0));



        public UC_Result()
        {
            InitializeComponent();
            // These lookups run after InitializeComponent so the XAML resources exist.
            // FindResource throws when a key is missing, and a resource of another type becomes
            // null through the as cast, which then fails on the assignments below.
            ConvResultToVisibility convPass = FindResource("ConvPassVisibility") as ConvResultToVisibility;
            ConvResultToVisibility convFail = FindResource("ConvFailVisibility") as ConvResultToVisibility;
            ConvResultToVisibility convError = FindResource("ConvErrorVisibility") as ConvResultToVisibility;
            ConvResultToVisibility convReport = FindResource("ConvReportVisibility") as ConvResultToVisibility;
            convPass.DesiredType = sharedData.CheckResults.Pass;
            convFail.DesiredType = sharedData.CheckResults.Fail;
            convError.DesiredType = sharedData.CheckResults.Error;
            convReport.DesiredType = sharedData.CheckResults.Report;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Button myBtn = (Button)sender;
            // A failure entry stores its ID as text, and Int32.Parse throws on non-integer text.
            // Any other data context is cast to ElementReportVM, so a third type throws
            // InvalidCastException.
            if(myBtn.DataContext is ElementFailureVM)
            {
                ElementFailureVM myElem =(ElementFailureVM)myBtn.DataContext;
                if (ShowElement != null)
                {
                    ShowElement(Int32.Parse(myElem.FailedElement.ID));
                }
            }
            else
            {
                ElementReportVM myElem = (ElementReportVM)myBtn.DataContext;
                if (ShowElement != null)
                {
                    ShowElement(myElem.ElemID);
                }
            }
        }

        
    }
}
