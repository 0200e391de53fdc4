using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;

namespace DORRENO.Revit.ModelChecker.MCCommon
{
  /// <summary>
  /// Width of the separators in the configuration detail pane: the visible width of the detail ScrollViewer (sv),
  /// so a separator spans the pane; the bound value only tells when the width changed.
  /// </summary>
  public class ConvSeparatorWidth : IValueConverter
  {
    public ScrollViewer sv { get; set; }

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      // Until sv is assigned, the bound value is passed through as the width.
      if (this.sv == null)
      {
        return value;
      }
      return this.sv.ViewportWidth;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      // The width is display-only and is never written back to the source.
      return Binding.DoNothing;
    }
  }
}
