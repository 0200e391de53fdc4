using System.Collections.Generic;
using System.Windows;

namespace DORRENO.Revit.ModelChecker.MCForms
{
    /// <summary>
    /// Lists the errors met while running the checks
    /// </summary>
    public partial class Dlg_Errors : Window
    {
        public Dlg_Errors(List<MCError> errors)
        {
            InitializeComponent();

            // The window binds to the error list itself as its data context.
            DataContext = errors;
        }
    }
}
