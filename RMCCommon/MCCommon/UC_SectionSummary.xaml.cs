/*
 * Provides a bindable header and list of checks for one section of the results. Each CLR property
 * only wraps GetValue and SetValue on its dependency property, so bindings and code always see the
 * same value.
 */
using DORRENO.Revit.ModelChecker.MCCommon.ViewModel;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace DORRENO.Revit.ModelChecker.MCCommon
{
    /// <summary>
    /// Interaction logic for UC_SectionSummary.xaml
    /// </summary>
    public partial class UC_SectionSummary : UserControl
    {
        /// <summary>
        /// The starred defaults are what the control shows until a value is set or bound.
        /// </summary>
        public static DependencyProperty SectionNameProperty =
            DependencyProperty.Register("SectionName", typeof(string), typeof(UC_SectionSummary), new PropertyMetadata("*Name*"));
        public static DependencyProperty SectionTitleProperty =
            DependencyProperty.Register("SectionTitle", typeof(string), typeof(UC_SectionSummary), new PropertyMetadata("*Title*"));
        public static DependencyProperty SectionDescriptionProperty =
            DependencyProperty.Register("SectionDescription", typeof(string), typeof(UC_SectionSummary), new PropertyMetadata("*Description*"));
        /// <summary>
        /// The default list is created once with the metadata, so every instance that never sets
        /// Checks returns that same List object; adding to it through one control changes what the
        /// others see.
        /// </summary>
        public static DependencyProperty ChecksProperty =
            DependencyProperty.Register("Checks", typeof(List<CheckVM>), typeof(UC_SectionSummary), new PropertyMetadata(new List<CheckVM>()));

        public string SectionName
        {
            get { return (string)GetValue(SectionNameProperty); }
            set { SetValue(SectionNameProperty, value); }
        }
        public string SectionTitle
        {
            get { return (string)GetValue(SectionTitleProperty); }
            set { SetValue(SectionTitleProperty, value); }
        }
        public string SectionDescription
        {
            get { return (string)GetValue(SectionDescriptionProperty); }
            set { SetValue(SectionDescriptionProperty, value); }
        }
        public List<CheckVM> Checks
        {
            get { return (List<CheckVM>)GetValue(ChecksProperty); }
            set { SetValue(ChecksProperty, value); }
        }

        public UC_SectionSummary()
        {
            InitializeComponent();
        }
    }
}
