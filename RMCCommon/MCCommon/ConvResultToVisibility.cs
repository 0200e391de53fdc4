using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace DORRENO.Revit.ModelChecker.MCCommon
{
	/// <summary>
	/// Shows an element only for the check result it is meant for: Visible when the bound result
	/// equals DesiredType, else Collapsed.
	/// </summary>
	public class ConvResultToVisibility : IValueConverter
	{
		/// <summary>
		/// The result that makes the bound element visible.
		/// </summary>
		public sharedData.CheckResults DesiredType { get; set; }

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Any value that is not a CheckResults, null included, collapses the element.
			if (value is sharedData.CheckResults && (sharedData.CheckResults)value == DesiredType)
				return Visibility.Visible;
			return Visibility.Collapsed;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// This converter is one-way only.
			throw new NotSupportedException();
		}
	}
}
