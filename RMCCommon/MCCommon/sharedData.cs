/*
 * Static shared state and helpers for the model checker. It holds UI label constants, result
 * message templates and the CheckResults enum. It loads lookup lists from embedded resource files
 * on first use and caches them. It also reads setup and user settings, turns filter conditions
 * into short or long text, tests whether a local or HTTP file exists, creates the logger, and runs
 * the registration and update prompts at startup.
 */
using System.Linq;
using System.Windows;
using System.Reflection;
using System.Net;
using System.IO;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using DORRENO.Common.CMI.StartupTools.Registration;
using Lumberjack;
using DORRENO.Common.CMI.StartupTools.Updates;
using DORRENO.Revit.ModelChecker.MCCommon.ViewModel;

namespace DORRENO.Revit.ModelChecker.MCCommon
{
	public static class sharedData
	{
		public const string NameConfig = "Configure";
		/// <summary>
		/// The "\n" breaks these labels over two lines.
		/// </summary>
		public const string NameRun = "Run\nCheck";
		public const string NameReport = "View Last\nReport";
		public const string NameHelp = "Help";
		public const string NameAbout = "About";
		public const string NameSample = "Open\nSample Model";

		public const string RCID = "d90ab541-436c-400b-bf2a-c7b006cd3948";
		public const string FileExtension = ".mck";

		/// <summary>
		/// Starred tokens such as *ElementType* mark spots in these message templates that are
		/// meant to be replaced with a value.
		/// </summary>
		public const string txtUnplaced = "*ElementType* is defined but is unplaced.";
		public const string txtUnenclosed = "*ElementType* is unenclosed.";
		public const string txtRedundant = "*ElementType* is redundant.";
		public const string txtDuplicate = "*ElementType* number is duplicated.";
		public const string txtGeneric = "*ElementType* is generic.";
		public const string txtFireRating = "Fire rating parameter is blank.";
		public const string txtMark = "Mark parameter is blank.";
		public const string txtTypeMark = "Type Mark parameter is blank.";
		public const string txtAssemblyCode = "Assembly code parameter is blank.";
		public const string txtPlaced = "There are no *ElementType*s placed in the model.";
		public const string txtPlacedArchSpecialties = "There are no Specialty Equipment or Generic Model families placed in the model with an assembly code beginning with 'C10302'.";
		public const string txtWallHeight = "Wall height of *WallHeight* is below the minimum height of *MinHeight*.";
		public const string txtClgBasic = "Ceiling is basic (0 thickness).";
		public const string txtClgNoOffset = "Ceiling has 0 offset from level";
		public const string txtFurnNoModel = "Model parameter is blank.";
		public const string txtFurnNoManuf = "Manufacturer parameter is blank.";
		public const string txtFurnNotInSpace = "Furniture is not in a room or space.";
		public const string txtMinDiameter = "Diameter of *Diameter* is below the minimum diameter of *MinDiameter*";
		public const string txtFPSprinklers = "There are no sprinklers placed in the project.";
		public const string txtPipeNoSystem = "Pipe could not be check properly as system type is 'Undefined'.  This is likely because the pipe was upgraded from a pre-2012 release of Revit; please make sure all pipes have a system classification defined.";
		public const string txtInPlaceWall = "Wall is in-place; please manually verify minimum height.";
		public const string txtInPlaceCeilingLevel = "Ceiling is in-place; please manually verify level offset.";
		public const string txtDuplicateInst = "Instance is a duplicate, another identical instance was found in the same location.";
		public const string txtSchedule = "No *ScheduleType* schedule exists in the project.";
		public const string txtViewParam = "The 'View Purpose' parameter does not exist or is not applied to views in the project.";
		public const string txtViewParamBlank = "The 'View Purpose' parameter is not set.";

		/// <summary>
		/// UC_Report assigns these values to its visibility converters.
		/// </summary>
		public enum CheckResults { Pass, Fail, Error, Report }

		/// <summary>
		/// Caches that stay null until their property is first read. _categories is shared by
		/// BuiltInCategoryValues and CategoryDataObjects.
		/// </summary>
		private static List<string> _bips;
		private static List<string> _structuralTypes;
		private static List<CategoryData> _categories;

		/// <summary>
		/// Falls back to "Model Checker" when the setup's product name is null or empty.
		/// </summary>
		public static string NamePanel
		{ get
		{
			if (string.IsNullOrEmpty(SetupInfo.ProductName))
				return "Model Checker";
			return SetupInfo.ProductName;
		} }

