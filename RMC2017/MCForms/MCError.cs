using System;

namespace DORRENO.Revit.ModelChecker.MCForms
{
    /// <summary>
    /// An error met while running the checks (e.g. a file that failed to open), listed in Dlg_Errors
    /// </summary>
    public class MCError
    {
        /// <summary>
        /// Either argument may be null; both are stored exactly as given, without checks.
        /// </summary>
        public MCError(string message, Exception ex)
        {
            Message = message;
            Exception = ex;
        }

        public string Message { get; set; }

        public Exception Exception { get; set; }
    }
}
