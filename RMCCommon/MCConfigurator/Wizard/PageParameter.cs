/*
 * A wizard page for a parameter rule: the parameter's name, the value to test, a condition picked
 * from Items, and optional units. The page can continue once ParameterName is non-empty and a
 * SelectedItem is set, which is why both of those setters raise CanContinue. Items starts empty
 * and nothing in this class adds to it, so it must be filled before the page is shown. On
 * completion a UserDefined page sends itself to the wizard under "USER DEFINED"; otherwise it goes
 * to NextPageId with no data.
 */
using System.Collections.ObjectModel;
using DORRENO.Revit.ModelChecker.MCCommon;

namespace DORRENO.Revit.ModelChecker.MCConfigurator.Wizard {
	public class PageParameter : PageDataEntry {
		private string _parameterName = string.Empty;
		private string _parameterValue = string.Empty;
		private ListItemVM _selectedItem;
		private bool _userDefined;
		private bool _enableUnits;
		/// <summary>
		/// Unit and UnitClass start at None, and Reset changes neither of them nor EnableUnits.
		/// </summary>
		private UnitConverter.Units _unit = UnitConverter.Units.None;
		private UnitConverter.UnitClasses _unitClass = UnitConverter.UnitClasses.None;

		public string ParameterName {
			get { return _parameterName; }
			set {
				if(_parameterName != value) {
					_parameterName = value;
					OnPropertyChanged("ParameterName");
					OnPropertyChanged("CanContinue");
				}
			}
		}

		public string ParameterValue {
			get { return _parameterValue; }
			set {
				if(_parameterValue != value) {
					_parameterValue = value;
					OnPropertyChanged("ParameterValue");
				}
			}
		}

		/// <summary>
		/// The conditions to choose from; each item's Id is a FilterVM.Conditions value.
		/// </summary>
		public ObservableCollection<ListItemVM> Items { get; set; }

		public ListItemVM SelectedItem {
			get { return _selectedItem; }
			set {
				if(_selectedItem != value) {
					_selectedItem = value;
					OnPropertyChanged("SelectedItem");
					OnPropertyChanged("CanContinue");
				}
			}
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

		public bool EnableUnits {
			get { return _enableUnits; }
			set {
				if(_enableUnits != value) {
					_enableUnits = value;
					OnPropertyChanged("EnableUnits");
				}
			}
		}

		public UnitConverter.Units Unit {
			get { return _unit; }
			set {
				if(_unit != value) {
					_unit = value;
					OnPropertyChanged("Unit");
				}
			}
		}

		public UnitConverter.UnitClasses UnitClass {
			get { return _unitClass; }
			set {
				if(_unitClass != value) {
					_unitClass = value;
					OnPropertyChanged("UnitClass");
				}
			}
		}

		public PageParameter() : base() {
			Items = new ObservableCollection<ListItemVM>();
		}

		public override bool CanContinue {
			get { return !string.IsNullOrEmpty(ParameterName) && SelectedItem != null; }
		}

		public override void CompletePage() {
			if(UserDefined)
				OnCompletionEvent("USER DEFINED", this);
			else
				OnCompletionEvent(NextPageId, null);
		}

		public override void Reset() {
			ParameterName = string.Empty;
			ParameterValue = string.Empty;
			// Clearing SelectedItem and ParameterName makes CanContinue false again.
			SelectedItem = null;
			UserDefined = false;
		}
	}
}