		/// <summary>
		/// Returns false for a null or empty path, and also when StartsWith throws, for example
		/// when TemplateFolder is null. The comparison is case-sensitive.
		/// </summary>
		public static bool IsPathInTemplateFolder(string filePath)
		{
			if (string.IsNullOrEmpty(filePath))
				return false;

			try
			{
				return filePath.StartsWith(SetupInfo.TemplateFolder);
			}
			catch
			{
				return false;
			}
		}

		#region Setup-Level Variables
		private static SetupData _setup = new SetupData();
		public static SetupData SetupInfo { get { return _setup; } }
		#endregion

		#region App-Level Variables
		public static bool UseMetric
		{
			get { return Properties.Settings.Default.UseMetric; }
			set { Properties.Settings.Default.UseMetric = value; }
		}

		public static FilterVM CurrentFilter { get; set; }

		/// <summary>
		/// Builds a new list on every read, holding only the non-empty BIC values of the cached
		/// categories.
		/// </summary>
		public static List<string> BuiltInCategoryValues
		{
			get
			{
				if (_categories == null)
					_categories = GetCategories();

					return _categories.Where(x => !string.IsNullOrEmpty(x.BICValue)).Select(x => x.BICValue).ToList();

			}
		}

		/// <summary>
		/// Loaded once from the embedded resource. The same list instance is then returned on every
		/// read, so changes a caller makes are seen by later readers.
		/// </summary>
		public static List<string> BuiltInParameterValues
		{
			get
			{
				if (_bips == null)
					_bips = GetValuesFromEmbeddedTxt("DORRENO.Revit.ModelChecker.MCCommon.BIPs.txt");
				return _bips;
			}
		}

		public static List<string> StructuralTypeValues
		{
			get
			{
				if (_structuralTypes == null)
					_structuralTypes = GetValuesFromEmbeddedTxt("DORRENO.Revit.ModelChecker.MCCommon.StructuralTypes.txt");
				return _structuralTypes;
			}
		}

		public static List<CategoryData> CategoryDataObjects
		{
			get
			{
				if (_categories == null)
					_categories = GetCategories();

				return _categories;
			}
		}

		public static Logger Log { get; set; }

		/// <summary>
		/// A folder named "Model Checker for Revit" inside an "Autodesk" folder under the user's
		/// roaming application data folder. The Logs folder is placed beneath it.
		/// </summary>
		public static string BaseFolder
		{
			get
			{
				return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Autodesk", "Model Checker for Revit");
			}
		}

		public static string HtmlExportLocation { get; set; }

		/// <summary>
		/// Set only when an update window is actually shown, so later startups in the same process
		/// skip the update check. If no new builds were found, the check runs again next time.
		/// </summary>
		private static bool _UpdatesDialogGiven = false;
		#endregion

		/// <summary>
		/// Puts a space before every character that equals its own uppercase form, then trims the
		/// result. For example, "GreaterOrEqual" becomes " Greater Or Equal" and then "Greater Or
		/// Equal". Digits and spaces also count as uppercase here, so "Has2" becomes "Has 2".
		/// </summary>
		public static string ExpandByCapitals(this string orString)
		{
			string str = string.Empty;
			for (int i = 0; i < orString.Length; i++)
			{
				char c = orString[i];
				if (c.ToString() == c.ToString().ToUpper())
					str += " " + c.ToString();
				else
					str += c.ToString();

			}
			return str.Trim();
		}

		/// <summary>
		/// Gives symbols for the comparison conditions. Every other condition falls back to its
		/// spaced enum name, so DoesNotContain shows as "Does Not Contain".
		/// </summary>
		public static string GetConditionDisplay(this FilterVM.Conditions cnd)
		{
			switch (cnd)
			{
				case (FilterVM.Conditions.Equal):
					return "=";
				case FilterVM.Conditions.GreaterOrEqual:
					return ">=";
				case FilterVM.Conditions.GreaterThan:
					return ">";
				case FilterVM.Conditions.LessOrEqual:
					return "<=";
				case FilterVM.Conditions.LessThan:
					return "<";
				case FilterVM.Conditions.NotEqual:
					return "≠";
				default:
					return ExpandByCapitals(cnd.ToString());
			}
		}

