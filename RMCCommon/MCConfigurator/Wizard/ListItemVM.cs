using System.Collections.Generic;
using DORRENO.Revit.ModelChecker.MCCommon.ViewModel;

namespace DORRENO.Revit.ModelChecker.MCConfigurator.Wizard
{
    /// <summary>
    /// UI Object for list items including Categories and Categories that satisfy specific criteria rules
    /// </summary>
    public class ListItemVM : NotifyBase
    {
        #region Properties
        /// <summary>
        /// User friendly version of the underlying criterion. (May include spaces etc.)
        /// </summary>
        public string Value
        {
            get { return _value; }
            set
            {
                // String comparison is by content, so assigning equal text raises no notification.
                if (_value != value)
                {
                    _value = value;
                    OnPropertyChanged("Value");
                }
            }
        }
        /// <summary>
        /// Underlying criterion for this item.
        /// </summary>
        public object Id
        {
            get { return _id; }
            set
            {
                // Id is typed object, so != compares references. Two separately boxed values, such
                // as two boxed 5s, count as different and raise a notification.
                if (_id != value)
                {
                    _id = value;
                    OnPropertyChanged("Id");
                }
            }
        }
        /// <summary>
        /// Gets or sets a value indicating if this item has been selected.
        /// </summary>
        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                if (_isChecked != value)
                {
                    _isChecked = value;
                    OnPropertyChanged("IsChecked");
                }
            }
        }
        /// <summary>
        /// Gets or sets a value indicating if this item has focus.
        /// </summary>
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (_isSelected != value)
                {
                    _isSelected = value;
                    OnPropertyChanged("IsSelected");
                }
            }
        }
        /// <summary>
        /// Gets or sets a value indicating if additional data is required from the user to complete the editing.
        /// </summary>
        public bool RequiresAdditionalData
        {
            get { return _requires; }
            set
            {
                if (_requires != value)
                {
                    _requires = value;
                    OnPropertyChanged("RequiresAdditionalData");
                }
            }
        }
        /// <summary>
        /// Resource for storing mappings.
        /// </summary>
        public List<object> FilterData { get; set; }
        #endregion
        #region Resources
        // relates to a property.
        string _value = string.Empty;
        object _id;
        /// <summary>
        /// Fields start unchecked, unselected and not requiring data, with a null Id.
        /// </summary>
        bool _isChecked, _isSelected, _requires;
        #endregion

        /// <summary>
        /// Sets initial values for this instance of ListItemVM.
        /// </summary>
        public ListItemVM()
        {
            FilterData = new List<object>();
        }
    }
}
