using System.Windows.Media;

namespace DORRENO.Revit.ModelChecker.MCConfigurator.Wizard
{
    /// <summary>
    /// Specific options available to a user when provided with a list of possible
    /// selections that may have one or more criteria.
    /// </summary>
    public class Option
    {
        //internal resources.
        WizardVM.RoomSpaceOptions _roomOpt;
        string _primaryTemplate = string.Empty;

        /// <summary>
        /// Gets or sets a value indicating the primary display text for this
        /// option.
        /// </summary>
        public string PrimaryText { get; set; }
        /// <summary>
        /// Gets or sets the description text for this option.
        /// </summary>
        public string DescriptionText { get; set; }
        /// <summary>
        /// Gets or sets the next page id for this option.
        /// </summary>
        public string NextPageId { get; set; }
        /// <summary>
        /// Gets or sets any arguments that are pertinent to the next page.
        /// </summary>
        public object AnswerArgs { get; set; }
        /// <summary>
        /// Gets a value indicating if this option should generate a filter or instance.
        /// </summary>
        public bool GenerateInstanceFilter { get; set; }
        /// <summary>
        /// Gets a value indicating if this option has image.
        /// </summary>
        public bool HasButtonImage { get { return (ButtonImage != null); } }
        /// <summary>
        /// Gets or sets a value indicating any image to display.
        /// </summary>
        public ImageSource ButtonImage { get; set; }
        /// <summary>
        /// Gets a value indicating the room or space selection if this is one of
        /// those options.
        /// </summary>
        public WizardVM.RoomSpaceOptions RoomSpaceOption { get { return _roomOpt; } }

        /// <summary>
        /// Assigns a room or space option to this instance.
        /// </summary>
        /// <param name="opt"></param>
        public void SetRoomOrSpace(WizardVM.RoomSpaceOptions opt)    
        {
            _roomOpt = opt;
            // The first call saves PrimaryText as the template, and later calls substitute into
            // that saved text rather than the already replaced one. "Name each <RoomOrSpace>"
            // becomes "Name each ROOM", and a later Space call gives "Name each SPACE".
            // PrimaryText must be non-null on the first call.
            if (string.IsNullOrEmpty(_primaryTemplate))
                _primaryTemplate = PrimaryText;
            PrimaryText = _primaryTemplate.Replace("<RoomOrSpace>", opt.ToString().ToUpper());
            // be aware of the current pages that requires this functionality.
            if (AnswerArgs is NamingArgs)
            {
                NamingArgs args = AnswerArgs as NamingArgs;
                args.ObjectType = (opt == WizardVM.RoomSpaceOptions.Room) ? PageName.NamingObjectTypes.Room : PageName.NamingObjectTypes.Space;
                return;
            }
            // The option is stored only when no args exist, so a value from an earlier call or
            // other args is never overwritten.
            if (AnswerArgs == null) AnswerArgs = opt;
        }
    }
}