		/// <summary>
		/// isHostParameterFilter changes the wording only for MatchesParameter and
		/// DoesNotMatchParameter. Conditions with no case here fall back to their spaced enum name.
		/// </summary>
		public static string GetConditionDisplayLong(FilterVM.Conditions cnd, bool isHostParameterFilter = false)
		{
			switch (cnd)
			{
				case (FilterVM.Conditions.Equal):
					return "EQUALS";
				case FilterVM.Conditions.GreaterOrEqual:
					return "IS GREATER THAN OR EQUAL TO";
				case FilterVM.Conditions.GreaterThan:
					return "IS GREATER THAN";
				case FilterVM.Conditions.LessOrEqual:
					return "IS LESS THAN OR EQUAL TO";
				case FilterVM.Conditions.LessThan:
					return "IS LESS THAN";
				case FilterVM.Conditions.NotEqual:
					return "DOES NOT EQUAL";
				case FilterVM.Conditions.Contains:
					return "CONTAINS THE WORD OR PHRASE";
				case FilterVM.Conditions.DoesNotContain:
					return "DOES NOT CONTAIN THE WORD OR PHRASE";
				case FilterVM.Conditions.Defined:
					return "IS DEFINED";
				case FilterVM.Conditions.Undefined:
					return "IS NOT DEFINED";
				case FilterVM.Conditions.HasValue:
					return "IS NOT EMPTY";
				case FilterVM.Conditions.HasNoValue:
					return "IS EMPTY";
				case FilterVM.Conditions.MatchesParameter:
					return (isHostParameterFilter) ? "MATCHES THE MAIN OBJECT PARAMETER" : "MATCHES THE PARAMETER";
				case FilterVM.Conditions.DoesNotMatchParameter:
					return (isHostParameterFilter) ? "DOES NOT MATCH THE MAIN OBJECT PARAMETER" : "DOES NOT MATCH THE PARAMETER";
				default:
					return ExpandByCapitals(cnd.ToString());
			}
		}

		/// <summary>
		/// Any path that starts with "http" in any case, including https, gets a HEAD request with
		/// a 500 ms timeout. Only 200 OK or 302 Found counts as existing. Error statuses and
		/// timeouts arrive as exceptions and leave the result false. Other paths go to File.Exists.
		/// A null path throws at ToLower.
		/// </summary>
		public static bool DoesFileExist(string filePath)
		{
			if (filePath.ToLower().StartsWith("http"))
			{
				bool exists = false;
				WebRequest request = WebRequest.Create(filePath);
				request.Method = "HEAD";
				request.Timeout = 500;

				HttpWebResponse response = null;
				try
				{
					response = (request.GetResponse() as HttpWebResponse);
					HttpStatusCode code = response.StatusCode;
					if (code == HttpStatusCode.OK || code == HttpStatusCode.Found)
						exists = true;
					else
						exists = false;
					response.Close();
				} catch (Exception ex)
				{
					if (response == null) response = (ex as WebException)?.Response as HttpWebResponse; //an error status comes as an exception
					if (response != null) response.Close();
				}

				return exists;
			}
			else
			{
				return File.Exists(filePath);
			}
		}

		/// <summary>
		/// Must run before anything uses Log, which stays null until then. The log title names
		/// either the Configurator or the Shell.
		/// </summary>
		public static void InitializeLogging(bool isConfigurator)
		{
			string path = Path.Combine(BaseFolder, "Logs");
			Log = new Logger(path, "MCLog", "Autodesk Model Checker " + ((isConfigurator) ? "Configurator" : "Shell") + " for Revit");
		}

