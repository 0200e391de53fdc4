/*
 * Hosts the wizard's navigation buttons and routes them to a WizardVM taken from the DataContext.
 * Each button gets a private RoutedCommand bound on this control, whose execute handler calls the
 * matching view model method and whose availability handler reads the current page. Changing the
 * DataContext moves the ForceCommandRequery subscription to the new view model, so it can make WPF
 * re-evaluate button states, and pushes the control's width to the current page; a content host's
 * size changes also feed its width to option pages.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;


namespace DORRENO.Revit.ModelChecker.MCConfigurator.Wizard
{
    /// <summary>
    /// Interaction logic for UC_Wizard.xaml
    /// </summary>
    public partial class UC_Wizard : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Command assigned to the Cancel button of the wizard
        /// </summary>
        private RoutedCommand cmdCancel = new RoutedCommand();

        /// <summary>
        /// Command assigned to the Back button of the wizard
        /// </summary>
        private RoutedCommand cmdBack = new RoutedCommand();

        /// <summary>
        /// Command assigned to the Start Over button of the wizard
        /// </summary>
        private RoutedCommand cmdStartOver = new RoutedCommand();

        /// <summary>
        /// Command assigned to the OK-Done button of the wizard
        /// </summary>
        private RoutedCommand cmdFinish = new RoutedCommand();

        public UC_Wizard()
        {
            // The bindings sit in this control's CommandBindings, so they handle the commands when
            // the buttons inside the control raise them.
            InitializeComponent();

            ///////////////////////////////////////////////////////////////////////
            // bind the commands
            CommandBinding cbCancel = new CommandBinding(cmdCancel,
                exec_Cancel,
                avail_Cancel);
            CommandBinding cbBack = new CommandBinding(cmdBack,
                exec_Back,
                avail_Back);
            CommandBinding cbStartOver = new CommandBinding(cmdStartOver,
                exec_StartOver,
                avail_StartOver);
            CommandBinding cbFinish = new CommandBinding(cmdFinish,
                exec_Finish,
                avail_Finish);

            this.CommandBindings.Add(cbCancel);
            this.CommandBindings.Add(cbBack);
            this.CommandBindings.Add(cbStartOver);
            this.CommandBindings.Add(cbFinish);

            // bind the buttons to the command
            this.btn_Cancel.Command = cmdCancel;
            this.btn_GoBack.Command = cmdBack;
            this.btn_StartOver.Command = cmdStartOver;
            this.btn_Finish.Command = cmdFinish;

            // The requery subscription is managed here rather than at construction, since the view
            // model only arrives later through the DataContext.
            this.DataContextChanged += UC_Wizard_DataContextChanged;
        }

        void UC_Wizard_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Unhook the old view model first so it no longer calls into this control or keeps a
            // reference to it.
            if (e.OldValue != null && e.OldValue is WizardVM)
            {
                (e.OldValue as WizardVM).ForceCommandRequery -= UC_Wizard_ForceCommandRequery;
            }

            if (e.NewValue != null && e.NewValue is WizardVM)
            {
                (e.NewValue as WizardVM).ForceCommandRequery += UC_Wizard_ForceCommandRequery;
            }

            pushSizeToVM();
        }

        void UC_Wizard_ForceCommandRequery(WizardVM sender)
        {
            // WPF only re-polls CanExecute when asked; Invoke runs the request synchronously on
            // the UI thread, so the event may be raised from any thread.
            this.Dispatcher.Invoke(new Action(() => { CommandManager.InvalidateRequerySuggested(); }));
        }

        private void exec_Cancel(object sender, ExecutedRoutedEventArgs e)
        {
            WizardVM vm = this.DataContext as WizardVM;
            vm.CancelWizard();
        }

        private void exec_Back(object sender, ExecutedRoutedEventArgs e)
        {
            WizardVM vm = this.DataContext as WizardVM;
            vm.GoBack();
        }

        private void exec_StartOver(object sender, ExecutedRoutedEventArgs e)
        {
            WizardVM vm = this.DataContext as WizardVM;
            vm.StartOver();
        }

        private void exec_Finish(object sender, ExecutedRoutedEventArgs e)
        {
            WizardVM vm = this.DataContext as WizardVM;
            vm.Finish();
        }

        private void avail_Cancel(object sender, CanExecuteRoutedEventArgs e)
        {
            // Cancel is always available, whatever page is shown.
            e.CanExecute = true;
            e.Handled = true;
        }

        private void avail_Back(object sender, CanExecuteRoutedEventArgs e)
        {
            WizardVM vm = this.DataContext as WizardVM;
            // Back and Start Over are disabled on the page with id START and while there is no
            // view model or page.
            e.CanExecute = vm != null && vm.CurrentPage != null && vm.CurrentPage.PageId != "START";
            e.Handled = true;
        }

        private void avail_StartOver(object sender, CanExecuteRoutedEventArgs e)
        {
            WizardVM vm = this.DataContext as WizardVM;
            e.CanExecute = vm != null && vm.CurrentPage != null && vm.CurrentPage.PageId != "START";
            e.Handled = true;
        }

        private void avail_Finish(object sender, CanExecuteRoutedEventArgs e)
        {
            WizardVM vm = this.DataContext as WizardVM;

            // Finish is enabled only on a PageDone page that reports CanContinue; any other page
            // type disables it.
            e.CanExecute = vm != null
                && vm.CurrentPage != null
                && vm.CurrentPage is PageDone
                && (vm.CurrentPage as PageDone).CanContinue;
            e.Handled = true;
        }

        private void ContentControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            ContentControl cc = sender as ContentControl;
            // ActualWidth is 0 before layout, so only real widths are passed on to option pages.
            if (cc != null && cc.DataContext is OptionPageVM && cc.ActualWidth > 0)
            {
                (cc.DataContext as OptionPageVM).FullWidth = cc.ActualWidth;
            }
        }

        private void pushSizeToVM()
        {
            // A width of 0 means the control has not been laid out yet, so nothing is pushed.
            if (this.DataContext is WizardVM && this.ActualWidth != 0)
            {
                (this.DataContext as WizardVM).CurrentPage.FullWidth = this.ActualWidth;
            }
        }
    }
}
