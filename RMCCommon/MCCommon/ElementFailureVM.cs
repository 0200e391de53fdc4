/*
 * Wraps one failed element for binding: its element data, the failure messages recorded against it
 * and a flag saying whether it may be shown. A change notification is raised whenever these change
 * through the class's own members. Clone builds a separate copy whose messages are re-added one by
 * one.
 */
using System.Collections.Generic;
using System.Diagnostics;

namespace DORRENO.Revit.ModelChecker.MCCommon
{
    [DebuggerDisplay("Name: {ElementName}")]
    public class ElementFailureVM : ViewModel.NotifyBase
    {
        public ElementData FailedElement
        {
            get
            {
                return _element;
            }
            set
            {
                _element = value;
                OnPropertyChanged("FailedElement");
            }
        }
        /// <summary>
        /// Returns the live list, so text added to it directly does not raise the Failures
        /// notification that addFailure raises.
        /// </summary>
        public List<string> Failures
        {
            get
            {
                return _failures;
            }
        }
        public bool AllowShow
        {
            get
            {
                return _showable;
            }
            set
            {
                _showable = value;
                OnPropertyChanged("AllowShow");
            }
        }

        ElementData _element = new ElementData();
       List<string> _failures = new List<string>();
        bool _showable = false;

        public void addFailure(string failText)
        {
            _failures.Add(failText);
            OnPropertyChanged("Failures");
        }

        public ElementFailureVM Clone()
        {
            ElementFailureVM newElementVM = new ElementFailureVM();
            newElementVM.AllowShow = this.AllowShow;
            // The copy gets its element data from ElementData.Clone rather than being given the
            // same reference.
            newElementVM.FailedElement = this.FailedElement.Clone();

            foreach (string failString in Failures)
            {
                newElementVM.addFailure(failString);
            }

            return newElementVM;
        }
    }
}
