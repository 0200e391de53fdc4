/*
 * A wizard page for a naming rule: the kind of object checked, whether a room or space number is
 * used instead of its name, the text to compare against, and one of four text comparisons. The
 * comparison list works like radio buttons: the constructor subscribes to each item, and the
 * handler unchecks the others when one is checked. CanContinue needs only a checked comparison, so
 * Text may be empty. On completion a UserDefined page sends itself under "USER DEFINED"; otherwise
 * it moves to NextPageId with no data.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DORRENO.Revit.ModelChecker.MCCommon;
using Conditions = DORRENO.Revit.ModelChecker.MCCommon.ViewModel.FilterVM.Conditions;

namespace DORRENO.Revit.ModelChecker.MCConfigurator.Wizard {
	public class PageName : PageDataEntry {
		public enum NamingObjectTypes { Family, Level, Option, PhaseCreated, PhaseDemolished, Room, Space, View, Workset }

		private NamingObjectTypes _objectType;
		private bool _isNumber;
		private string _text = string.Empty;
		private bool _userDefined;
		private List<ListItemVM> _comparers;

		public NamingObjectTypes ObjectType {
			get { return _objectType; }
			set {
				if(_objectType != value) {
					_objectType = value;
					OnPropertyChanged("ObjectType");
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating if the number (of a room or space) is checked instead of the name.
		/// </summary>
		public bool IsNumber {
			get { return _isNumber; }
			set {
				if(_isNumber != value) {
					_isNumber = value;
					OnPropertyChanged("IsNumber");
				}
			}
		}

		public string Text {
			get { return _text; }
			set {
				if(_text != value) {
					_text = value;
					OnPropertyChanged("Text");
				}
			}
		}

		/// <summary>
		/// The comparisons to choose from (one checked); each item's Id is a FilterVM.Conditions value.
		/// </summary>
		public List<ListItemVM> Comparers {
			get { return _comparers; }
		}

		public bool UserDefined {
			get { return _userDefined; }
			set {
				if(_userDefined != value) {
					_userDefined = value;
					OnPropertyChanged("UserDefined");
				}
			}
		}

		public PageName() : base() {
			_comparers = new[] { Conditions.Equal, Conditions.NotEqual, Conditions.Contains, Conditions.DoesNotContain }
				.Select(x => new ListItemVM { Id = x, Value = sharedData.GetConditionDisplayLong(x, false) }).ToList();
			_comparers.ForEach(x => x.PropertyChanged += new PropertyChangedEventHandler(x_PropertyChanged));
		}

		public override bool CanContinue {
			get { return Comparers.Any(x => x.IsChecked); }
		}

		public override void CompletePage() {
			if(UserDefined)
				OnCompletionEvent("USER DEFINED", this);
			else
				OnCompletionEvent(NextPageId, null);
		}

		/// <summary>
		/// Reset leaves ObjectType and IsNumber as they are. Unchecking each comparison raises
		/// CanContinue through the item handler.
		/// </summary>
		public override void Reset() {
			Text = string.Empty;
			UserDefined = false;
			Comparers.ForEach(x => { x.IsChecked = false; });
		}

		void x_PropertyChanged(object sender, PropertyChangedEventArgs e) {
			if(e.PropertyName == "IsChecked") {
				if((sender as ListItemVM).IsChecked) {
					// Runs only when the sender has just become checked; the other items' own
					// notices, now false, only refresh CanContinue.
					foreach(ListItemVM vm in Comparers.Where(x => x != sender)) {
						vm.IsChecked = false;
					}
				}
				OnPropertyChanged("CanContinue");
			}
		}
	}
}
