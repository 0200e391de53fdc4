/*
 * A wizard page for picking one or more top-level categories of a discipline. ListItems is built
 * lazily from sharedData.CategoryDataObjects and cached. Changing SelectedFilter discards the
 * cache, so the next read rebuilds it for the new discipline with every item unchecked.
 * CanContinue is true once any item is checked, and each item's IsChecked notice re-raises it.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DORRENO.Revit.ModelChecker.MCCommon;

namespace DORRENO.Revit.ModelChecker.MCConfigurator.Wizard {
	public class PageListSelect : PageDataEntry {
		public enum CategoryFilters { All, Architectural, MEP, Structural, Annotative, Datum, View }

		private CategoryFilters _selectedFilter = CategoryFilters.All;
		private List<ListItemVM> _listItems;

		public CategoryFilters SelectedFilter {
			get { return _selectedFilter; }
			set {
				if(_selectedFilter != value) {
					_selectedFilter = value;
					_listItems = null;
					OnPropertyChanged("SelectedFilter");
					OnPropertyChanged("ListItems");
					OnPropertyChanged("CanContinue");
				}
			}
		}

		/// <summary>
		/// The categories of the selected discipline, one item each (Id is the BuiltInCategory name).
		/// </summary>
		public List<ListItemVM> ListItems {
			get {
				if(_listItems == null) {
					// Only categories without a parent are listed, sorted by display name, and
					// each item's Id is the category's BICValue.
					_listItems = sharedData.CategoryDataObjects
						.Where(x => string.IsNullOrEmpty(x.ParentName) && IsInFilter(x))
						.OrderBy(x => x.Name)
						.Select(x => new ListItemVM { Id = x.BICValue, Value = x.Name }).ToList();
					_listItems.ForEach(x => x.PropertyChanged += new PropertyChangedEventHandler(x_PropertyChanged));
				}
				return _listItems;
			}
		}

		public override bool CanContinue {
			get { return ListItems.Any(x => x.IsChecked); }
		}

		public override void CompletePage() {
			OnCompletionEvent(NextPageId, null);
		}

		public override void Reset() {
			ListItems.ForEach(x => { x.IsChecked = false; });
		}

		bool IsInFilter(CategoryData cat) {
			switch(_selectedFilter) {
				case CategoryFilters.Architectural: return cat.IsArchitectural;
				case CategoryFilters.MEP: return cat.IsMEP;
				case CategoryFilters.Structural: return cat.IsStructural;
				case CategoryFilters.Annotative: return cat.IsAnnotative;
				case CategoryFilters.Datum: return cat.IsDatum;
				case CategoryFilters.View: return cat.IsView;
			}
			// CategoryFilters.All matches no case and falls through to true, so every top-level
			// category is listed.
			return true;
		}

		void x_PropertyChanged(object sender, PropertyChangedEventArgs e) {
			if(e.PropertyName == "IsChecked") {
				OnPropertyChanged("CanContinue");
			}
		}
	}
}
