/*
 * A wizard page offering answer options, where the chosen Option decides the next page and
 * supplies the answer data. SelectedOption must therefore be set before CompletePage runs, and
 * Reset clears it.
 */
using System.Collections.ObjectModel;

namespace DORRENO.Revit.ModelChecker.MCConfigurator.Wizard {
	public class PageQuestions : OptionPageVM {
		private Option _selectedOption;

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

		public PageQuestions() : base() {
			Options = new ObservableCollection<Option>();
		}

		public override void CompletePage() {
			OnCompletionEvent(SelectedOption.NextPageId, SelectedOption.AnswerArgs);
		}

		public override void Reset() {
			SelectedOption = null;
		}
	}
}
