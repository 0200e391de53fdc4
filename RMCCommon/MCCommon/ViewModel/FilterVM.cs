/*
 * View model of one filter row of a check. It holds which property of an element is tested, how it
 * is tested and against what, and how its value is entered and validated. Every setter goes
 * through Changed, which raises the property and DisplayText and marks the owning configuration
 * dirty. ShowOperator depends on the filter's place in Check.Filters, and is refreshed by
 * NotifyOrderChanged.
 */
using System;

namespace DORRENO.Revit.ModelChecker.MCCommon.ViewModel
{
    /// <summary>
    /// A single filter of a check: which elements (category, property, condition, value) the check selects.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("{DisplayText}")]
    public class FilterVM : NotifyBase
    {
        public enum Operators { And, Or, Exclude }

        public enum Categories
        {
            Category, Family, FamilyType, Parameter, API_ParameterSetting, APIType, TypeOrInstance, Host, HostParameter,
            Level, View, Workset, DesignOption, PhaseCreated, PhaseDemolished, PhaseStatus, Room, Space, StructuralType, Redundant
        }

        public enum Conditions
        {
            Equal, NotEqual, GreaterThan, GreaterOrEqual, LessThan, LessOrEqual, Contains, DoesNotContain, Defined, Undefined,
            HasValue, HasNoValue, MatchesParameter, DoesNotMatchParameter, Matches, Included, Duplicated
        }

        /// <summary>
        /// Sets which text the value accepts; Length makes ConvFilterValue show the value in the
        /// user's units.
        /// </summary>
        public enum ValidationTypes { None, Boolean, Integer, Numeric, Length }

        private Operators _operator = Operators.And;
        private Categories _category = Categories.Category;
        private string _property = string.Empty;
        private Conditions _condition = Conditions.Equal;
        private string _value = string.Empty;
        private UnitConverter.Units _unit = UnitConverter.Units.None;
        private UnitConverter.UnitClasses _unitClass = UnitConverter.UnitClasses.None;
        private string _fieldTitle = string.Empty;
        private bool _userDefined;
        private ValidationTypes _validation = ValidationTypes.None;

        public FilterVM(CheckVM check)
        {
            Check = check;
        }

        public CheckVM Check { get; set; }

        public Operators Operator
        {
            get { return _operator; }
            // Each setter acts only on a real change, so assigning the same value again neither
            // raises events nor dirties the configuration.
            set { if (_operator != value) { _operator = value; Changed("Operator"); } }
        }

        public Categories Category
        {
            get { return _category; }
            set { if (_category != value) { _category = value; Changed("Category"); } }
        }

        public string Property
        {
            get { return _property; }
            set { if (_property != value) { _property = value; Changed("Property"); } }
        }

        public Conditions Condition
        {
            get { return _condition; }
            set { if (_condition != value) { _condition = value; Changed("Condition"); } }
        }

        public string Value
        {
            get { return _value; }
            set { if (_value != value) { _value = value; Changed("Value"); } }
        }

        public UnitConverter.Units Unit
        {
            get { return _unit; }
            set { if (_unit != value) { _unit = value; Changed("Unit"); } }
        }

        public UnitConverter.UnitClasses UnitClass
        {
            get { return _unitClass; }
            set { if (_unitClass != value) { _unitClass = value; Changed("UnitClass"); } }
        }

        public string FieldTitle
        {
            get { return _fieldTitle; }
            set { if (_fieldTitle != value) { _fieldTitle = value; Changed("FieldTitle"); } }
        }

        public bool FieldIsUserDefined
        {
            get { return _userDefined; }
            set { if (_userDefined != value) { _userDefined = value; Changed("FieldIsUserDefined"); } }
        }

        public ValidationTypes Validation
        {
            get { return _validation; }
            set { if (_validation != value) { _validation = value; Changed("Validation"); } }
        }

        /// <summary>
        /// Readable form of the filter: category, property, condition and value.
        /// </summary>
        public string DisplayText
        {
            // The parts are joined with single spaces even when empty, so an empty Property leaves
            // two spaces in a row.
            get { return sharedData.ExpandByCapitals(Category.ToString()) + " " + Property + " " + sharedData.GetConditionDisplay(Condition) + " " + Value; }
        }

        /// <summary>
        /// The operator joins this filter to the one before it, so the first filter of a check shows none.
        /// </summary>
        public bool ShowOperator
        {
            // False both for the first filter and for one not in the list, since IndexOf then
            // gives 0 or -1.
            get { return Check != null && Check.Filters.IndexOf(this) > 0; }
        }

        /// <summary>
        /// Call this after filters are added, removed or moved, because those changes do not raise
        /// ShowOperator for the other filters.
        /// </summary>
        public void NotifyOrderChanged()
        {
            OnPropertyChanged("ShowOperator");
        }

        /// <summary>
        /// The copy keeps the same Check but is not added to Check.Filters. Its initializer runs
        /// the setters, so any copied value that differs from the defaults marks the configuration
        /// dirty.
        /// </summary>
        public FilterVM Clone()
        {
            return new FilterVM(Check)
            {
                Operator = Operator,
                Category = Category,
                Property = Property,
                Condition = Condition,
                Value = Value,
                Unit = Unit,
                UnitClass = UnitClass,
                FieldTitle = FieldTitle,
                FieldIsUserDefined = FieldIsUserDefined,
                Validation = Validation
            };
        }

        /// <summary>
        /// True for the four ordering comparisons, which need a number to compare against.
        /// </summary>
        public static bool ConditionRequiresNumeric(Conditions condition)
        {
            return condition == Conditions.GreaterThan || condition == Conditions.GreaterOrEqual ||
                condition == Conditions.LessThan || condition == Conditions.LessOrEqual;
        }

        /// <summary>
        /// Raising DisplayText on each change keeps the shown text current. The dirty flag is set
        /// only when both Check and its Config exist.
        /// </summary>
        private void Changed(string propertyName)
        {
            OnPropertyChanged(propertyName);
            OnPropertyChanged("DisplayText");
            if (Check != null && Check.Config != null)
                Check.Config.Dirty = true;
        }
    }
}