		/// <summary>
		/// Returns false only when the user is not registered and the registration dialog does not
		/// return true. The update window opens with Show, not ShowDialog, so startup returns true
		/// without waiting for it.
		/// </summary>
		public static bool RunStartupChecks(string revitVersion, string revitBuild, string revitLanguage)
		{
			// Presets
			ImageSource imgHeader = new BitmapImage(new Uri("pack://application:,,,/RMCCommon;component/Images/HeaderImage_ModelChecker.png", UriKind.RelativeOrAbsolute));
			ImageSource imgIcon = new BitmapImage(new Uri("pack://application:,,,/RMCCommon;component/Images/Icon_ModelChecker.ico", UriKind.RelativeOrAbsolute));

			// Check the Registration
			RegistrationVM regVM = new RegistrationVM("Model Checker", Assembly.GetAssembly(typeof(sharedData)).GetName().Version, revitVersion, revitBuild, revitLanguage, "Autodesk Model Checker for Revit | Registration", imgIcon, imgHeader);
			if (!regVM.HasRegistered)
			{
				Wnd_Register regWnd = new Wnd_Register(regVM);
				bool? regSuccess = regWnd.ShowDialog();
				// Equivalent to regSuccess != true, because a null result is also not true.
				if (regSuccess != true || regSuccess == null)
					return false;
			}

			// Check for updates
			if (!_UpdatesDialogGiven)
			{
				// Takes the first run of four digits in revitVersion, or an empty string if there
				// is none.
				string year = new Regex("[0-9]{4}").Match(revitVersion).Value;
				UpdateDialogVM upVM = new UpdateDialogVM("Model Checker", Assembly.GetAssembly(typeof(SetupData)).GetName().Version, "Autodesk Model Checker fore Revit | Updates", imgIcon, imgHeader, year);
				if (upVM.HasNewBuilds)
				{
					_UpdatesDialogGiven = true;
					Wnd_Updates wnd = new Wnd_Updates(upVM);
					wnd.Show();
				}
			}


			// Everything is good!  Please continue on!
			return true;
		}

		/// <summary>
		/// Reads the named resource from the assembly that holds FilterVM. An unknown resource name
		/// gives a null stream, which makes the StreamReader constructor throw. Lines that equal
		/// "INVALID" exactly, or that contain "deprecated" or "obsolete" in any case, are dropped.
		/// The rest are sorted with the default string comparer.
		/// </summary>
		private static List<string> GetValuesFromEmbeddedTxt(string resourceFile)
		{
			List<string> values = new List<string>();

			using (StreamReader reader = new StreamReader(Assembly.GetAssembly(typeof(FilterVM)).GetManifestResourceStream(resourceFile)))
			{
				string theLine = string.Empty;
				while ((theLine = reader.ReadLine()) != null)
				{
					// skip invalid, deprecated or obsolete lines
					if (theLine == "INVALID" ||
						theLine.ToLower().Contains("deprecated") ||
						theLine.ToLower().Contains("obsolete")) continue;

					// add it to the list
					values.Add(theLine);
				}
			}

			values.Sort();
			return values;
		}

		/// <summary>
		/// Each line needs at least three comma-separated fields: the BIC value, a name as "Parent:
		/// Name" or just "Name", and discipline codes. For example, "A,Parent: Child,ARST" gives
		/// BICValue "A", ParentName "Parent", Name "Child", and sets IsArchitectural and
		/// IsStructural to true. Lines with an empty first field are skipped.
		/// </summary>
		private static List<CategoryData> GetCategories()
		{
			List<string> values = GetValuesFromEmbeddedTxt("DORRENO.Revit.ModelChecker.MCCommon.CategoryReference.csv");
			List<CategoryData> results = new List<CategoryData>();
			foreach (string line in values)
			{
				// first split csv 
				string[] valuesSplit = line.Split(new char[] { ',' });
				if (string.IsNullOrEmpty(valuesSplit[0])) continue;

				// instantiate the data
				CategoryData category = new CategoryData() { BICValue = valuesSplit[0] };

				// get the display name and parent value
				if (valuesSplit[1].Contains(":"))
				{
					// Only the first two parts are used, so any text after a second colon is
					// dropped.
					string[] names = valuesSplit[1].Split(new char[] { ':' });
					category.ParentName = names[0].Trim();
					category.Name = names[1].Trim();
				}
				else
				{
					category.ParentName = string.Empty;
					// Without a colon, the name is kept untrimmed.
					category.Name = valuesSplit[1];
				}

				// determine category booleans
				if (string.IsNullOrEmpty(valuesSplit[2]))
				{
					category.IsArchitectural = false;
					category.IsMEP = false;
					category.IsStructural = false;
					category.IsAnnotative = false;
					category.IsDatum = false;
					category.IsView = false;
				}
				else
				{
					// The codes are matched as substrings, so they can appear in any order and
					// with any separator.
					category.IsArchitectural = valuesSplit[2].Contains("AR");
					category.IsMEP = valuesSplit[2].Contains("ME");
					category.IsStructural = valuesSplit[2].Contains("ST");
					category.IsAnnotative = valuesSplit[2].Contains("AN");
					category.IsDatum = valuesSplit[2].Contains("DA");
					category.IsView = valuesSplit[2].Contains("VW");
				}

				// add to the list
				results.Add(category);
			}
			return results;
		}
	}
}
