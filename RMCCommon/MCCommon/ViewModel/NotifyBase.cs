using System.ComponentModel;

namespace DORRENO.Revit.ModelChecker.MCCommon.ViewModel
{
    /// <summary>
    /// Base class for view models: raises PropertyChanged for the named property.
    /// </summary>
    public abstract class NotifyBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propertyName)
        {
            // The local copy stops a handler that unsubscribes between the null check and the call
            // from causing a null call.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
