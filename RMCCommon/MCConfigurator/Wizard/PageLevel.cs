/*
 * A wizard page for a level rule: an elevation in decimal feet and one of six numeric comparisons,
 * kept as a check list that behaves like radio buttons. The constructor builds the list and
 * subscribes to each item, so checking one item unchecks the rest and refreshes CanContinue. On
 * completion a UserDefined page passes itself to the wizard under the page id "USER DEFINED";
 * otherwise it moves to NextPageId with no data.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DORRENO.Revit.ModelChecker.MCCommon;
using Conditions = DORRENO.Revit.ModelChecker.MCCommon.ViewModel.FilterVM.Conditions;

namespace DORRENO.Revit.ModelChecker.MCConfigurator.Wizard {
	public class PageLevel : PageDataEntry {
		private double _levelHeight;
		private bool _userDefined;
		private List<ListItemVM> _comparers;

		/// <summary>
		/// The level elevation to compare with, in decimal feet.
		/// </summary>
		public double LevelHeight {
			get { return _levelHeight; }
			set {
				if(_levelHeight != value) {
					_levelHeight = value;
					OnPropertyChanged("LevelHeight");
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

		public PageLevel() : base() {
			_comparers = new[] { Conditions.Equal, Conditions.NotEqual, Conditions.GreaterThan, Conditions.GreaterOrEqual, Conditions.LessThan, Conditions.LessOrEqual }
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

		public override void Reset() {
			LevelHeight = 0;
			UserDefined = false;
			Comparers.ForEach(x => { x.IsChecked = false; });
		}

		/// <summary>
		/// Checking item B while A is checked unchecks A. A's own notice then arrives with
		/// IsChecked false and only refreshes CanContinue, so the loop goes no deeper.
		/// </summary>
		void x_PropertyChanged(object sender, PropertyChangedEventArgs e) {
			if(e.PropertyName == "IsChecked") {
				if((sender as ListItemVM).IsChecked) {
					foreach(ListItemVM vm in Comparers.Where(x => x != sender)) {
						vm.IsChecked = false;
					}
				}
				OnPropertyChanged("CanContinue");
			}
		}
	}
}
