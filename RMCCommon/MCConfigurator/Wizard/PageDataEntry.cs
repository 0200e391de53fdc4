namespace DORRENO.Revit.ModelChecker.MCConfigurator.Wizard
{
    /// <summary>
    /// Special instances of pages that require specific information from the user before continue events can fire.
    /// </summary>
    public abstract class PageDataEntry : OptionPageVM
    {
        #region Properties
        /// <summary>
        /// Gets a value indicating if a user has provided all the required information to continue to the next step.
        /// </summary>
        public abstract bool CanContinue { get; }
        /// <summary>
        /// Gets or sets the Next Page id.
        /// </summary>
        public string NextPageId { get; set; }
        #endregion

        /// <summary>
        /// For derived classes.
        /// </summary>
        protected PageDataEntry()
        { }

        #region Methods
        /// <summary>
        /// Signals the host that the completion event has been reached and we are ready to
        /// move forward.
        /// </summary>
        /// <param name="nextPageId"></param>
        /// <param name="continueArgs"></param>
        protected override void OnCompletionEvent(string nextPageId, object continueArgs)
        {
            // Forwards unchanged to OptionPageVM. It does not consult CanContinue, so derived
            // pages must check it before raising completion.
            base.OnCompletionEvent(nextPageId, continueArgs);
        }
        #endregion
    }
}
