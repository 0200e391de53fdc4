/*
 * A wizard page that keeps a yes/no answer in one nullable bool, where null means not answered
 * yet. IsYes and IsNo are two views of that field, so a pair of radio-style bindings stays
 * consistent, and CanSelect turns true once either is set. CompletePage moves to NextPageId.
 */
using System.Windows;
using System.Collections.ObjectModel;

namespace DORRENO.Revit.ModelChecker.MCConfigurator.Wizard {
	public class PageYesNoFilter : OptionPageVM {
		private bool? _yesNoValue = null;
		public bool IsYes {
			get { return _yesNoValue == true; }
			set { 
				if(_yesNoValue != value) {
					_yesNoValue = value;
					OnPropertyChanged("IsYes");
					OnPropertyChanged("IsNo");
					OnPropertyChanged("CanSelect");
				}
			}
		}

		public bool IsNo {
			get { return _yesNoValue == false; }
			set { 
				// Runs when no answer is stored or when the stored value equals the incoming one,
				// then stores its negation: stored true with IsNo set to true gives false, while
				// stored false with IsNo set to true is skipped.
				if(!(_yesNoValue.HasValue && _yesNoValue != value)) {
				_yesNoValue = !value;
				OnPropertyChanged("IsYes");
				OnPropertyChanged("IsNo");
				OnPropertyChanged("CanSelect");
				}
			}
		}

		public bool CanSelect {
			get { return _yesNoValue.HasValue; }
		}
		public string NextPageId { get; set; }
		public ObservableCollection<ListItemVM> Options { get; set; }
		public ListItemVM SelectedItem { get; set; }
		public PageYesNoFilter() : base() {
			Options = new ObservableCollection<ListItemVM>();
		}
		public override void CompletePage() {
			OnCompletionEvent(NextPageId, null);
		}

		public override void Reset() {
			// The field is written directly here, so the three notifications have to be raised by
			// hand.
			_yesNoValue = null;
			OnPropertyChanged("IsYes");
			OnPropertyChanged("IsNo");
			OnPropertyChanged("CanSelect");
			SelectedItem = null;
		}
	}
}
