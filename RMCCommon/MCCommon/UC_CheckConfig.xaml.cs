/*
 * A WPF user control that holds one check's settings as dependency properties for its XAML to bind
 * to, and handles the control's editing events. When a text box whose DataContext is a FilterVM
 * initializes, the code builds its Text binding: a two-way link to the filter's Value, with a
 * validator and a converter that both hold that same FilterVM. The wizard and advanced buttons
 * call Initialize on the CheckVM in DataContext with true or false. The move buttons shift a
 * filter up or down in its check's Filters list after checking that it is not already at that end.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using DORRENO.Revit.ModelChecker.MCCommon.ViewModel;
using System.ComponentModel;

namespace DORRENO.Revit.ModelChecker.MCCommon
{
    /// <summary>
    /// Interaction logic for UC_CheckConfig.xaml
    /// </summary>
    public partial class UC_CheckConfig : UserControl
    {
        /// <summary>
        /// Until something is bound, IsChecked and IsRequired read true, HasField reads false and
        /// the text properties show placeholder strings wrapped in asterisks, so unbound fields are
        /// easy to spot in the designer.
        /// </summary>
        public static DependencyProperty IsCheckedProperty = DependencyProperty.Register("IsChecked", typeof(bool), typeof(UC_CheckConfig), new PropertyMetadata(true));
        public static DependencyProperty IsRequiredProperty = DependencyProperty.Register("IsRequired", typeof(bool), typeof(UC_CheckConfig), new PropertyMetadata(true));
        public static DependencyProperty HasFieldProperty = DependencyProperty.Register("HasField", typeof(bool), typeof(UC_CheckConfig), new PropertyMetadata(false));
        public static DependencyProperty FieldTitleProperty = DependencyProperty.Register("FieldTitle", typeof(string), typeof(UC_CheckConfig), new PropertyMetadata("*Field Title*"));
        public static DependencyProperty FieldValueProperty = DependencyProperty.Register("FieldValue", typeof(string), typeof(UC_CheckConfig), new PropertyMetadata("*Field Value*"));
        /// <summary>
        /// The metadata default is an empty list, so SubOptions is not null even when nothing sets
        /// it.
        /// </summary>
        public static DependencyProperty SubOptionsProperty = DependencyProperty.Register("SubOptions", typeof(List<CheckVM>), typeof(UC_CheckConfig), new PropertyMetadata(new List<CheckVM>()));
        public static DependencyProperty HasSubOptionsProperty = DependencyProperty.Register("HasSubOptions", typeof(bool), typeof(UC_CheckConfig), new PropertyMetadata(false));
        public static DependencyProperty CheckNameProperty = DependencyProperty.Register("CheckName", typeof(string), typeof(UC_CheckConfig), new PropertyMetadata("*Name*"));
        public static DependencyProperty CheckDescriptionProperty = DependencyProperty.Register("CheckDescription", typeof(string), typeof(UC_CheckConfig), new PropertyMetadata("*Description*"));

        public bool IsChecked
        {
            get { return (bool)GetValue(IsCheckedProperty); }
            set { SetValue(IsCheckedProperty, value); }
        }

        public bool IsRequired
        {
            get { return (bool)GetValue(IsRequiredProperty); }
            set { SetValue(IsRequiredProperty, value); }
        }

        public bool HasField
        {
            get { return (bool)GetValue(HasFieldProperty); }
            set { SetValue(HasFieldProperty, value); }
        }

        public string FieldValue
        {
            get { return (string)GetValue(FieldValueProperty); }
            set { SetValue(FieldValueProperty, value); }
        }

        public string FieldTitle
        {
            get { return (string)GetValue(FieldTitleProperty); }
            set { SetValue(FieldTitleProperty, value); }
        }

        public bool HasSubOptions
        {
            get { return (bool)GetValue(HasSubOptionsProperty); }
            set { SetValue(HasSubOptionsProperty, value); }
        }

        public List<CheckVM> SubOptions
        {
            get { return (List<CheckVM>)GetValue(SubOptionsProperty); }
            set { SetValue(SubOptionsProperty, value); }
        }

        public string CheckName
        {
            get { return (string)GetValue(CheckNameProperty); }
            set { SetValue(CheckNameProperty, value); }
        }

        public string CheckDescription
        {
            get { return (string)GetValue(CheckDescriptionProperty); }
            set { SetValue(CheckDescriptionProperty, value); }
        }

        public UC_CheckConfig()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A TextBox binding normally writes Text back when focus is lost, so pressing Return
        /// forces the current text into the bound source right away. It relies on the text box
        /// having a binding on Text.
        /// </summary>
        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                TextBox txtBox = sender as TextBox;
                BindingExpression be = txtBox.GetBindingExpression(TextBox.TextProperty);
                be.UpdateSource();
            }
        }

        /// <summary>
        /// Runs once for each text box as it is created and acts only when its DataContext is a
        /// FilterVM. The binding built here replaces any Text binding from the XAML, and any
        /// exception while building it is swallowed so the text box stays as it is.
        /// </summary>
        private void TextBox_Initialized(object sender, EventArgs e)
        {
            TextBox txt = sender as TextBox;
            if (txt != null && txt.DataContext is FilterVM)
            {
                try
                {
                    FilterVM filter = txt.DataContext as FilterVM;

                    // binding
                    Binding b = new Binding("Value");
                    b.Source = filter;
                    b.Mode = BindingMode.TwoWay;
                    // PropertyChanged makes each keystroke pass through validation and, if it
                    // passes, write to filter.Value, instead of waiting for focus loss.
                    b.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;

                    // validation
                    Validator validator = new Validator();
                    // RawProposedValue runs the rule on the typed text before the converter's
                    // ConvertBack, so text the rule rejects never reaches the converter or the
                    // filter.
                    validator.ValidationStep = ValidationStep.RawProposedValue;
                    // The validator and the converter receive the same FilterVM instance that is
                    // the binding source, so each of them can act on this filter's own state.
                    validator.myFilter = filter;
                    b.ValidationRules.Add(validator);

                    // converter
                    ConvFilterValue converter = new ConvFilterValue();
                    converter.myFilter = filter;
                    b.Converter = converter;

                    // apply it
                    txt.SetBinding(TextBox.TextProperty, b);
                }
                catch { }
            }
        }

        /// <summary>
        /// Calls Initialize(true) on the CheckVM in DataContext, while the advanced button below
        /// calls Initialize(false). With no CheckVM in DataContext the click does nothing.
        /// </summary>
        private void btnWizard_Click(object sender, RoutedEventArgs e)
        {
            CheckVM check = DataContext as CheckVM;
            if (check != null)
                check.Initialize(true);
        }

        private void btnAdvanced_Click(object sender, RoutedEventArgs e)
        {
            CheckVM check = DataContext as CheckVM;
            if (check != null)
                check.Initialize(false);
        }

        private void btnMoveFilter_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            FilterVM filter = btn.DataContext as FilterVM;
            // Only a Tag of exactly "Up" moves the filter up. Any other Tag, including none, moves
            // it down.
            bool moveUp = (string)btn.Tag == "Up";
            int index = filter.Check.Filters.IndexOf(filter);
            // Blocks moves past either end. With three filters, index 0 cannot move up and index 2
            // cannot move down, and only moves that pass this test reach MoveFilter.
            if ((moveUp && index > 0) || (!moveUp && index < filter.Check.Filters.Count - 1))
                filter.Check.MoveFilter(filter, moveUp);
        }
    }
}
