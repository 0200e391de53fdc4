using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace DORRENO.Revit.ModelChecker.MCCommands {

    // The availability classes MCApp's buttons name (PushButtonData.AvailabilityClassName).

    // Configure, Run Check, View Last Report and Open Sample Model: available when a project document is open.
    public class AvailConfig : IExternalCommandAvailability {
        /// <summary>
        /// Family documents are excluded as well as the no-document case, since the commands keep
        /// their settings on the project's ProjectInformation element.
        /// </summary>
        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories) {
            return applicationData.ActiveUIDocument != null && !applicationData.ActiveUIDocument.Document.IsFamilyDocument;
        }
    }

    /// <summary>
    /// Inherits AvailConfig's rule unchanged, so each button can name its own class.
    /// </summary>
    public class AvailRun : AvailConfig { }

    public class AvailView : AvailConfig { }

    public class AvailSample : AvailConfig { }

    // Help and About: always available.
    public class AvailAbout : IExternalCommandAvailability {
        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories) {
            return true;
        }
    }
}
