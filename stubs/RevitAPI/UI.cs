// Stand-in for Autodesk Revit's API (RevitAPIUI.dll: Autodesk.Revit.UI, .UI.Selection, .UI.Events): NOT the real library.
// Nothing is shown on a screen: UI objects keep what they are given.
// Stand-in API: new UIApplication(application), new UIControlledApplication(application),
// new ExternalCommandData(uiApplication); UIApplication.ActiveUIDocument / ActiveAddInId setters
// (the host sets the running add-in's id); UIControlledApplication.GetRibbonPanels(tab).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI
{
    public enum Result { Failed = -1, Succeeded = 0, Cancelled = 1 }
    public enum Tab { AddIns = 0, Analyze = 1 }
    public enum ContextualHelpType { None = 0, Url = 1, ContextId = 2, ChmFile = 3 }
    public enum TaskDialogResult { None = 0, Ok = 1, Cancel = 2, Retry = 4, Yes = 6, No = 7, Close = 8, CommandLink1 = 1001, CommandLink2 = 1002, CommandLink3 = 1003, CommandLink4 = 1004 }

    public interface IExternalCommand { Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements); }
    public interface IExternalApplication
    {
        Result OnStartup(UIControlledApplication application);
        Result OnShutdown(UIControlledApplication application);
    }
    public interface IExternalCommandAvailability { bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories); }

    public class AddInId
    {
        readonly Guid guid;
        public AddInId(Guid guid) { this.guid = guid; }
        public Guid GetGUID() { return guid; }
    }

    public class ExternalCommandData
    {
        public ExternalCommandData(UIApplication application) { Application = application; }
        public UIApplication Application { get; }
    }

    public class UIApplication
    {
        UIDocument active;
        public UIApplication(Application application) { Application = application; }
        public Application Application { get; }
        public AddInId ActiveAddInId { get; set; } = new AddInId(Guid.Empty);
        public UIDocument ActiveUIDocument
        {
            get { return active; }
            set { active = value; if (value != null) value.UIApplication = this; }
        }
        /// <summary>Opens the file (see Application.OpenDocumentFile) and makes it the active document.</summary>
        public UIDocument OpenAndActivateDocument(string fileName)
        {
            Document doc = Application.Documents.Cast<Document>().FirstOrDefault(d => d.PathName == fileName) ?? Application.OpenDocumentFile(fileName);
            return ActiveUIDocument = new UIDocument(doc);
        }
    }

    public class UIDocument
    {
        View activeView;
        internal UIApplication UIApplication;
        public UIDocument(Document document) { Document = document; Selection = new Selection.Selection(document); }
        public Document Document { get; }
        /// <summary>
        /// A UIDocument that no UIApplication has adopted through ActiveUIDocument builds a new
        /// UIApplication of its own on first access. Its ActiveUIDocument is null, and two such
        /// documents get separate objects, unlike Revit, where this gives the session's one
        /// UIApplication.
        /// </summary>
        public UIApplication Application { get { return UIApplication ?? (UIApplication = new UIApplication(Document.Application)); } }
        public Selection.Selection Selection { get; }
        public View ActiveView
        {
            get { return activeView; }
            set
            {
                if (value == null || value.Document != Document || value.IsTemplate) throw new Autodesk.Revit.Exceptions.ArgumentException("The view cannot be made active.");
                activeView = value;
            }
        }
        /// <summary>Zooms to the elements on a screen; here it only checks they are in the document.</summary>
        public void ShowElements(ICollection<ElementId> elementIds)
        {
            if (elementIds.Count == 0 || elementIds.Any(id => Document.GetElement(id) == null)) throw new Autodesk.Revit.Exceptions.ArgumentException("The elements cannot be shown.");
        }
    }

    public class ContextualHelp
    {
        public ContextualHelp(ContextualHelpType helpType, string helpPath) { HelpType = helpType; HelpPath = helpPath; }
        public ContextualHelpType HelpType { get; }
        public string HelpPath { get; }
    }

    public abstract class RibbonItemData
    {
        ContextualHelp help;
        protected RibbonItemData(string name) { Name = name; }
        public string Name { get; }
        public string ToolTip { get; set; }
        public void SetContextualHelp(ContextualHelp contextualHelp) { help = contextualHelp; }
        internal ContextualHelp GetContextualHelp() { return help; }
    }

    public abstract class ButtonData : RibbonItemData
    {
        protected ButtonData(string name, string text) : base(name) { Text = text; }
        public string Text { get; set; }
        public ImageSource Image { get; set; }
        public ImageSource LargeImage { get; set; }
    }

    public class PushButtonData : ButtonData
    {
        public PushButtonData(string name, string text, string assemblyName, string className) : base(name, text) { AssemblyName = assemblyName; ClassName = className; }
        public string AssemblyName { get; set; }
        public string ClassName { get; set; }
        public string AvailabilityClassName { get; set; }
    }

    public class RibbonItem
    {
        readonly ContextualHelp help;
        internal RibbonItem(RibbonItemData data) { Name = data.Name; ToolTip = data.ToolTip; help = data.GetContextualHelp(); }
        public string Name { get; }
        public string ToolTip { get; set; }
        public ContextualHelp GetContextualHelp() { return help; }
    }

    public class PushButton : RibbonItem
    {
        internal PushButton(PushButtonData data) : base(data)
        {
            ItemText = data.Text; AssemblyName = data.AssemblyName; ClassName = data.ClassName;
            AvailabilityClassName = data.AvailabilityClassName; Image = data.Image; LargeImage = data.LargeImage;
        }
        public string ItemText { get; set; }
        public string AssemblyName { get; }
        public string ClassName { get; }
        public string AvailabilityClassName { get; set; }
        public ImageSource Image { get; set; }
        public ImageSource LargeImage { get; set; }
    }

    public class RibbonPanel
    {
        readonly List<RibbonItem> items = new List<RibbonItem>();
        internal RibbonPanel(string name) { Name = name; }
        public string Name { get; }
        public RibbonItem AddItem(RibbonItemData itemData)
        {
            if (items.Any(i => i.Name == itemData.Name)) throw new Autodesk.Revit.Exceptions.ArgumentException("An item named '" + itemData.Name + "' is already in the panel.");
            RibbonItem item = itemData is PushButtonData ? new PushButton((PushButtonData)itemData) : new RibbonItem(itemData);
            items.Add(item);
            return item;
        }
        public IList<RibbonItem> AddStackedItems(RibbonItemData item1, RibbonItemData item2) { return new List<RibbonItem> { AddItem(item1), AddItem(item2) }; }
        public IList<RibbonItem> GetItems() { return items.ToList(); }
    }

    public class UIControlledApplication
    {
        readonly Dictionary<Tab, List<RibbonPanel>> panels = new Dictionary<Tab, List<RibbonPanel>>();
        public UIControlledApplication(Application application) { ControlledApplication = application; }
        public Application ControlledApplication { get; }
        public RibbonPanel CreateRibbonPanel(Tab tab, string panelName)
        {
            List<RibbonPanel> list;
            if (!panels.TryGetValue(tab, out list)) panels[tab] = list = new List<RibbonPanel>();
            if (list.Any(p => p.Name == panelName)) throw new Autodesk.Revit.Exceptions.ArgumentException("A panel named '" + panelName + "' already exists.");
            RibbonPanel panel = new RibbonPanel(panelName);
            list.Add(panel);
            return panel;
        }
        public List<RibbonPanel> GetRibbonPanels(Tab tab) { List<RibbonPanel> list; return panels.TryGetValue(tab, out list) ? list.ToList() : new List<RibbonPanel>(); }
    }

    /// <summary>A task dialog keeps its texts; with no screen here, Show answers Close (closed without a choice).</summary>
    public class TaskDialog
    {
        public TaskDialog(string title) { Title = title; }
        public string Title { get; }
        public string MainInstruction { get; set; }
        public string MainContent { get; set; }
        public string ExpandedContent { get; set; }
        public TaskDialogResult Show() { return TaskDialogResult.Close; }
        public static TaskDialogResult Show(string title, string mainInstruction) { return new TaskDialog(title) { MainInstruction = mainInstruction }.Show(); }
    }
}

namespace Autodesk.Revit.UI.Selection
{
    public class Selection
    {
        readonly Document document;
        List<ElementId> ids = new List<ElementId>();
        internal Selection(Document document) { this.document = document; }
        public ICollection<ElementId> GetElementIds() { return ids.ToList(); }
        public void SetElementIds(ICollection<ElementId> elementIds)
        {
            if (elementIds.Any(id => document.GetElement(id) == null)) throw new Autodesk.Revit.Exceptions.ArgumentException("An element is not in the document.");
            ids = elementIds.ToList();
        }
    }
}

namespace Autodesk.Revit.UI.Events
{
    /// <summary>Arguments of Revit's idling event (the project only names the namespace).</summary>
    public class IdlingEventArgs : EventArgs { }
}
