/*
 * A wizard page that takes one piece of text, allows continuing once it is non-empty, then moves
 * to NextPageId with no answer data; Reset empties the text.
 */
namespace DORRENO.Revit.ModelChecker.MCConfigurator.Wizard {
	public class PageTextEntry : PageDataEntry {
		private string _text = string.Empty;

		public string Text {
			get { return _text; }
			set {
				if(_text != value) {
					_text = value;
					OnPropertyChanged("Text");
					OnPropertyChanged("CanContinue");
				}
			}
		}

		public override bool CanContinue {
			get { return !string.IsNullOrEmpty(Text); }
		}

		public override void CompletePage() {
			OnCompletionEvent(NextPageId, null);
		}

		public override void Reset() {
			Text = string.Empty;
		}
	}
}
