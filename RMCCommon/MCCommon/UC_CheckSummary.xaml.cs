/*
 * A read-only summary form of a check, with dependency properties for its XAML to bind to: whether
 * the check runs, whether it is required, its sub-checks, its name and its description. Any
 * TextBlock whose DataContext is a FilterVM gets a display-only binding to the filter's Value when
 * it initializes. That binding passes through the same ConvFilterValue converter that the config
 * control uses.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using DORRENO.Revit.ModelChecker.MCCommon.ViewModel;

namespace DORRENO.Revit.ModelChecker.MCCommon
{
	public partial class UC_CheckSummary : UserControl
	{
		#region Dependency Properties

		/// <summary>
		/// RunCheck and IsRequired default to true and HasSubChecks to false. Name and description
		/// show asterisk placeholders until they are bound.
		/// </summary>
		public static DependencyProperty RunCheckProperty = DependencyProperty.Register("RunCheck", typeof(bool), typeof(UC_CheckSummary), new PropertyMetadata(true));
		public static DependencyProperty IsRequiredProperty = DependencyProperty.Register("IsRequired", typeof(bool), typeof(UC_CheckSummary), new PropertyMetadata(true));
		public static DependencyProperty SubOptionsProperty = DependencyProperty.Register("SubOptions", typeof(List<CheckVM>), typeof(UC_CheckSummary), new PropertyMetadata(new List<CheckVM>()));
		public static DependencyProperty HasSubChecksProperty = DependencyProperty.Register("HasSubChecks", typeof(bool), typeof(UC_CheckSummary), new PropertyMetadata(false));
		public static DependencyProperty CheckNameProperty = DependencyProperty.Register("CheckName", typeof(string), typeof(UC_CheckSummary), new PropertyMetadata("*Name*"));
		public static DependencyProperty CheckDescriptionProperty = DependencyProperty.Register("CheckDescription", typeof(string), typeof(UC_CheckSummary), new PropertyMetadata("*Description*"));
		#endregion

		#region Public Properties

		public bool RunCheck
		{
			get { return (bool) GetValue(RunCheckProperty); }
			set { SetValue(RunCheckProperty, value); }
		}

		public bool IsRequired
		{
			get { return (bool) GetValue(IsRequiredProperty); }
			set { SetValue(IsRequiredProperty, value); }
		}

		public bool HasSubChecks
		{
			get { return (bool)GetValue(HasSubChecksProperty); }
			set { SetValue(HasSubChecksProperty, value); }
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

		#endregion

		public UC_CheckSummary()
		{
			InitializeComponent();
		}

		/// <summary>
		/// TextBlock.Text binds one-way by default, so this binding only shows the converted filter
		/// value and never writes back. Unlike the config control, it has no validator. Errors
		/// while building the binding are swallowed.
		/// </summary>
		private void TextBlock_Initialized(object sender, EventArgs e)
		{
			TextBlock txt = sender as TextBlock;
			if (txt != null && txt.DataContext is FilterVM)
			{
				try
				{
					FilterVM filter = txt.DataContext as FilterVM;

					// binding
					Binding b = new Binding("Value");
					b.Source = filter;

					// converter
					ConvFilterValue converter = new ConvFilterValue();
					converter.myFilter = filter;
					b.Converter = converter;

					// apply it
					txt.SetBinding(TextBlock.TextProperty, b);
				}
				catch { }
			}
		 }
	}
}
