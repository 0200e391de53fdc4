/*
 * Holds the state of a wizard page where the user names a user-defined field, gives it a default
 * value and picks one validation type. The constructor builds one checkable item per
 * ValidationTypes value and subscribes to each item, so checking one item unchecks the others.
 * SetSourcePage is called once the previous page is known: it records that page, shows the type
 * list only after a PageParameter, and pre-checks Length after a PageLevel or None otherwise.
 * CompletePage moves to NextPageId with no payload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.ComponentModel;
using ValidationTypes = DORRENO.Revit.ModelChecker.MCCommon.ViewModel.FilterVM.ValidationTypes;

namespace DORRENO.Revit.ModelChecker.MCConfigurator.Wizard {
	public class PageUserDefined : PageDataEntry {		
		private string _fieldName = string.Empty;
		private string _defaultValue = string.Empty;
		private bool _showParameterTypes = true;
		private List<ListItemVM> _paramTypes = new List<ListItemVM>();
		private OptionPageVM _sourcePage;

		public string FieldName {
			get { return _fieldName; }
			set { 
				if (_fieldName != value) {
					_fieldName = value;
					OnPropertyChanged("FieldName");
					OnPropertyChanged("CanContinue");
				}
			}
		}

		public string DefaultValue {
			get { return _defaultValue; }
			set { 
				if (_defaultValue != value) {
					_defaultValue = value;
					OnPropertyChanged("DefaultValue");
				}
			}
		}

		public bool ShowParameterTypes {
			get { return _showParameterTypes; }
			set { 
				if (_showParameterTypes != value) {
					_showParameterTypes = value;
					OnPropertyChanged("ShowParameterTypes");
					OnPropertyChanged("CanContinue");
				}
			}
		}

		public List<ListItemVM> ParameterTypes {
			get { return _paramTypes; }
		}

		public OptionPageVM SourcePage {
			get { return _sourcePage; }
		}

		#region Ctor/Dtor
		public PageUserDefined() : base() {
			// One item per enum value in declaration order, labelled through GetDisplayValidation,
			// with Id holding the enum value so it can be cast back later.
			_paramTypes = Enum.GetValues(typeof(ValidationTypes))
				.Cast<ValidationTypes>()
				.Select(x => new ListItemVM {
					Id = x,
					Value=GetDisplayValidation(x)
				}).ToList();
			// The subscription is what keeps the list single-choice; items created without it
			// could be checked together.
			_paramTypes.ForEach(x => x.PropertyChanged += new PropertyChangedEventHandler(x_PropertyChanged));
		}
		#endregion

		#region Overrides
		public override bool CanContinue {
			get {
				// Only FieldName decides this, so an empty name blocks the page whatever type is
				// checked or shown.
				return !string.IsNullOrEmpty(FieldName);
			}
		}

		public override void CompletePage() {
			OnCompletionEvent(NextPageId, null);
		}

		public override void Reset() {
			FieldName = string.Empty;
			DefaultValue = string.Empty;
			// After this no type is checked, and ShowParameterTypes and the source page keep their
			// old values until SetSourcePage runs again.
			ParameterTypes.ForEach(x => { x.IsChecked = false; });
		}
		#endregion

		#region Public Methods
		public void SetSourcePage(OptionPageVM source) {
			_sourcePage = source;
			ShowParameterTypes = (source is PageParameter);
			if(source is PageLevel) {
				// Assumes the list holds a Length item; checking it fires x_PropertyChanged, which
				// unchecks every other item.
				ParameterTypes.Where(x => (ValidationTypes)x.Id == ValidationTypes.Length).FirstOrDefault().IsChecked = true;
			} else {
				ParameterTypes.Where(x => (ValidationTypes)x.Id == ValidationTypes.None).FirstOrDefault().IsChecked = true;
			}
		}
		#endregion

		#region Private Functions
		/// <summary>
		/// When an item becomes checked, every other item is set unchecked; those changes come back
		/// here with IsChecked false, so they only raise CanContinue and do not recurse further.
		/// </summary>
		void x_PropertyChanged(object sender, PropertyChangedEventArgs e) {
			if(e.PropertyName == "IsChecked") {
				if((sender as ListItemVM).IsChecked) {
					foreach(ListItemVM vm in ParameterTypes.Where(x => x != sender) ) {
						vm.IsChecked = false;
					}
				}
				OnPropertyChanged("CanContinue");
			}
		}

		/// <summary>
		/// Boolean shows "Yes/No", None shows "Text", Numeric shows "Number"; any other value, such
		/// as Length, shows its enum name.
		/// </summary>
		string GetDisplayValidation(ValidationTypes typ) {
			switch(typ) {
				case ValidationTypes.Boolean: return "Yes/No";
				case ValidationTypes.None: return "Text";
				case ValidationTypes.Numeric: return "Number";
			}
			return typ.ToString();
		}
		#endregion
	}
}
