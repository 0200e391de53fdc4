/*
 * A wizard page with free text and answer options. Only the selected Option picks the next page id
 * and the answer data passed on; Text is not sent with it. SelectedOption must be set before
 * CompletePage, and Reset clears both Text and the selection.
 */
using System.Collections.ObjectModel;

namespace DORRENO.Revit.ModelChecker.MCConfigurator.Wizard {
	public class PageTextAndOptions : OptionPageVM {
		private string _text = string.Empty;
		private Option _selectedOption;

		public string Text {
			get { return _text; }
			set {
				if(_text != value) {
					_text = value;
					OnPropertyChanged("Text");
				}
			}
		}

		public ObservableCollection<Option> Options { get; set; }

		public Option SelectedOption {
			get { return _selectedOption; }
			set {
				if(_selectedOption != value) {
					_selectedOption = value;
					OnPropertyChanged("SelectedOption");
				}
			}
		}

		public PageTextAndOptions() : base() {
			Options = new ObservableCollection<Option>();
		}

		public override void CompletePage() {
			OnCompletionEvent(SelectedOption.NextPageId, SelectedOption.AnswerArgs);
		}

		public override void Reset() {
			Text = string.Empty;
			SelectedOption = null;
		}
	}
}
