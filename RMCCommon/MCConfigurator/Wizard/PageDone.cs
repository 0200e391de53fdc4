/*
 * A wizard page that collects a check's name, description and failure text, plus a flag for
 * showing that text. It lets the wizard continue once Name is non-empty, then moves to NextPageId
 * with no answer data.
 */
namespace DORRENO.Revit.ModelChecker.MCConfigurator.Wizard {
	public class PageDone : PageDataEntry {
		private string _name = string.Empty;
		private string _description = string.Empty;
		private string _failText = string.Empty;
		private bool _showFailureText;

		public string Name {
			get { return _name; }
			set {
				if(_name != value) {
					_name = value;
					OnPropertyChanged("Name");
					// CanContinue is computed from Name, so every change to Name must also tell
					// the view to re-read it.
					OnPropertyChanged("CanContinue");
				}
			}
		}

		public string Description {
			get { return _description; }
			set {
				if(_description != value) {
					_description = value;
					OnPropertyChanged("Description");
				}
			}
		}

		public string FailText {
			get { return _failText; }
			set {
				if(_failText != value) {
					_failText = value;
					OnPropertyChanged("FailText");
				}
			}
		}

		public bool ShowFailureText {
			get { return _showFailureText; }
			set {
				if(_showFailureText != value) {
					_showFailureText = value;
					OnPropertyChanged("ShowFailureText");
				}
			}
		}

		public override bool CanContinue {
			get { return !string.IsNullOrEmpty(Name); }
		}

		public override void CompletePage() {
			OnCompletionEvent(NextPageId, null);
		}

		/// <summary>
		/// Clearing Name turns CanContinue false again; ShowFailureText keeps its value.
		/// </summary>
		public override void Reset() {
			Name = string.Empty;
			Description = string.Empty;
			FailText = string.Empty;
		}
	}
}
