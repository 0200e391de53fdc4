using DORRENO.Revit.ModelChecker.MCCommon.ViewModel;
using System;
using System.Collections.Generic;
using System.Timers;
using System.Windows;

namespace DORRENO.Revit.ModelChecker.MCConfigurator.Wizard
{
    /// <summary>
    /// Base class for each specific page type that needs to be surfaced to a user to create/edit specific filter data.
    /// </summary>
    public abstract class OptionPageVM : NotifyBase
    {
        #region Delegates
        /// <summary>
        /// Delegate that defines when the user wants to move forward after having completed a page of inputs.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="nextPageId"></param>
        /// <param name="continueArgs"></param>
        public delegate void ContinueDelegate(OptionPageVM sender, string nextPageId, object continueArgs);
        /// <summary>
        /// Delegate that defines when a transition animation on a page has completed.
        /// </summary>
        /// <param name="sender"></param>
        public delegate void TransitionCompleteDelegate(OptionPageVM sender);
        #endregion
        #region Properties
        /// <summary>
        /// Gets or sets the pages identification value; used in transitions.
        /// </summary>
        public string PageId { get; set; }
        /// <summary>
        /// Gets the collection of filter view models that have been created on this page.
        /// </summary>
        public List<FilterVM> AddedFilters { get { return _added; } }
        /// <summary>
        /// Gets or sets the margin thickness value.
        /// </summary>
        public Thickness Margin
        {
            get { return _margin; }
            set
            {
                if (_margin != value)
                {
                    _margin = value;
                    OnPropertyChanged("Margin");
                }
            }
        }
        /// <summary>
        /// Gets or sets the full width value.
        /// </summary>
        public double FullWidth { get; set; }
        #endregion
        #region Events
        /// <summary>
        /// Event to signal we are ready to move on from the current page to the specified page. 
        /// Args may contain details of a specific Page. May also include a null value, so trap is required.
        /// </summary>
        public event ContinueDelegate Continue;
        /// <summary>
        /// Event signaling that the swipe in/out animations is complete.
        /// </summary>
        public event TransitionCompleteDelegate TransitionComplete;
        #endregion
        #region Resources
        List<FilterVM> _added = new List<FilterVM>();
        Thickness _margin = new Thickness(0);
        TimeSpan transitionTime = TimeSpan.FromMilliseconds(200);

        double _marginStep = 1;
        bool _swipingLeft = true, _swipingOut = true;
        #endregion

        /// <summary>
        /// For page constructors.
        /// </summary>
        protected OptionPageVM()
        { }

        #region Methods
        /// <summary>
        /// Method for classes to abide by (Data object of some shape is provided; page
        /// is completed (or perhaps user canceled?) and we need to move along to the
        /// next logical step).
        /// </summary>
        public abstract void CompletePage();
        /// <summary>
        /// Method for non-use in this model - removing the page and constructing a fresh
        /// one is the strategy to follow.
        /// </summary>
        public abstract void Reset();
        /// <summary>
        /// Signals the host that the completion event has been reached and we are ready to
        /// move forward.
        /// </summary>
        /// <param name="nextPageId"></param>
        /// <param name="continueArgs"></param>
        protected virtual void OnCompletionEvent(string nextPageId, object continueArgs)
        {
            if (Continue != null) Continue(this, nextPageId, continueArgs);
        }
        /// <summary>
        /// Swipe in/out animation entry point.
        /// </summary>
        /// <param name="swipeOut"></param>
        /// <param name="swipeLeft"></param>
        public void Swipe(bool swipeOut = true, bool swipeLeft = true)
        {
            // Step per 35 ms tick so the swipe covers FullWidth in about transitionTime. 200 / 35
            // ≈ 5.71 ticks, so a FullWidth of 600 moves about 105 per tick. FullWidth must be set
            // before calling; 0 gives a step of 0.
            _marginStep = FullWidth / (transitionTime.TotalMilliseconds / 35);
            _swipingLeft = swipeLeft;
            _swipingOut = swipeOut;
            // System.Timers.Timer fires on a thread-pool thread, so margin changes and events
            // arrive off the UI thread. Each call starts its own timer, and all timers share the
            // same swipe fields.
            Timer tm = new Timer(35);
            tm.Elapsed += new ElapsedEventHandler(tm_Elapsed);
            tm.Start();            
        }
        void tm_Elapsed(object sender, ElapsedEventArgs e)
        {
            Timer tm = sender as Timer;
            double target;
            if(_swipingOut)
            {
            // A swipe out ends once the trailing margin reaches FullWidth. The last step is not
            // clamped and can overshoot.
            target = (_swipingLeft) ? Margin.Right : Margin.Left;
            if (target >= FullWidth)
            {
                // Unhooking and stopping the timer makes TransitionComplete fire once per swipe.
                tm.Elapsed -= tm_Elapsed;
                tm.Stop();
                if (TransitionComplete != null) TransitionComplete(this);
                return;
            }
            if (_swipingLeft)
            {
                // Thickness is a struct, so _margin is edited in place. That bypasses the Margin
                // setter's check and notification, hence the explicit OnPropertyChanged below.
                _margin.Left -= _marginStep;
                _margin.Right += _marginStep;
            }
            else
            {
                _margin.Left += _marginStep;
                _margin.Right -= _marginStep;
            }
            }
            else
            {
                // A swipe in starts from an offset margin and ends once the leading margin reaches
                // 0.
                target = (_swipingLeft) ? Margin.Left : Margin.Right;
                if (target <= 0)
                {
                    tm.Elapsed -= tm_Elapsed;
                    tm.Stop();
                    if (TransitionComplete != null) TransitionComplete(this);
                    return;
                }
                if (_swipingLeft)
                {
                    // would this change make us end up with the incorrect value? If so, then just set what is needed (in this case it will be 0.0!).
                    if (_marginStep > _margin.Left)
                    {
                        _margin.Left = 0.0;
                        _margin.Right = 0.0;
                    }
                    else
                    {
                        _margin.Left -= _marginStep;
                        _margin.Right += _marginStep;
                    }
                }
                else
                {
                    // would this change make us end up with the incorrect value? If so, then just set what is needed (in this case it will be 0.0!).
                    if (_marginStep > _margin.Right)
                    {
                        _margin.Right = 0.0;
                        _margin.Left = 0.0;
                    }
                    else
                    {
                        _margin.Left += _marginStep;
                        _margin.Right -= _marginStep;
                    }
                }
            }
            // Raised on every tick that moved the margin.
            OnPropertyChanged("Margin");
        }
        #endregion
    }
}
