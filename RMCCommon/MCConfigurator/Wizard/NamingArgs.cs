namespace DORRENO.Revit.ModelChecker.MCConfigurator.Wizard
{
    /// <summary>
    /// Simple class for returning of information regarding naming of unknown (in context) number of filters (normal type only?)
    /// </summary>
    public class NamingArgs
    {
        /// <summary>
        /// Gets or sets the naming parameter type.
        /// </summary>
        public PageName.NamingObjectTypes ObjectType { get; set; }
        /// <summary>
        /// Gets or sets the phase filter option.
        /// </summary>
        public WizardVM.PhaseOptions PhaseOption { get; set; }
        /// <summary>
        /// Gets or sets the phase status filter option.
        /// </summary>
        public WizardVM.PhaseStatusOptions PhaseStatusOption { get; set; }
        /// <summary>
        /// Gets a value indicating if a now instance (sum/formula) is to be created.
        /// </summary>
        public bool IsNumber { get; set; }
    }
}
