/*
 * Loads a model-checker configuration from a local file, an http URL or an in-memory XmlDocument,
 * exposes it as bindable properties and a tree of headings, sections, checks and filters, and
 * writes that tree back out as XML. Reading goes constructor → SetFromXml → createChildStructure →
 * createCheck → createFilter. Writing mirrors it through GetXml → CreateXmlSection →
 * CreateXmlCheck → CreateXmlFilter. Files ending in ".mck" are decrypted on read and encrypted on
 * write with RDCrypt; ".xml" files are plain text. Read failures are not thrown: they leave
 * HasRead false and put the exception in ReadException, and property setters mark the instance
 * Dirty until a successful Save.
 */
using RDCryptLib;
using DORRENO.Revit.ModelChecker.MCCommon.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows.Controls;
using System.Windows.Media;
using System.Xml;
using System.Windows.Media.Imaging;
using System.Windows;
using static DORRENO.Revit.ModelChecker.MCCommon.UnitConverter;

namespace DORRENO.Revit.ModelChecker.MCCommon
{
    /// <summary>
    /// View model for one whole configuration; the debugger shows its FilePath.
    /// </summary>
    [DebuggerDisplay("Path: {FilePath}")]
    public class ConfigurationVM : ViewModel.NotifyBase
    {
        //Constants
        private const string modCode = "Cfg";

        //Properties
        private string _name = string.Empty;
        /// <summary>
        /// Setting a different name marks the configuration dirty and also notifies
        /// ConfigWindowTitle, since that title is built from this name.
        /// </summary>
        public string ConfigName
        {
            get
            {
                return _name;
            }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    Dirty = true;
                    OnPropertyChanged("ConfigName");
                    OnPropertyChanged("ConfigWindowTitle");
                }
            }
        }

        /// <summary>
        /// Derived from ConfigName on each read; SummaryTitle is built the same way but is not
        /// re-notified when the name changes.
        /// </summary>
        public string ConfigWindowTitle
        {
            get
            {
                return this.ConfigName + " | Configuration";
            }
        }

        public string SummaryTitle
        {
            get
            {
                return this.ConfigName + " | Settings Summary";
            }
        }

        private string _filePath;
        /// <summary>
        /// Only the path is tracked here; changing it does not set Dirty, and FileDisplay is
        /// re-notified because it depends on this value.
        /// </summary>
        public string FilePath
        {
            get
            {
                return _filePath;
            }
            set
            {
                if (_filePath != value)
                {
                    _filePath = value;
                    OnPropertyChanged("FilePath");
                    OnPropertyChanged("FileDisplay");
                }
            }
        }

        public string FileDisplay
        {
            get
            {
                // A configuration with no path, or one still located in the template folder, is
                // shown as unsaved so the user is steered toward saving a copy elsewhere.
                if (String.IsNullOrEmpty(_filePath) || sharedData.IsPathInTemplateFolder(_filePath)) { return "**Unsaved Configuration**"; }
                return _filePath;
            }
        }

        private string _iconPath = string.Empty;
        /// <summary>
        /// Changing the path also reloads MainIcon through LoadImage, so a bound image updates
        /// without a separate call.
        /// </summary>
        public string IconPath
        {
            get
            {
                return _iconPath;
            }
            set
            {
                if (_iconPath != value)
                {
                    _iconPath = value;
                    Dirty = true;
                    OnPropertyChanged("IconPath");
                    MainIcon = LoadImage(_iconPath);
                }
            }
        }

        private string _imagePath = string.Empty;
        /// <summary>
        /// Same pattern as IconPath: a new path marks the config dirty and reloads MainImage.
        /// </summary>
        public string ImagePath
        {
            get
            {
                return _imagePath;
            }
            set
            {
                if (_imagePath != value)
                {
                    _imagePath = value;
                    Dirty = true;
                    OnPropertyChanged("ImagePath");
                    MainImage = LoadImage(_imagePath);
                }
            }
        }

        private ImageSource _image;
        /// <summary>
        /// Holds the loaded image only; it is not saved, and setting it does not mark the
        /// configuration dirty.
        /// </summary>
        public ImageSource MainImage
        {
            get
            {
                return _image;
            }
            set
            {
                if (_image != value)
                {
                    _image = value;
                    OnPropertyChanged("MainImage");
                }
            }
        }

        private ImageSource _icon;
        public ImageSource MainIcon
        {
            get
            {
                return _icon;
            }
            set
            {
                if (_icon != value)
                {
                    _icon = value;
                    OnPropertyChanged("MainIcon");
                }
            }
        }

        private string _sampleModelPath = string.Empty;
        /// <summary>
        /// Stored and saved as plain text; nothing in this class opens the sample model.
        /// </summary>
        public string SampleModelPath
        {
            get { return _sampleModelPath; }
            set
            {
                if (_sampleModelPath != value)
                {

                    _sampleModelPath = value;
                    Dirty = true;
                    OnPropertyChanged("SampleModelPath");
                }
            }
        }

        private bool _allowRequired = true;
        /// <summary>
        /// Paired with DisallowRequired; both share _allowRequired, so each setter notifies both
        /// names to keep two-way bindings in step.
        /// </summary>
        public bool AllowRequired
        {
            get
            {
                return _allowRequired;
            }
            set
            {
                if (_allowRequired != value)
                {
                    _allowRequired = value;
                    Dirty = true;
                    OnPropertyChanged("AllowRequired");
                    OnPropertyChanged("DisallowRequired");
                }
            }
        }

        /// <summary>
        /// Inverse view of AllowRequired for bindings, such as a second radio button. Setting it to
        /// true when AllowRequired is true flips the flag to false.
        /// </summary>
        public bool DisallowRequired
        {
            get
            {
                return !_allowRequired;
            }
            set
            {
                // Equality here means the requested value would make the two properties disagree,
                // so a change is needed.
                if (_allowRequired == value)
                {
                    _allowRequired = !value;
                    Dirty = true;
                    OnPropertyChanged("AllowRequired");
                    OnPropertyChanged("DisallowRequired");
                }
            }
        }

        /// <summary>
        /// Top-level nodes of the configuration tree; filled by SetFromXml through AddHeading and
        /// walked by GetXml, selection and expansion.
        /// </summary>
        private ObservableCollection<HeadingVM> _headings = new ObservableCollection<HeadingVM>();
        public ObservableCollection<HeadingVM> Headings
        {
            get
            {
                return _headings;
            }
        }

        private bool _hasLoadedData;
		/// <summary>
		/// True only after a read and XML parse that raised no exception; every failure path sets
		/// it false together with ReadException.
		/// </summary>
		public bool HasRead
        {
            get
            {
                return _hasLoadedData;
            }
            set
                {
                _hasLoadedData = value;
                OnPropertyChanged("HasRead");
            }
        }

        private Exception _readExeption;
        /// <summary>
        /// Non-null after any failed read or parse. The constructors test it to decide whether to
        /// mark the load successful.
        /// </summary>
        public Exception ReadException
        {
            get
            {
                return _readExeption;
            }
            set
            {
                _readExeption = value;
                OnPropertyChanged("ReadException");
            }
        }

        /// <summary>
        /// Set by both constructors to three fixed check names; it is not assigned on the
        /// early-return failure paths of the file constructor.
        /// </summary>
        public List<string> CautionNames { get; set; }

        private bool _dialogMode = false;
        /// <summary>
        /// Plain flag with no change notification and no use inside this class.
        /// </summary>
        public bool DialogMode
        {
            get
            {
                return _dialogMode;
            }
            set
            {
                _dialogMode = value;
            }
        }

        /// <summary>
        /// Set by editing setters, cleared after a successful load or Save; it raises no change
        /// notification.
        /// </summary>
        public bool Dirty { get; set; }

        /// <summary>
        /// Computed from the IsSelected flags of the tree rather than stored, so it reflects
        /// whatever the child view models currently hold.
        /// </summary>
        public object SelectedObject
        {
            get
            {
                //if a heading is selected, return
                HeadingVM selectedHeading = Headings.Where(x => x.IsSelected).FirstOrDefault();
                if (selectedHeading != null)
                {
                    return selectedHeading;
                }

                //otherwise, search for any selected item
                object selectedItem = null;

                // When no heading is selected, headings are searched in order and the first
                // section that reports a selected item wins.
                foreach(HeadingVM hd in Headings)
                {
                    selectedItem = hd.Sections.Select(x => x.GetSelectedItem()).Where(x => x != null).FirstOrDefault();
                    if (selectedItem != null) { break; }
                }
                return selectedItem;
            }
            set
            {
                // The getter is re-evaluated for each test, so the current selection is cleared
                // before the new value is marked; setting null just clears the selection.
                if(SelectedObject != null)
                {
                    if(SelectedObject is HeadingVM)
                    {
                        (SelectedObject as HeadingVM).IsSelected = false;
                    }
                    else if(SelectedObject is SectionVM)
                    {
                        (SelectedObject as SectionVM).IsSelected = false;
                    }
                    else if (SelectedObject is CheckVM)
                    {
                        (SelectedObject as CheckVM).IsSelected = false;
                    }
                }

                // Only heading, section and check view models can be selected; any other value
                // leaves nothing selected.
                if (value is HeadingVM)
                {
                    (value as HeadingVM).IsSelected = true;
                }
                else if (value is SectionVM)
                {
                    (value as SectionVM).IsSelected = true;
                }
                else if (value is CheckVM)
                {
                    (value as CheckVM).IsSelected = true;
                }

                OnPropertyChanged("SelectedObject");
            }
        }

        /// <summary>
        /// Recomputes SelectedObject on each read; SelectionChanged is what tells bindings to
        /// re-read it.
        /// </summary>
        public bool HasSelection
        {
            get
            {
                return SelectedObject != null;
            }
        }



        //Constructor
        public ConfigurationVM(string filePath)
        {
            sharedData.Log.AddLine("Initializing Config with path: " + filePath, modCode, true);

            //first check the file type
            if (System.IO.Path.GetExtension(filePath).ToLower() != ".xml" && System.IO.Path.GetExtension(filePath) != ".mck")
            {
                // Only ".xml" (any case) and ".mck" are accepted; anything else fails before the
                // path is stored.
                HasRead = false;
                ReadException = new Exception("File type is not supported.");

                sharedData.Log.AddLine("Unsupported file type, returning error", modCode, true);
                return;
            }

            sharedData.Log.AddLine("Attempting File Read", modCode, true);
            //otherwise, continue
            _filePath = filePath;
            var fileText = string.Empty;

            // Any path starting with "http" is downloaded in full as text instead of being read
            // from disk.
            if (_filePath.StartsWith("http"))
            {
                try
                {
                    sharedData.Log.AddLine("Attempting HTTP download of contents", modCode, true);
                    // WebClient and the reader are disposed by the using blocks even when reading
                    // throws, and the catch then records the failure.
                    using (var client = new WebClient())
                    {
                        using (var reader = new StreamReader(client.OpenRead(_filePath)))
                        {
                            fileText = reader.ReadToEnd();
                        }
                    }
                    sharedData.Log.AddLine("File Contents read successfully", modCode, true);
                }
                catch (Exception ex)
                {
                    sharedData.Log.AddLine("Failed to read file contents:\r\n" + ex.ToString(), modCode, true);
                    this.ReadException = ex;
                    HasRead = false;
                    return;
                }
            }
            else if (System.IO.File.Exists(_filePath))
            {
                sharedData.Log.AddLine("Local file exists, attempting to read contents", modCode, true);
                try
                {
                    // Reads the whole file as text. If the path is neither http nor an existing
                    // file, fileText stays empty and LoadXml below fails into the parse catch.
                    fileText = System.IO.File.ReadAllText(_filePath);
                }
                catch (Exception ex)
                {
                    sharedData.Log.AddLine("Failed to read contents:\r\n" + ex.ToString(), modCode, true);
                    this.ReadException = ex;
                    HasRead = false;
                    return;
                }

                sharedData.Log.AddLine("File read successfully", modCode, true);
            }

            sharedData.Log.AddLine("Attempting to parse file contents into xml document", modCode, true);
            XmlDocument xDoc = new XmlDocument();
            // With no resolver, LoadXml does not fetch external DTDs or entities the text refers
            // to.
            xDoc.XmlResolver = null;
            string xmlString = string.Empty;

            try 
            {
                // ".mck" content is encrypted text and must be decrypted with the same fixed key
                // SaveToPath uses before it can be parsed.
                if (System.IO.Path.GetExtension(filePath) == ".mck")
                {
                    xmlString = RDCrypt.Decrypt(fileText, "YOUR-ENCRYPTION-KEY");
                }
                else {xmlString = fileText;}                

                // Throws for empty or malformed text, including a failed decrypt, and the catch
                // records that as the read error.
                xDoc.LoadXml(xmlString);
            }
            catch (Exception ex)
            {
                sharedData.Log.AddLine("Exception parsing xml:\r\n" + ex.ToString(), modCode, true);
                HasRead = false;
                ReadException = ex;
                return;
            }

            // SetFromXml catches its own errors and sets ReadException, so the second test is
            // needed to see whether populating succeeded.
            if (ReadException == null) { SetFromXml(xDoc);}
            // Populating went through the property setters, which set Dirty; it is reset here so a
            // freshly loaded file does not count as edited.
            if (ReadException == null) { HasRead = true; Dirty = false; }

            CautionNames = new List<string>();
            CautionNames.Add("Purge");
            CautionNames.Add("Views Hidden Elements");
            CautionNames.Add("Duplicate Modeled Elements");
            sharedData.Log.AddLine("Initialization Complete", modCode, true);
        }

        /// <summary>
        /// Builds the configuration from an already parsed document. No FilePath is set, so
        /// FileDisplay shows an unsaved configuration until Save is given a path.
        /// </summary>
        public ConfigurationVM(XmlDocument xDoc)
        {
            sharedData.Log.AddLine("Initializing config from xml document", modCode, true);
            SetFromXml(xDoc);

            // Same rule as the file constructor: success clears the Dirty flag raised while
            // populating.
            if (ReadException == null) { HasRead = true; Dirty = false; }

            CautionNames = new List<string>();
            CautionNames.Add("Purge");
            CautionNames.Add("Views Hidden Elements");
            CautionNames.Add("Duplicate Modeled Elements");
            sharedData.Log.AddLine("Initialization Complete", modCode, true);
        }

        /// <summary>
        /// With no filePath it writes back to FilePath; with one it saves to that path and adopts
        /// it as the new FilePath. Failures come back through exc with a false result.
        /// </summary>
        public bool Save(out Exception exc, string filePath = "")
        {
            // An empty string is the default, so calling Save(out exc) means save in place.
            if (string.IsNullOrEmpty(filePath))
            {
                //Save to the original file path.
                if (SaveToPath(out exc, this.FilePath)) 
                {
                    Dirty = false;
                    return true;
                }
            }
            else
            {
                if(SaveToPath(out exc, filePath))
                {
                    // The path is switched only after the write succeeds, so a failed Save As
                    // keeps the old path; _filePath is set directly and both notifications are
                    // raised here.
                    _filePath = filePath;
                    this.OnPropertyChanged("FilePath");
                    this.OnPropertyChanged("FileDisplay");
                    Dirty = false;
                    return true;
                }
            }

            // Reached only when SaveToPath failed; exc then holds its exception and Dirty is left
            // unchanged.
            return false;
        }

        /// <summary>
        /// Writes a copy whose Icon and Image attributes hold only file names, then restores the
        /// full paths. FilePath and the return value come from the single SaveToPath call.
        /// </summary>
        public bool ExportToClient(out Exception exc, string filePath)
        {
            //save current paths
            string curIconPath = IconPath;
            string curImagePath = ImagePath;

            //just save the file names
            try
            {
                // GetFileName throws on invalid path characters; the catch keeps the full path in
                // that case. For example, "C:\Assets\logo.png" becomes "logo.png".
                IconPath = System.IO.Path.GetFileName(IconPath);
            }
            catch { }

            try
            {
                ImagePath = System.IO.Path.GetFileName(ImagePath);
            }
            catch { }

            //save to the export path
            bool result = SaveToPath(out exc, filePath);

            //return to current paths
            IconPath = curIconPath;
            // Restoring goes through the setters, so both images are reloaded from the full paths
            // and the configuration is marked dirty.
            ImagePath = curImagePath;

            return result;
        }

        /// <summary>
        /// Linear search by exact, case-sensitive HeadingText; returns the first match, or null
        /// when none matches.
        /// </summary>
        public HeadingVM GetHeading(string HText)
        {
            foreach(HeadingVM h in this.Headings)
            {
                if(h.HeadingText == HText)
                {
                    return h;
                }
            }

            return null;
        }

        /// <summary>
        /// Builds a new list on every read from the headings whose SummarySections are not empty;
        /// no change notification is raised for it.
        /// </summary>
        public List<HeadingVM> SummaryHeadings 
        {
            get
            {
                return Headings.Where(h => h.SummarySections.Count > 0).ToList();
            }
        }

        /// <summary>
        /// Like SummaryHeadings but keyed on ActiveSections, so headings with no active sections
        /// are left out.
        /// </summary>
        public List<HeadingVM> ActiveHeadings
        {
            get
            {
                return Headings.Where(h => h.ActiveSections.Count > 0).ToList();
            }
        }

        /// <summary>
        /// Adds to the backing collection, which notifies its own bindings, and also raises
        /// Headings for bindings to the property itself.
        /// </summary>
        public void AddHeading(HeadingVM h)
        {
            this._headings.Add(h);
            OnPropertyChanged("Headings");
        }

        /// <summary>
        /// The three flags choose which levels change: heading primary expansion, and section
        /// primary and secondary expansion, which SetExpansionSectionAndChildren applies through
        /// the whole subsection tree.
        /// </summary>
        public void SetGlobalExpansion(bool Expand, bool setHeadings, bool setPrimary, bool setSecondary)
        {
            foreach(HeadingVM hd in Headings)
            {
                if (setHeadings) { hd.IsExpandedPrimary = Expand; }       

                foreach(SectionVM sc in hd.Sections)
                {
                    SetExpansionSectionAndChildren(sc, Expand, setPrimary, setSecondary);
                }
            }
            
        }

        /// <summary>
        /// SelectedObject and HasSelection are computed, so they cannot notify by themselves; this
        /// raises both so bindings refresh after any child's selection changes.
        /// </summary>
        public void SelectionChanged()
        {
            this.OnPropertyChanged("SelectedObject");
            this.OnPropertyChanged("HasSelection");
        }

        /// <summary>
        /// Fills this instance from the document. Errors are not rethrown; any exception leaves
        /// HasRead false and sets ReadException, and headings added before the failure remain in
        /// Headings.
        /// </summary>
        private void SetFromXml(XmlDocument xDoc)
        {
            try
            {
                //Get root/config info
                sharedData.Log.AddLine("Setting data from xml document, checking root and attributes", modCode, true);

                // The root element is expected to be the last top-level node, after any XML
                // declaration, which matches the layout GetXml writes.
                XmlNode rootNode = xDoc.LastChild;

                // Missing root attributes keep their defaults; a present but non-boolean
                // AllowRequired throws and fails the whole read.
                if(rootNode.Attributes["AllowRequired"] != null){ AllowRequired = Boolean.Parse(rootNode.Attributes["AllowRequired"].Value);}

                if (rootNode.Attributes["Name"] != null) { ConfigName = rootNode.Attributes["Name"].Value; }

                if(rootNode.Attributes["Icon"] != null) { IconPath = rootNode.Attributes["Icon"].Value; }

                if(rootNode.Attributes["Image"] != null) { ImagePath = rootNode.Attributes["Image"].Value; }

                if(rootNode.Attributes["SampleModel"] != null) { SampleModelPath = rootNode.Attributes["SampleModel"].Value; }

                //Get headings
                sharedData.Log.AddLine("Getting headings", modCode, true);

                // Heading elements are found by tag anywhere in the document, not only as direct
                // children of the root.
                XmlNodeList hdList = xDoc.GetElementsByTagName("Heading");
                foreach (XmlNode hd in hdList)
                {
                    sharedData.Log.AddLine("Parsing Heading Node", modCode, true);
                    //initialize
                    HeadingVM h = new HeadingVM(hd.Attributes["HeadingText"].Value, this);
                    if (hd.Attributes["Description"] != null) { h.Description = hd.Attributes["Description"].Value; }

                    // Every child of a heading is parsed as a section regardless of its element
                    // name.
                    foreach (XmlNode cnd in hd.ChildNodes)
                    {
                        h.AddSection(createChildStructure(cnd, h));
                    }

                    //add heading to collection
                    sharedData.Log.AddLine("Adding constructed heading '" + h.HeadingText + "'", modCode, true);
                    // Added in document order, which is also the order GetXml writes them back.
                    AddHeading(h);
                }
            }
            catch (Exception ex)
            {
                // One bad value anywhere in the tree, such as an unknown enum name, stops parsing
                // here and records the exception.
                sharedData.Log.AddLine("Exception setting data from xml document:\r\n" + ex.ToString(), modCode, true);
                HasRead = false;
                ReadException = ex;               
            }

        }

        /// <summary>
        /// Builds one section and, recursively, its nested sections and checks. Child sections keep
        /// the same heading as the parent even when nested deeply.
        /// </summary>
        private SectionVM createChildStructure(XmlNode nd, HeadingVM hd)
        {
            sharedData.Log.AddLine("Creating Child structure from Node", modCode, true);

            SectionVM sc = new SectionVM(hd);

            sharedData.Log.AddLine("Checking attribute values", modCode, true);
            // Unknown attributes are ignored, so extra attributes in a file do not break loading.
            foreach(XmlAttribute atr in nd.Attributes)
            {
                switch (atr.Name)
                {
                    case "SectionName":
                        sc.Name = atr.Value;
                        break;
                    case "Title":
                        sc.Title = atr.Value;
                        break;
                    case "IsChecked":
                        // When the text is not "true" or "false" in any casing, TryParse sets
                        // isChecked to false, so only a valid "true" leaves the section checked.
                        bool isChecked = true;
                        bool.TryParse(atr.Value, out isChecked);
                        sc.IsChecked = isChecked;
                        break;
                    case "Description":
                        sc.Description = atr.Value;
                        break;
                }
            }

            sharedData.Log.AddLine("Checking Substructure", modCode, true);
            // Only "Section" and "Check" child elements are used; other element names are skipped.
            foreach(XmlNode cnd in nd.ChildNodes)
            {
                switch (cnd.Name)
                {
                    case "Section":
                        sharedData.Log.AddLine("Parsing section node", modCode, true);
                        sc.AddSection(createChildStructure(cnd, hd));
                        break;
                    case "Check":
                        sharedData.Log.AddLine("Parsing check node", modCode, true);
                        sc.AddCheck(createCheck(cnd, sc));
                        break;
                }
            }
            sharedData.Log.AddLine("Returning constructed section '" + sc.NameTitleText + "'", modCode, true);
            return sc;
        }
        
        /// <summary>
        /// The parent is either a CheckVM, for an option nested under a check, or a SectionVM; any
        /// other type fails the cast and therefore the read.
        /// </summary>
        private CheckVM createCheck(XmlNode nd, object parent)
        {
            sharedData.Log.AddLine("Creating a check", modCode, true);

            CheckVM ck = new CheckVM(this);

            sharedData.Log.AddLine("Setting parent", modCode, true);

            if(parent is CheckVM)
            {
                ck.ParentCheck = (CheckVM)parent;
            }
            else
            {
                ck.ParentSection = (SectionVM)parent;
            }

            sharedData.Log.AddLine("Setting Attribute Values", modCode, true);

            foreach (XmlAttribute atr in nd.Attributes)
            {
                switch (atr.Name)
                {
                    case "CheckName":
                        ck.Name = atr.Value;
                        break;
                    case "IsModelCheck":
                        // Boolean.Parse and Enum.Parse throw on unknown text, unlike the TryParse
                        // cases below, so a bad value here fails the whole load.
                        ck.IsModelCheck = Boolean.Parse(atr.Value);
                        break;
                    case "Description":
                        ck.Description = atr.Value;
                        break;
                    case "ShowList":
                        ck.ShowList = Boolean.Parse(atr.Value);
                        break;
                    case "FailureMessage":
                        ck.FailureMessage = atr.Value;
                        break;
                    case "FailureCondition":
                        ck.FailureCondition = (CheckVM.FailureConditions)Enum.Parse(typeof(CheckVM.FailureConditions), atr.Value);
                        break;
                    case "CheckType":
                        // The type name is parsed, then matched against the check's own option
                        // list; if no option has that type, SelectedCheck becomes null.
                        CheckVM.CheckTypes typ = (CheckVM.CheckTypes)Enum.Parse(typeof(CheckVM.CheckTypes), atr.Value);
                        ck.SelectedCheck = ck.CheckTypeOptions.Where(x => x.CheckType == typ).FirstOrDefault();
                        break;
                    case "IsRequired":
                        // As with IsChecked, unparsable text yields false, which is also the
                        // default here.
                        bool isRequired = false;
                        bool.TryParse(atr.Value, out isRequired);
                        ck.IsRequired = isRequired;
                        break;
                    case "IsChecked":
                        bool isChecked = true;
                        bool.TryParse(atr.Value, out isChecked);
                        ck.IsChecked = isChecked;
                        break;
                }
            }
            // Attributes are applied in document order and CreateXmlCheck writes Description
            // before CheckType, so reapplying it after the loop lets the stored text win over
            // anything set by later attributes.
            if (nd.Attributes["Description"] != null) { ck.Description = nd.Attributes["Description"].Value; } //the check type set its own description

            sharedData.Log.AddLine("Checking substructure", modCode, true);
            foreach (XmlNode cnd in nd.ChildNodes)
            {
                switch (cnd.Name)
                {
                    case "Check":
                        ck.AddOption(createCheck(cnd, ck));
                        break;
                    case "Filter":
                        ck.Filters.Add(createFilter(cnd, ck));
                        break;
                }
            }

            // Files that record IsInitialized use it directly; otherwise it is inferred from
            // content.
            var initAttr = nd.Attributes["IsInitialized"];
            if(initAttr != null)
            {
                ck.IsInitialized = Boolean.Parse(initAttr.Value);
            }
            else
            {
                // For example, a check with no name, no description, no filters and IsModelCheck
                // false counts as uninitialized, while any one of those present marks it
                // initialized.
                ck.IsInitialized = ck.IsModelCheck || ck.Filters.Count > 0 || !string.IsNullOrEmpty(ck.Name) || !string.IsNullOrEmpty(ck.Description);
            }

            sharedData.Log.AddLine("Returning constructed check '" + ck.Name + "'", modCode, true);
            return ck;
        }

        /// <summary>
        /// Reads one filter's attributes; unknown attributes are ignored and any invalid enum text
        /// throws.
        /// </summary>
        private FilterVM createFilter(XmlNode nd, CheckVM parent)
        {
            sharedData.Log.AddLine("Creating Filter", modCode, true);

            FilterVM f = new FilterVM(parent);
            
            sharedData.Log.AddLine("Parsing Attributes", modCode, true);

            foreach (XmlAttribute atr in nd.Attributes)
            {
                switch (atr.Name)
                {
                    case "Operator":
                        f.Operator = (FilterVM.Operators)Enum.Parse(typeof(FilterVM.Operators), atr.Value);
                        break;
                    case "Category":
                        // These two spellings are mapped to current category names before
                        // Enum.Parse; continue moves to the next attribute so Enum.Parse is not
                        // run on the old text.
                        if(atr.Value == "Heirarchy") { f.Category = FilterVM.Categories.TypeOrInstance; continue; }
                        if(atr.Value == "SystemType") { f.Category = FilterVM.Categories.APIType; continue; }
                        f.Category = (FilterVM.Categories)Enum.Parse(typeof(FilterVM.Categories), atr.Value);
                        break;
                    case "Property":
                        f.Property = atr.Value;
                        break;
                    case "Condition":
                        f.Condition = (FilterVM.Conditions)Enum.Parse(typeof(FilterVM.Conditions), atr.Value);
                        break;
                    case "Value":
                        f.Value = atr.Value;
                        break;
                    case "Unit":
                        // Parsed by type name, so the stored text must match a member of the enum
                        // exactly, case included.
                        f.Unit = (UnitConverter.Units)Enum.Parse(typeof(Units), atr.Value);
                        break;
                    case "UnitClass":
                        f.UnitClass = (UnitConverter.UnitClasses)Enum.Parse(typeof(UnitClasses), atr.Value);
                        break;
                    case "FieldTitle":
                        f.FieldTitle = atr.Value;
                        break;
                    case "UserDefined":
                        f.FieldIsUserDefined = Boolean.Parse(atr.Value);
                        break;
                    case "Validation":
                        f.Validation = (FilterVM.ValidationTypes)Enum.Parse(typeof(FilterVM.ValidationTypes), atr.Value);
                        break;
                }
            }

			

            sharedData.Log.AddLine("Returning constructed filter", modCode, true);
            return f;
        }

        /// <summary>
        /// Builds the full tree as a new document: the declaration, then an MCSettings root with
        /// Heading children, each holding nested Section, Check and Filter elements.
        /// </summary>
        public XmlDocument GetXml()
        {
            sharedData.Log.AddLine("Creating XML Document", modCode, true);

            XmlDocument xDoc = new XmlDocument();
            // The declaration is appended before the root, so the root ends up as LastChild, which
            // is the node SetFromXml reads.
            XmlDeclaration xdecl = xDoc.CreateXmlDeclaration("1.0", "UTF-8", "yes");
            xDoc.AppendChild(xdecl);

            sharedData.Log.AddLine("Creating Root Node", modCode, true);

            // Every root attribute is written even when its value is empty, so a reload sets each
            // one explicitly.
            XmlNode newRoot = xDoc.CreateElement("MCSettings");

            XmlAttribute newAllowRequired = xDoc.CreateAttribute("AllowRequired");
            newAllowRequired.Value = AllowRequired.ToString();
            newRoot.Attributes.Append(newAllowRequired);

            XmlAttribute newName = xDoc.CreateAttribute("Name");
            newName.Value = ConfigName;
            newRoot.Attributes.Append(newName);

            XmlAttribute iconPath = xDoc.CreateAttribute("Icon");
            iconPath.Value = IconPath;
            newRoot.Attributes.Append(iconPath);

            XmlAttribute imagePath = xDoc.CreateAttribute("Image");
            imagePath.Value = ImagePath;
            newRoot.Attributes.Append(imagePath);

            XmlAttribute sampleModelPath = xDoc.CreateAttribute("SampleModel");
            sampleModelPath.Value = SampleModelPath;
            newRoot.Attributes.Append(sampleModelPath);

            sharedData.Log.AddLine("Creating Headings", modCode, true);

            foreach (HeadingVM vm in Headings)
            {
                sharedData.Log.AddLine("Creating Heading '" + vm.HeadingText + "'", modCode, true);

                XmlNode nHead = xDoc.CreateElement("Heading");

                XmlAttribute nHT = xDoc.CreateAttribute("HeadingText");
                nHT.Value = vm.HeadingText;
                nHead.Attributes.Append(nHT);

                XmlAttribute nDesc = xDoc.CreateAttribute("Description");
                nDesc.Value = vm.Description;
                nHead.Attributes.Append(nDesc);

                newRoot.AppendChild(nHead);

                // Sections are appended after the heading is already attached to the root; order
                // within the heading follows the Sections collection.
                foreach (SectionVM scn in vm.Sections)
                {
                    nHead.AppendChild(CreateXmlSection(scn, xDoc));
                }
            }

            // The root is attached only after all its children are built.
            xDoc.AppendChild(newRoot);

            sharedData.Log.AddLine("Returning constructed document", modCode, true);
            return xDoc;
        }

        /// <summary>
        /// Recursive writer for a section: its four attributes, then all subsections before all
        /// checks. Reading accepts both element kinds in any order.
        /// </summary>
        private XmlNode CreateXmlSection(SectionVM sc, XmlDocument xDoc)
        {
            sharedData.Log.AddLine("Creating xml node for section '" + sc.NameTitleText + "'", modCode, true);

            XmlNode scn = xDoc.CreateElement("Section");

            XmlAttribute nName = xDoc.CreateAttribute("SectionName");
            nName.Value = sc.Name;
            scn.Attributes.Append(nName);

            XmlAttribute nTitle = xDoc.CreateAttribute("Title");
            nTitle.Value = sc.Title;
            scn.Attributes.Append(nTitle);

            XmlAttribute nChk = xDoc.CreateAttribute("IsChecked");
            nChk.Value = sc.IsChecked.ToString();
            scn.Attributes.Append(nChk);

            XmlAttribute nDesc = xDoc.CreateAttribute("Description");
            nDesc.Value = sc.Description;
            scn.Attributes.Append(nDesc);

            // Subsections recurse through this same method, so any nesting depth is written.
            foreach(SectionVM subScn in sc.SubSections)
            {
                scn.AppendChild(CreateXmlSection(subScn, xDoc));
            }

            foreach(CheckVM ck in sc.Checks)
            {
                scn.AppendChild(CreateXmlCheck(ck, xDoc));
            }

            sharedData.Log.AddLine("Finished section '" + sc.NameTitleText + "', returning", modCode, true);
            return scn;
        }

        /// <summary>
        /// Writes every check attribute, including IsInitialized, so a reload takes the stored flag
        /// rather than inferring it.
        /// </summary>
        private XmlNode CreateXmlCheck(CheckVM ck, XmlDocument xDoc)
        {
            sharedData.Log.AddLine("Creating xml node for check '" + ck.Name + "'", modCode, true);

            XmlNode nck = xDoc.CreateElement("Check");

            XmlAttribute nName = xDoc.CreateAttribute("CheckName");
            nName.Value = ck.Name;
            nck.Attributes.Append(nName);

            XmlAttribute nIsModelCheck = xDoc.CreateAttribute("IsModelCheck");
            nIsModelCheck.Value = ck.IsModelCheck.ToString();
            nck.Attributes.Append(nIsModelCheck);

            XmlAttribute nDesc = xDoc.CreateAttribute("Description");
            nDesc.Value = ck.Description;
            nck.Attributes.Append(nDesc);

            XmlAttribute nShow = xDoc.CreateAttribute("ShowList");
            nShow.Value = ck.ShowList.ToString();
            nck.Attributes.Append(nShow);

            XmlAttribute nFM = xDoc.CreateAttribute("FailureMessage");
            nFM.Value = ck.FailureMessage;
            nck.Attributes.Append(nFM);

            XmlAttribute nFC = xDoc.CreateAttribute("FailureCondition");
            nFC.Value = ck.FailureCondition.ToString();
            nck.Attributes.Append(nFC);

            XmlAttribute nCT = xDoc.CreateAttribute("CheckType");
            // Only the selected option's CheckType enum name is stored; createCheck turns it back
            // into an option by matching that type.
            nCT.Value = ck.SelectedCheck.CheckType.ToString();
            nck.Attributes.Append(nCT);

            XmlAttribute nIsReq = xDoc.CreateAttribute("IsRequired");
            nIsReq.Value = ck.IsRequired.ToString();
            nck.Attributes.Append(nIsReq);

            XmlAttribute nIsChk = xDoc.CreateAttribute("IsChecked");
            nIsChk.Value = ck.IsChecked.ToString();
            nck.Attributes.Append(nIsChk);

            XmlAttribute nIsInit = xDoc.CreateAttribute("IsInitialized");
            nIsInit.Value = ck.IsInitialized.ToString();
            nck.Attributes.Append(nIsInit);

            // Option checks are nested as child Check elements, which createCheck reads back with
            // this check as their parent.
            foreach (CheckVM sck in ck.Options)
            {
                nck.AppendChild(CreateXmlCheck(sck, xDoc));
            }

            // Filters come after options; createCheck tells them apart by element name, not
            // position.
            foreach (FilterVM flt in ck.Filters)
            {
                nck.AppendChild(CreateXmlFilter(flt, xDoc));
            }

            sharedData.Log.AddLine("Completed check '" + ck.Name + "', returning", modCode, true);
            return nck;
        }

        /// <summary>
        /// Writes all ten filter attributes with enums as their member names, which createFilter
        /// parses back with Enum.Parse.
        /// </summary>
        private XmlNode CreateXmlFilter(FilterVM flt, XmlDocument xDoc)
        {
            sharedData.Log.AddLine("Creating xml node for filter", modCode, true);

            XmlNode fNode = xDoc.CreateElement("Filter");

            XmlAttribute nOp = xDoc.CreateAttribute("Operator");
            nOp.Value = flt.Operator.ToString();
            fNode.Attributes.Append(nOp);

            XmlAttribute nCategory = xDoc.CreateAttribute("Category");
            nCategory.Value = flt.Category.ToString();
            fNode.Attributes.Append(nCategory);

            XmlAttribute nProp = xDoc.CreateAttribute("Property");
            nProp.Value = flt.Property;
            fNode.Attributes.Append(nProp);

            XmlAttribute nCon = xDoc.CreateAttribute("Condition");
            nCon.Value = flt.Condition.ToString();
            fNode.Attributes.Append(nCon);

            XmlAttribute nVal = xDoc.CreateAttribute("Value");
            nVal.Value = flt.Value;
            fNode.Attributes.Append(nVal);

            XmlAttribute nU = xDoc.CreateAttribute("Unit");
            nU.Value = flt.Unit.ToString();
            fNode.Attributes.Append(nU);

            XmlAttribute nUC = xDoc.CreateAttribute("UnitClass");
            nUC.Value = flt.UnitClass.ToString();
            fNode.Attributes.Append(nUC);

            XmlAttribute nFT = xDoc.CreateAttribute("FieldTitle");
            nFT.Value = flt.FieldTitle;
            fNode.Attributes.Append(nFT);

            XmlAttribute nUD = xDoc.CreateAttribute("UserDefined");
            nUD.Value = flt.FieldIsUserDefined.ToString();
            fNode.Attributes.Append(nUD);

            XmlAttribute nVt = xDoc.CreateAttribute("Validation");
            nVt.Value = flt.Validation.ToString();
            fNode.Attributes.Append(nVt);

            sharedData.Log.AddLine("Constructed filter node, returning", modCode, true);

            return fNode;
        }
        
        /// <summary>
        /// Recursive walk that applies the chosen expansion flags to a section and every subsection
        /// below it; checks are not touched.
        /// </summary>
        private void SetExpansionSectionAndChildren(SectionVM sc, bool expand, bool setPrimary, bool setSecondary)
        {
            if (setPrimary) { sc.IsExpandedPrimary = expand; }
            if (setSecondary) { sc.IsExpandedSecondary = expand; }

            foreach(SectionVM subSc in sc.SubSections)
            {
                SetExpansionSectionAndChildren(subSc, expand, setPrimary, setSecondary);
            }
        }

        /// <summary>
        /// Serializes the current state and writes it. The extension decides the format, and
        /// exceptions are caught and returned through exc rather than thrown.
        /// </summary>
        private bool SaveToPath(out Exception exc, string filePath)
        {
            sharedData.Log.AddLine("Saving to path '" + filePath + "'", modCode, true);
            // Built before the try, so an exception while building the document is not caught
            // here.
            XmlDocument xDoc = GetXml();
            exc = null;
            try
            {
                sharedData.Log.AddLine("Getting final save string", modCode, true);

                // Exact, case-sensitive match: only ".mck" is encrypted, and any other extension
                // is written as plain XML.
                if (Path.GetExtension(filePath) == ".mck")
                {
                    // Encrypts the serialized XML text with the same key the constructor uses to
                    // decrypt, then overwrites the file.
                    File.WriteAllText(filePath, RDCrypt.Encrypt(xDoc.OuterXml, "YOUR-ENCRYPTION-KEY"));
                }
                else
                {
                    // XmlDocument.Save writes the declaration and the tree, replacing any existing
                    // file at the path.
                    xDoc.Save(filePath);
                }
                
                sharedData.Log.AddLine("Save Successful", modCode, true);
                return true;
            }
            catch(Exception ex)
            {
                exc = ex;
                sharedData.Log.AddLine("Exception saving file:\r\n" + ex.ToString(), modCode, true);
                return false;
            }
        }
        
        /// <summary>
        /// Returns an image for the given path, or null when it cannot be built. Existing files and
        /// http URLs are used directly; anything else is looked up by file name in the template
        /// folder.
        /// </summary>
        private ImageSource LoadImage(string storedPath)
        {
            ImageSource image = null;
            // An http path is passed straight to BitmapImage without checking it exists; a failed
            // load returns null.
            if (File.Exists(storedPath) || storedPath.StartsWith("http"))
            {
                try
                {
                    image = new System.Windows.Media.Imaging.BitmapImage(new Uri(storedPath, UriKind.RelativeOrAbsolute));
                }
                catch
                {
                    image = null;
                }
            }
            else
            {
                // Starts as ImagePath and is replaced by the file-name part of storedPath; for
                // example, a missing "D:\Old\logo.png" becomes TemplateFolder\logo.png.
                string pathToFind = ImagePath;
                try
                {
                    pathToFind = Path.GetFileName(storedPath);
                }
                catch
                {
                }

                try
                {
                    // If that combined path is invalid the catch returns null; a file that does
                    // not exist may still produce an image object that never shows a picture.
                    var fullPath = Path.Combine(sharedData.SetupInfo.TemplateFolder, pathToFind);
                    image = new BitmapImage(new Uri(fullPath, UriKind.RelativeOrAbsolute));
                }
                catch
                {
                    image = null;
                }
            }

            return image;
        }
    }
}
