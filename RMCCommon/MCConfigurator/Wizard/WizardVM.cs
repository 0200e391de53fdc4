/*
 * Drives a step-by-step WPF wizard that assembles a CheckVM from the user's answers, one page view
 * model at a time. GeneratePage builds each page from a string id and subscribes pg_Continue to
 * its Continue event. pg_Continue reads the answer on the current page and records it either in
 * the check under construction or in the wizard's mode fields, then generates the page named by
 * the answer and slides it in. Every filter a page contributes is also kept in that page's
 * AddedFilters, and every page that is left is pushed onto buildHistory, so GoBack can pop a page
 * and strip exactly its filters. NextPage_TransitionComplete finishes each slide by promoting the
 * incoming page, and the DONE page triggers Finish, which hands the check to WizardComplete
 * subscribers.
 */
using DORRENO.Revit.ModelChecker.MCCommon;
using DORRENO.Revit.ModelChecker.MCCommon.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
namespace DORRENO.Revit.ModelChecker.MCConfigurator.Wizard
{
	/// <summary>
	/// Holds two page slots, CurrentPage and NextPage. Both are set only while a slide is running:
	/// NextPage is assigned when a slide starts and goes back to null when the incoming page raises
	/// TransitionComplete.
	/// </summary>
	public class WizardVM : NotifyBase
	{
		/// <summary>
		/// Answer values of the START page. The chosen value becomes _checkMode, which decides what
		/// the ELEMENT list is narrowed to and which questions the MODEL page offers.
		/// </summary>
		public enum StartPageOptions
		{
			ModelChecks,
			ElementCheck,
			Annotative,
			Datum,
			Views
		}

		/// <summary>
		/// Answer values of the E001 page, stored in _disciplineFilter. All is the initial value,
		/// and the ELEMENT page has no list filter that matches it.
		/// </summary>
		public enum CategoryOptions
		{
			Architectural,
			Structural,
			MEP,
			All
		}

		/// <summary>
		/// When a value of this type arrives as continueArgs, pg_Continue hands it to every option
		/// of the next question page through SetRoomOrSpace. The E400 filter picks the Room or
		/// Space category by comparing an option's RoomSpaceOption with Room.
		/// </summary>
		public enum RoomSpaceOptions
		{
			Room,
			Space
		}

		public enum PhaseOptions
		{
			Created,
			Demolished
		}

		/// <summary>
		/// Answers of the E320 page. GetFilterForPage stores the chosen member's name as the filter
		/// value; for example, Temporary becomes "Temporary".
		/// </summary>
		public enum PhaseStatusOptions
		{
			Existing,
			New,
			Temporary,
			Demolished,
			Future
		}

		/// <summary>
		/// Answers of the M240 page. In GetFilterForPage each one maps to a fixed filter plus a
		/// preset check name and description.
		/// </summary>
		public enum CoordinationOptions
		{
			Duplicate,
			GenericModel,
			ModelGroup,
			InPlace,
			Mass
		}

		/// <summary>
		/// Raised by Finish, with the fully populated check as the second argument.
		/// </summary>
		public delegate void WizardCompleteDelegate(WizardVM sender, CheckVM ConstructedCheck);

		/// <summary>
		/// Raised by CancelWizard; the wizard itself changes no state on cancel.
		/// </summary>
		public delegate void CancelDelegate(WizardVM sender);

		/// <summary>
		/// Raised at the end of every completed page transition, after CurrentPage already points
		/// at the page that slid in and NextPage has been cleared.
		/// </summary>
		public delegate void ForceCommandRequeryDelegate(WizardVM sender);

		/// <summary>
		/// Page on screen. Inside this class it is set once by the constructor and afterwards only
		/// when a slide completes.
		/// </summary>
		private OptionPageVM _current;

		/// <summary>
		/// Incoming page while a slide is in progress; otherwise null.
		/// </summary>
		private OptionPageVM _next;

		/// <summary>
		/// Check being built. It is created when the START page is continued and set to null when a
		/// transition lands back on START, so every page after START works on the same instance.
		/// </summary>
		private CheckVM _buildingCheck;

		/// <summary>
		/// Set by the FILTER page. While true, filters built afterwards get the And operator; while
		/// false, they get Exclude. Filters that were already added keep their operator.
		/// </summary>
		private bool _includeMode = true;

		/// <summary>
		/// Set from the START answer. It shapes the ELEMENT and MODEL pages.
		/// </summary>
		private WizardVM.StartPageOptions _checkMode = WizardVM.StartPageOptions.ElementCheck;

		/// <summary>
		/// Set from the E001 answer. It is consulted only in ElementCheck mode.
		/// </summary>
		private WizardVM.CategoryOptions _disciplineFilter = WizardVM.CategoryOptions.All;

		/// <summary>
		/// Pages the user has continued from, oldest first. After the first step, entry 0 is the
		/// START page, which StartOver relies on; the last entry is the one GoBack returns to.
		/// </summary>
		private List<OptionPageVM> buildHistory = new List<OptionPageVM>();

		public event WizardVM.WizardCompleteDelegate WizardComplete;

		public event WizardVM.CancelDelegate Cancel;

		public event WizardVM.ForceCommandRequeryDelegate ForceCommandRequery;

		/// <summary>
		/// Raises a change notification only on an actual change, so assigning the same page again
		/// does not refresh bindings.
		/// </summary>
		public OptionPageVM CurrentPage
		{
			get
			{
				return this._current;
			}
			set
			{
				if (this._current != value)
				{
					this._current = value;
					base.OnPropertyChanged("CurrentPage");
				}
			}
		}

		/// <summary>
		/// Same guarded notification as CurrentPage. Setting it to null at the end of a transition
		/// also notifies.
		/// </summary>
		public OptionPageVM NextPage
		{
			get
			{
				return this._next;
			}
			set
			{
				if (this._next != value)
				{
					this._next = value;
					base.OnPropertyChanged("NextPage");
				}
			}
		}

		/// <summary>
		/// Shows the START page at once. No check exists until the user continues from it.
		/// </summary>
		public WizardVM()
		{
			this.CurrentPage = this.GeneratePage("START", true);
		}

		public void GoBack()
		{
			// The most recent page left behind is the one to return to. Its answer will be given
			// again, so the filters it contributed are taken back out of the check before it
			// reappears.
			OptionPageVM previousPage = this.buildHistory.LastOrDefault();
			if (previousPage != null)
			{
				foreach (FilterVM addedFilter in previousPage.AddedFilters)
				{
					this._buildingCheck.Filters.Remove(addedFilter);
				}
				this.buildHistory.Remove(previousPage);
			}
			// Puts the returning page one full width to the left; for example, a FullWidth of 800
			// gives Margin(-800, 0, 800, 0). This is the opposite side from forward navigation,
			// which starts pages on the right.
			previousPage.Margin = new Thickness(-this.CurrentPage.FullWidth, 0.0, this.CurrentPage.FullWidth, 0.0);
			this.NextPage = previousPage;
			// Copies the current width, so both pages move the same distance.
			this.NextPage.FullWidth = this.CurrentPage.FullWidth;
			// Subscribed here and removed again in NextPage_TransitionComplete. A page reused by
			// repeated back steps therefore never carries more than one handler.
			this.NextPage.TransitionComplete += new OptionPageVM.TransitionCompleteDelegate(this.NextPage_TransitionComplete);
			// Both calls pass false as the second argument, where forward navigation in
			// pg_Continue passes true. The outgoing page always gets true as the first argument.
			this.CurrentPage.Swipe(true, false);
			this.NextPage.Swipe(false, false);
		}

		public void StartOver()
		{
			// The first history entry is the START page. Landing on it makes
			// NextPage_TransitionComplete drop the check and clear the history, so no filters need
			// removing here.
			OptionPageVM startPage = this.buildHistory.FirstOrDefault();
			// Enters from the left, the same way as in GoBack.
			startPage.Margin = new Thickness(-this.CurrentPage.FullWidth, 0.0, this.CurrentPage.FullWidth, 0.0);
			startPage.FullWidth = this.CurrentPage.FullWidth;
			this.NextPage = startPage;
			this.NextPage.TransitionComplete += new OptionPageVM.TransitionCompleteDelegate(this.NextPage_TransitionComplete);
			this.CurrentPage.Swipe(true, false);
			this.NextPage.Swipe(false, false);
		}

		public void Finish()
		{
			// Reached from pg_Continue while CurrentPage is the DONE page, whose fields the user
			// may have edited.
			PageDone pageDone = this.CurrentPage as PageDone;
			// Name, description and failure text are taken from the DONE page, which GeneratePage
			// pre-filled from the check itself.
			this._buildingCheck.Name = pageDone.Name;
			this._buildingCheck.Description = pageDone.Description;
			this._buildingCheck.FailureMessage = pageDone.FailText;
			this._buildingCheck.IsRequired = true;
			this._buildingCheck.IsChecked = true;
			// Model checks also get ShowList turned on; element checks leave that property
			// untouched here.
			if (this._buildingCheck.IsModelCheck)
			{
				this._buildingCheck.ShowList = true;
			}
			// With no subscriber the finished check is not passed anywhere.
			if (this.WizardComplete != null)
			{
				this.WizardComplete(this, this._buildingCheck);
			}
		}

		/// <summary>
		/// Only raises the Cancel event; the check and the history stay as they are.
		/// </summary>
		public void CancelWizard()
		{
			if (this.Cancel != null)
			{
				this.Cancel(this);
			}
		}

		private void pg_Continue(OptionPageVM sender, string nextPageId, object continueArgs)
		{
			// First stage: act on the answer of the page being left, chosen by its PageId. The
			// method reads CurrentPage throughout rather than the sender argument.
			switch (this.CurrentPage.PageId)
			{
				case "START":
					// Every pass through START starts a fresh check, replacing any check from an
					// earlier run.
					this._buildingCheck = new CheckVM(null);
					// Every START option carries a StartPageOptions value in AnswerArgs, so this
					// cast matches what GeneratePage put there.
					this._checkMode = (WizardVM.StartPageOptions)(this.CurrentPage as PageQuestions).SelectedOption.AnswerArgs;
					// Only the general-model path counts as a model check; the four other start
					// choices all build element-style checks.
					this._buildingCheck.IsModelCheck = (this._checkMode == WizardVM.StartPageOptions.ModelChecks);
					break;
				case "M200":
				case "M210":
				case "M220":
				case "M230":
					// Picks the first CheckTypeOptions entry whose CheckType equals the chosen
					// answer; if none matches, SelectedCheck becomes null.
					this._buildingCheck.SelectedCheck = this._buildingCheck.CheckTypeOptions.Where(x => x.CheckType == (CheckVM.CheckTypes)(this.CurrentPage as PageQuestions).SelectedOption.AnswerArgs).FirstOrDefault();
					break;
				case "M240":
					// M240 can return two filters, the coordination filter and an instance filter.
					// Both are recorded on the page, so GoBack removes them together.
					PageQuestions pageQuestions = this.CurrentPage as PageQuestions;
					List<FilterVM> filterForPage = this.GetFilterForPage(pageQuestions);
					filterForPage.ForEach(x => this._buildingCheck.Filters.Add(x));
					this.CurrentPage.AddedFilters.AddRange(filterForPage);
					break;
				case "ELEMENT":
					// One category filter per ticked list item; if nothing is ticked, nothing is
					// added.
					List<FilterVM> elementFilters = this.GetFilterForPage(this.CurrentPage);
					elementFilters.ForEach(x => this._buildingCheck.Filters.Add(x));
					this.CurrentPage.AddedFilters.AddRange(elementFilters);
					break;
				case "E001":
					// Only the E001 page sets the discipline. The annotative, datum and view paths
					// skip E001 and keep whatever value is already stored.
					this._disciplineFilter = (WizardVM.CategoryOptions)(this.CurrentPage as PageQuestions).SelectedOption.AnswerArgs;
					break;
				case "E002":
					// Fixes the check's FailureCondition from the E002 answer.
					this._buildingCheck.FailureCondition = (CheckVM.FailureConditions)(this.CurrentPage as PageQuestions).SelectedOption.AnswerArgs;
					break;
				case "FILTER":
					// Changes how every later filter is combined: GetFilterForPage uses And while
					// this is true and Exclude while it is false.
					this._includeMode = (bool)(this.CurrentPage as PageQuestions).SelectedOption.AnswerArgs;
					break;
				case "MODEL":
					// Options such as ROOM or SPACE, PHASE, LEVEL, HOST, WORKSET and OPTION carry
					// GenerateInstanceFilter, which adds the Is Element Type filter before their
					// own. PARAMETER and FAMILY NAME do not.
					if ((this.CurrentPage as PageQuestions).SelectedOption.GenerateInstanceFilter)
					{
						FilterVM modelInstanceFilter = this.GetInstanceFilter();
						this._buildingCheck.Filters.Add(modelInstanceFilter);
						this.CurrentPage.AddedFilters.Add(modelInstanceFilter);
					}
					break;
				case "E110":
					// False is the placed-in-the-model answer, which leads straight to REPEAT.
					// Beyond the category filters, the instance filter is then the only condition
					// this step adds.
					if (!(bool)(this.CurrentPage as PageQuestions).SelectedOption.AnswerArgs)
					{
						FilterVM placedInstanceFilter = this.GetInstanceFilter();
						this._buildingCheck.Filters.Add(placedInstanceFilter);
						this.CurrentPage.AddedFilters.Add(placedInstanceFilter);
					}
					break;
				case "E210":
				case "E350":
					PageParameter pageParameter = this.CurrentPage as PageParameter;
					// A user-defined parameter adds nothing here. The USER DEFINED case below
					// builds its filter from the source page handed to it through continueArgs.
					if (!pageParameter.UserDefined)
					{
						FilterVM parameterFilter = this.GetFilterForPage(pageParameter)[0];
						this._buildingCheck.Filters.Add(parameterFilter);
						this.CurrentPage.AddedFilters.Add(parameterFilter);
					}
					break;
				case "E240":
				case "E250":
				case "E300":
				case "E320":
				case "E340":
				case "E400":
					// Each of these pages produces exactly one filter, so index 0 is the whole
					// result.
					FilterVM pageFilter = this.GetFilterForPage(this.CurrentPage)[0];
					this._buildingCheck.Filters.Add(pageFilter);
					this.CurrentPage.AddedFilters.Add(pageFilter);
					break;
				case "E330":
					PageLevel pageLevel = this.CurrentPage as PageLevel;
					// As with E210, a user-defined level comparison is left to the USER DEFINED
					// case.
					if (!pageLevel.UserDefined)
					{
						FilterVM levelFilter = this.GetFilterForPage(this.CurrentPage)[0];
						this._buildingCheck.Filters.Add(levelFilter);
						this.CurrentPage.AddedFilters.Add(levelFilter);
					}
					break;
				case "NAME":
					PageName pageName = this.CurrentPage as PageName;
					// As with E210, a user-defined name comparison is left to the USER DEFINED
					// case.
					if (!pageName.UserDefined)
					{
						FilterVM nameFilter = this.GetFilterForPage(this.CurrentPage)[0];
						this._buildingCheck.Filters.Add(nameFilter);
						this.CurrentPage.AddedFilters.Add(nameFilter);
					}
					break;
				case "USER DEFINED":
					PageUserDefined pageUserDefined = this.CurrentPage as PageUserDefined;
					// Builds the filter from the page that led here, then marks it user-defined
					// and takes its field title and default value from this page.
					FilterVM filterVM = this.GetFilterForPage(pageUserDefined.SourcePage)[0];
					filterVM.FieldIsUserDefined = true;
					filterVM.FieldTitle = pageUserDefined.FieldName;
					filterVM.Value = pageUserDefined.DefaultValue;
					// Validation comes from the Id of the first checked parameter type, cast
					// directly to ValidationTypes.
					filterVM.Validation = (FilterVM.ValidationTypes)pageUserDefined.ParameterTypes.Where(x => x.IsChecked).FirstOrDefault().Id;
					this._buildingCheck.Filters.Add(filterVM);
					this.CurrentPage.AddedFilters.Add(filterVM);
					break;
				case "DONE":
					// Finish raises WizardComplete. Processing then continues into the generation
					// step below with whatever next id the DONE page sent.
					this.Finish();
					break;
				default:
					break;
			}
			// The REPEAT page hides its add-FILTER option only after E110 was answered false. The
			// || short-circuits, so the PageQuestions cast runs only when leaving E110.
			bool showFilter = this.CurrentPage.PageId != "E110" || (bool)(this.CurrentPage as PageQuestions).SelectedOption.AnswerArgs;
			// An id with no case, including null, yields null and leaves the wizard on the current
			// page with nothing pushed to history.
			OptionPageVM newPage = this.GeneratePage(nextPageId, showFilter);
			if (newPage != null)
			{
				// continueArgs seeds the new page. A RoomSpaceOptions value goes to each option of
				// a question page, a NamingArgs configures a PageName, and an OptionPageVM becomes
				// the source of a PageUserDefined; any other pairing is ignored.
				if (continueArgs != null)
				{
					if (continueArgs is WizardVM.RoomSpaceOptions && newPage is PageQuestions)
					{
						foreach (Option option in (newPage as PageQuestions).Options)
						{
							option.SetRoomOrSpace((WizardVM.RoomSpaceOptions)continueArgs);
						}
					}
					else if (continueArgs is NamingArgs && newPage is PageName)
					{
						(newPage as PageName).IsNumber = (continueArgs as NamingArgs).IsNumber;
						(newPage as PageName).ObjectType = (continueArgs as NamingArgs).ObjectType;
					}
					else if (continueArgs is OptionPageVM && newPage is PageUserDefined)
					{
						(newPage as PageUserDefined).SetSourcePage(continueArgs as OptionPageVM);
					}
				}
				// Forward pages start one full width to the right; for example, a FullWidth of 800
				// gives Margin(800, 0, -800, 0). They also take the current width, so both pages
				// slide the same distance.
				newPage.Margin = new Thickness(this.CurrentPage.FullWidth, 0.0, -this.CurrentPage.FullWidth, 0.0);
				newPage.FullWidth = this.CurrentPage.FullWidth;
				// The page being left goes onto the history before the slide starts; this is the
				// entry GoBack later pops.
				this.buildHistory.Add(this.CurrentPage);
				this.NextPage = newPage;
				// Detached again in NextPage_TransitionComplete once the slide lands.
				this.NextPage.TransitionComplete += new OptionPageVM.TransitionCompleteDelegate(this.NextPage_TransitionComplete);
				// The outgoing page gets true as the first argument and the incoming page false;
				// the second argument true marks forward movement.
				this.CurrentPage.Swipe(true, true);
				this.NextPage.Swipe(false, true);
			}
		}

		private void NextPage_TransitionComplete(OptionPageVM sender)
		{
			// Detaching first keeps pages that are shown again through GoBack or StartOver from
			// running this handler twice.
			sender.TransitionComplete -= new OptionPageVM.TransitionCompleteDelegate(this.NextPage_TransitionComplete);
			// Arriving at START, by going back or by starting over, ends the run: the check is
			// dropped and the history is emptied, and the next START answer creates a new check.
			if (sender.PageId == "START")
			{
				this._buildingCheck = null;
				this.buildHistory.Clear();
			}
			// The incoming page becomes current only now, after its animation, so CurrentPage
			// never points at a page still sliding.
			this.CurrentPage = sender;
			this.NextPage = null;
			// Lets a listener react after the swap, while NextPage is already null.
			if (this.ForceCommandRequery != null)
			{
				this.ForceCommandRequery(this);
			}
		}

		private OptionPageVM GeneratePage(string pageId, bool showFilterOnRepeat = true)
		{
			// Each case builds one page type and fills in its options. The page's NextPageId, or
			// the chosen option's, names the page generated next, and AnswerArgs is the value
			// pg_Continue and GetFilterForPage read back.
			OptionPageVM optionPageVM = null;
			switch (pageId)
			{
				// Model information leads to M100, and element checks go to E001 to pick a
				// discipline. Annotative, datum and view checks go straight to E002.
				case "START":
				{
					PageQuestions pageQuestions = new PageQuestions
					{
						PageId = "START"
					};
					pageQuestions.Options.Add(new Option
					{
						NextPageId = "M100",
						AnswerArgs = WizardVM.StartPageOptions.ModelChecks,
						ButtonImage = this.GetButtonImage("Start_Model"),
						PrimaryText = "I need to check on GENERAL MODEL information",
						DescriptionText = "File size, warnings, links, duplicate elements..."
					});
					pageQuestions.Options.Add(new Option
					{
						NextPageId = "E001",
						AnswerArgs = WizardVM.StartPageOptions.ElementCheck,
						ButtonImage = this.GetButtonImage("Start_Elem"),
						PrimaryText = "I am checking on MODEL ELEMENTS in my model",
						DescriptionText = "Walls, Mechanical Equipment, Columns..."
					});
					pageQuestions.Options.Add(new Option
					{
						NextPageId = "E002",
						AnswerArgs = WizardVM.StartPageOptions.Annotative,
						ButtonImage = this.GetButtonImage("Start_Anno"),
						PrimaryText = "I am checking on ANNOTATIVE ELEMENTS",
						DescriptionText = "Tags and symbols"
					});
					pageQuestions.Options.Add(new Option
					{
						NextPageId = "E002",
						AnswerArgs = WizardVM.StartPageOptions.Datum,
						ButtonImage = this.GetButtonImage("Start_Datum"),
						PrimaryText = "I am checking on DATUM or LOCATION ELEMENTS",
						DescriptionText = "Levels, Rooms, Grids, Areas, Reference Planes..."
					});
					pageQuestions.Options.Add(new Option
					{
						NextPageId = "E002",
						AnswerArgs = WizardVM.StartPageOptions.Views,
						ButtonImage = this.GetButtonImage("Start_View"),
						PrimaryText = "I am checking on VIEWS in my model",
						DescriptionText = "Views, Sheets"
					});
					optionPageVM = pageQuestions;
					break;
				}
				// Routes to the report pages M200 to M240. These options carry no AnswerArgs, and
				// pg_Continue has no M100 case, so this page only navigates.
				case "M100":
				{
					PageQuestions pageQuestions = new PageQuestions
					{
						PageId = "M100"
					};
					pageQuestions.Options.Add(new Option
					{
						NextPageId = "M200",
						PrimaryText = "I want a report on FILE CHARACTERISTICS",
						ButtonImage = this.GetButtonImage("M100_File"),
						DescriptionText = "File size, unused elements, project information..."
					});
					pageQuestions.Options.Add(new Option
					{
						NextPageId = "M210",
						PrimaryText = "I want a report on MODEL SETTINGS",
						ButtonImage = this.GetButtonImage("M100_Settings"),
						DescriptionText = "Options, line styles, object styles, area schemes..."
					});
					pageQuestions.Options.Add(new Option
					{
						NextPageId = "M220",
						PrimaryText = "I am checking on VIEWS",
						ButtonImage = this.GetButtonImage("M100_Views"),
						DescriptionText = "Views not on sheets, with hidden elements..."
					});
					pageQuestions.Options.Add(new Option
					{
						NextPageId = "M230",
						PrimaryText = "I want information on WORKSETS",
						ButtonImage = this.GetButtonImage("M100_Worksets"),
						DescriptionText = "List of worksets, workset placement..."
					});
					pageQuestions.Options.Add(new Option
					{
						NextPageId = "M240",
						PrimaryText = "I am looking for COORDINATION ISSUES",
						ButtonImage = this.GetButtonImage("M100_Coord"),
						DescriptionText = "In-place families, duplicate elements, masses..."
					});
					optionPageVM = pageQuestions;
					break;
				}
				// Options on M200 to M230 carry a CheckTypes value that pg_Continue turns into
				// SelectedCheck, and all of them lead to DONE.
				case "M200":
				{
					PageQuestions pageQuestions = new PageQuestions
					{
						PageId = "M200"
					};
					pageQuestions.Options.Add(new Option
					{
						NextPageId = "DONE",
						AnswerArgs = CheckVM.CheckTypes.FileSize,
						ButtonImage = this.GetButtonImage("M200_File"),
						PrimaryText = "I want a report on FILE SIZE",
						DescriptionText = "For the current model and all linked models"
					});
					pageQuestions.Options.Add(new Option
					{
						NextPageId = "DONE",
						AnswerArgs = CheckVM.CheckTypes.ProjectInformation,
						ButtonImage = this.GetButtonImage("M200_ProjInfo"),
						PrimaryText = "I want a report on PROJECT INFORMATION",
						DescriptionText = "For the current model and all linked models"
					});
					pageQuestions.Options.Add(new Option
					{
						NextPageId = "DONE",
						AnswerArgs = CheckVM.CheckTypes.RasterImages,
						ButtonImage = this.GetButtonImage("M200_Raster"),
						PrimaryText = "I want a report on RASTER IMAGES in my model",
						DescriptionText = "For the current model and all linked models"
					});
					pageQuestions.Options.Add(new Option
					{
						NextPageId = "DONE",
						AnswerArgs = CheckVM.CheckTypes.UnusedElements,
						ButtonImage = this.GetButtonImage("M200_Unused"),
						PrimaryText = "I want a report on UNUSED ELEMENTS",
						DescriptionText = "For the current model and all linked models"
					});
					pageQuestions.Options.Add(new Option
					{
						NextPageId = "DONE",
						AnswerArgs = CheckVM.CheckTypes.WarningCount,
						ButtonImage = this.GetButtonImage("M200_Warning"),
						PrimaryText = "I want the WARNING COUNT",
						DescriptionText = "For the current model and all linked models"
					});
					optionPageVM = pageQuestions;
					break;
				}
				case "M210":
				{
					PageQuestions pageQuestions = new PageQuestions
					{
						PageId = "M210"
					};
					pageQuestions.Options.Add(new Option
					{
						NextPageId = "DONE",
						AnswerArgs = CheckVM.CheckTypes.DesignOptions,
						ButtonImage = this.GetButtonImage("M210_Options"),
						PrimaryText = "I want a report on DESIGN OPTIONS",
						DescriptionText = "For the current model and all linked models"
					});
					pageQuestions.Options.Add(new Option
					{
						NextPageId = "DONE",
						AnswerArgs = CheckVM.CheckTypes.LineStyles,
						ButtonImage = this.GetButtonImage("M210_Line"),
						PrimaryText = "I want a report on LINE STYLES",
						DescriptionText = "For the current model and all linked models"
					});
					pageQuestions.Options.Add(new Option
					{
						NextPageId = "DONE",
						AnswerArgs = CheckVM.CheckTypes.ObjectStyles,
						ButtonImage = this.GetButtonImage("M210_Object"),
						PrimaryText = "I want a report on OBJECT STYLES",
						DescriptionText = "For the current model and all linked models"
					});
					pageQuestions.Options.Add(new Option
					{
						NextPageId = "DONE",
						AnswerArgs = CheckVM.CheckTypes.AreaSpaceSchemes,
						ButtonImage = this.GetButtonImage("M210_Area"),
						PrimaryText = "I want a count of AREA/SPACE SCHEMES",
						DescriptionText = "For the current model and all linked models"
					});
					pageQuestions.Options.Add(new Option
					{
						NextPageId = "DONE",
						AnswerArgs = CheckVM.CheckTypes.VolumeComputations,
						ButtonImage = this.GetButtonImage("M210_Volume"),
						PrimaryText = "I want the VOLUME COMPUTATION settings",
						DescriptionText = "For the current model and all linked models"
					});
					optionPageVM = pageQuestions;
					break;
				}
				case "M220":
				{
					PageQuestions pageQuestions = new PageQuestions
					{
						PageId = "M220"
					};
					pageQuestions.Options.Add(new Option
					{
						NextPageId = "DONE",
						AnswerArgs = CheckVM.CheckTypes.ViewsNotOnSheets,
						ButtonImage = this.GetButtonImage("M220_NoSheet"),
						PrimaryText = "I want a count of the VIEWS NOT ON SHEETS",
						DescriptionText = "For the current model and all linked models"
					});
					pageQuestions.Options.Add(new Option
					{
						NextPageId = "DONE",
						AnswerArgs = CheckVM.CheckTypes.ViewsWithHiddenElements,
						ButtonImage = this.GetButtonImage("M220_HiddenElems"),
						PrimaryText = "I want a list of VIEWS WITH HIDDEN ELEMENTS",
						DescriptionText = "For the current model and all linked models"
					});
					optionPageVM = pageQuestions;
					break;
				}
				case "M230":
				{
					PageQuestions pageQuestions = new PageQuestions
					{
						PageId = "M230"
					};
					pageQuestions.Options.Add(new Option
					{
						NextPageId = "DONE",
						AnswerArgs = CheckVM.CheckTypes.Worksets,
						ButtonImage = this.GetButtonImage("M230_Worksets"),
						PrimaryText = "I want a list of all the WORKSETS",
						DescriptionText = "For the current model and all linked models"
					});
					pageQuestions.Options.Add(new Option
					{
						NextPageId = "DONE",
						AnswerArgs = CheckVM.CheckTypes.WorksetPlacement,
						ButtonImage = this.GetButtonImage("M230_Placement"),
						PrimaryText = "I want a report on WORKSET PLACEMENT",
						DescriptionText = "Elements on Shared Levels and Grids workset"
					});
					optionPageVM = pageQuestions;
					break;
				}
				// Options here carry a CoordinationOptions value rather than a check type.
				// GetFilterForPage converts it into filters and also sets the check's name and
				// description.
				case "M240":
				{
					PageQuestions pageQuestions = new PageQuestions
					{
						PageId = "M240"
					};
					pageQuestions.Options.Add(new Option
					{
						NextPageId = "DONE",
						AnswerArgs = WizardVM.CoordinationOptions.Duplicate,
						ButtonImage = this.GetButtonImage("M240_Duplicate"),
						PrimaryText = "Are there any DUPLICATE MODEL ELEMENTS",
						DescriptionText = "In the current model and all linked models"
					});
					pageQuestions.Options.Add(new Option
					{
						NextPageId = "DONE",
						AnswerArgs = WizardVM.CoordinationOptions.GenericModel,
						ButtonImage = this.GetButtonImage("M240_Generic"),
						PrimaryText = "Are there any GENERIC MODELS",
						DescriptionText = "In the current model and all linked models"
					});
					pageQuestions.Options.Add(new Option
					{
						NextPageId = "DONE",
						AnswerArgs = WizardVM.CoordinationOptions.ModelGroup,
						ButtonImage = this.GetButtonImage("M240_Groups"),
						PrimaryText = "Are there any MODEL GROUPS",
						DescriptionText = "In the current model and all linked models"
					});
					pageQuestions.Options.Add(new Option
					{
						NextPageId = "DONE",
						AnswerArgs = WizardVM.CoordinationOptions.InPlace,
						ButtonImage = this.GetButtonImage("M240_InPlace"),
						PrimaryText = "Are there any IN-PLACE FAMILIES",
						DescriptionText = "In the current model and all linked models"
					});
					pageQuestions.Options.Add(new Option
					{
						NextPageId = "DONE",
						AnswerArgs = WizardVM.CoordinationOptions.Mass,
						ButtonImage = this.GetButtonImage("M240_Mass"),
						PrimaryText = "Are there any MASS ELEMENTS",
						DescriptionText = "In the current model and all linked models"
					});
					optionPageVM = pageQuestions;
					break;
				}
				// The category list is narrowed by _checkMode and, for element checks, by
				// _disciplineFilter. ElementCheck with All, and ModelChecks, set no SelectedFilter
				// and leave the PageListSelect default.
				case "ELEMENT":
				{
					PageListSelect pageListSelect = new PageListSelect
					{
						PageId = "ELEMENT",
						NextPageId = "E110"
					};
					switch (this._checkMode)
					{
						case WizardVM.StartPageOptions.Annotative:
							pageListSelect.SelectedFilter = PageListSelect.CategoryFilters.Annotative;
							break;
						case WizardVM.StartPageOptions.Datum:
							pageListSelect.SelectedFilter = PageListSelect.CategoryFilters.Datum;
							break;
						case WizardVM.StartPageOptions.ElementCheck:
							switch (this._disciplineFilter)
							{
								case WizardVM.CategoryOptions.Architectural:
									pageListSelect.SelectedFilter = PageListSelect.CategoryFilters.Architectural;
									break;
								case WizardVM.CategoryOptions.MEP:
									pageListSelect.SelectedFilter = PageListSelect.CategoryFilters.MEP;
									break;
								case WizardVM.CategoryOptions.Structural:
									pageListSelect.SelectedFilter = PageListSelect.CategoryFilters.Structural;
									break;
							}
							break;
						case WizardVM.StartPageOptions.Views:
							pageListSelect.SelectedFilter = PageListSelect.CategoryFilters.View;
							break;
					}
					optionPageVM = pageListSelect;
					break;
				}
				// Offers only three disciplines. All, the initial value of _disciplineFilter,
				// cannot be chosen here.
				case "E001":
				{
					PageQuestions pageQuestions = new PageQuestions
					{
						PageId = "E001"
					};
					pageQuestions.Options.Add(new Option
					{
						NextPageId = "E002",
						AnswerArgs = WizardVM.CategoryOptions.Architectural,
						ButtonImage = this.GetButtonImage("E001_Architectural"),
						PrimaryText = "I am looking for ARCHITECTURAL ELEMENTS",
						DescriptionText = "Walls, Doors, Windows..."
					});
					pageQuestions.Options.Add(new Option
					{
						NextPageId = "E002",
						AnswerArgs = WizardVM.CategoryOptions.MEP,
						ButtonImage = this.GetButtonImage("E001_MEP"),
						PrimaryText = "I am looking for MEP ELEMENTS",
						DescriptionText = "Ducts, Terminals, Pipes, Fixtures..."
					});
					pageQuestions.Options.Add(new Option
					{
						NextPageId = "E002",
						AnswerArgs = WizardVM.CategoryOptions.Structural,
						ButtonImage = this.GetButtonImage("E001_Structural"),
						PrimaryText = "I am looking for STRUCTURAL ELEMENTS",
						DescriptionText = "Structural Columns, Beams, Trusses..."
					});
					optionPageVM = pageQuestions;
					break;
				}
				// Sets the check's FailureCondition: either the check fails when matches are found
				// and lists them, or it fails when none are found.
				case "E002":
				{
					PageQuestions pageQuestions = new PageQuestions
					{
						PageId = "E002"
					};
					pageQuestions.Options.Add(new Option
					{
						NextPageId = "ELEMENT",
						AnswerArgs = CheckVM.FailureConditions.ReportElements,
						ButtonImage = this.GetButtonImage("E002_List"),
						PrimaryText = "If I FIND any elements matching my criteria, the check fails and report the elements"
					});
					pageQuestions.Options.Add(new Option
					{
						NextPageId = "ELEMENT",
						AnswerArgs = CheckVM.FailureConditions.NoElements,
						ButtonImage = this.GetButtonImage("E002_NotFound"),
						PrimaryText = "If I DO NOT FIND any elements matching my criteria the check fails"
					});
					optionPageVM = pageQuestions;
					break;
				}
				// Unlike the other cases, this one subscribes pg_Continue itself and returns
				// early, skipping the shared subscription at the end. The page still ends up with
				// exactly one handler.
				case "E110":
				{
					PageQuestions pageQuestions = new PageQuestions
					{
						PageId = "E110"
					};
					// True leads on to FILTER for further conditions. False leads to REPEAT, and
					// pg_Continue then adds an instance filter and hides REPEAT's add-FILTER
					// option.
					pageQuestions.Options.Add(new Option
					{
						NextPageId = "FILTER",
						AnswerArgs = true,
						ButtonImage = this.GetButtonImage("E110_Match"),
						PrimaryText = "I want some more INFORMATION on elements in the categories that I selected"
					});
					pageQuestions.Options.Add(new Option
					{
						NextPageId = "REPEAT",
						AnswerArgs = false,
						ButtonImage = this.GetButtonImage("E110_Placed"),
						PrimaryText = "I am trying to find out if there are any instances of the categories PLACED IN THE MODEL"
					});
					pageQuestions.Continue += new OptionPageVM.ContinueDelegate(this.pg_Continue);
					return pageQuestions;
				}
				// The true or false answer becomes _includeMode, which decides the operator of
				// every filter built after it.
				case "FILTER":
				{
					PageQuestions pageQuestions = new PageQuestions
					{
						PageId = "FILTER"
					};
					pageQuestions.Options.Add(new Option
					{
						NextPageId = "MODEL",
						ButtonImage = this.GetButtonImage("Filter_Include"),
						PrimaryText = "I want to INCLUDE the elements that meet the following filter",
						AnswerArgs = true
					});
					pageQuestions.Options.Add(new Option
					{
						NextPageId = "MODEL",
						ButtonImage = this.GetButtonImage("Filter_Exclude"),
						PrimaryText = "I want to EXCLUDE the elements that meet the following filter",
						AnswerArgs = false
					});
					optionPageVM = pageQuestions;
					break;
				}
				// The options depend on _checkMode. Views gets only PARAMETER, Annotative adds
				// VIEW and FAMILY NAME, and Datum adds WORKSET and OPTION.
				case "MODEL":
				{
					PageQuestions pageQuestions = new PageQuestions
					{
						PageId = "MODEL"
					};
					pageQuestions.Options.Add(new Option
					{
						NextPageId = "E210",
						PrimaryText = "I am looking for a specific PARAMETER",
						GenerateInstanceFilter = false
					});
					// ElementCheck also gets ROOM or SPACE, PHASE, LEVEL and HOST, each of which
					// flags GenerateInstanceFilter.
					if (this._checkMode == WizardVM.StartPageOptions.ElementCheck)
					{
						pageQuestions.Options.Add(new Option
						{
							NextPageId = "E220",
							PrimaryText = "I want to know about an instance's ROOM or SPACE",
							GenerateInstanceFilter = true
						});
						pageQuestions.Options.Add(new Option
						{
							NextPageId = "E230",
							PrimaryText = "I am checking on an instance's PHASE",
							GenerateInstanceFilter = true
						});
						pageQuestions.Options.Add(new Option
						{
							NextPageId = "E260",
							PrimaryText = "I am checking on an instance's LEVEL",
							GenerateInstanceFilter = true
						});
						pageQuestions.Options.Add(new Option
						{
							NextPageId = "E270",
							PrimaryText = "I am checking on an instance's HOST",
							GenerateInstanceFilter = true
						});
					}
					if (this._checkMode == WizardVM.StartPageOptions.Annotative)
					{
						pageQuestions.Options.Add(new Option
						{
							NextPageId = "E200",
							PrimaryText = "I want information on an instance's VIEW",
							GenerateInstanceFilter = true
						});
					}
					if (this._checkMode == WizardVM.StartPageOptions.ElementCheck || this._checkMode == WizardVM.StartPageOptions.Annotative)
					{
						// Here AnswerArgs is a NamingArgs. When it arrives as continueArgs,
						// pg_Continue copies IsNumber and ObjectType into the NAME page.
						pageQuestions.Options.Add(new Option
						{
							NextPageId = "NAME",
							PrimaryText = "I want to know about a FAMILY NAME",
							GenerateInstanceFilter = false,
							AnswerArgs = new NamingArgs
							{
								IsNumber = false,
								ObjectType = PageName.NamingObjectTypes.Family
							}
						});
					}
					// Workset and option names apply to Datum and ElementCheck. Both flag
					// GenerateInstanceFilter, unlike FAMILY NAME.
					if (this._checkMode == WizardVM.StartPageOptions.Datum || this._checkMode == WizardVM.StartPageOptions.ElementCheck)
					{
						pageQuestions.Options.Add(new Option
						{
							NextPageId = "NAME",
							PrimaryText = "I want to know about an instance's WORKSET",
							GenerateInstanceFilter = true,
							AnswerArgs = new NamingArgs
							{
								IsNumber = false,
								ObjectType = PageName.NamingObjectTypes.Workset
							}
						});
						pageQuestions.Options.Add(new Option
						{
							NextPageId = "NAME",
							PrimaryText = "I want to know what OPTION an instance is in",
							GenerateInstanceFilter = true,
							AnswerArgs = new NamingArgs
							{
								IsNumber = false,
								ObjectType = PageName.NamingObjectTypes.Option
							}
						});
					}
					// STRUCTURAL TYPE appears only for element checks whose discipline is
					// Structural.
					if (this._checkMode == WizardVM.StartPageOptions.ElementCheck && this._disciplineFilter == WizardVM.CategoryOptions.Structural)
					{
						pageQuestions.Options.Add(new Option
						{
							NextPageId = "E240",
							PrimaryText = "I am looking up information on a STRUCTURAL TYPE",
							GenerateInstanceFilter = true
						});
					}
					optionPageVM = pageQuestions;
					break;
				}
				// The naming route passes the View object type on to NAME; the other route asks
				// E300 whether the instance is in a view at all.
				case "E200":
				{
					PageQuestions pageQuestions = new PageQuestions
					{
						PageId = "E200"
					};
					pageQuestions.Options.Add(new Option
					{
						NextPageId = "NAME",
						ButtonImage = this.GetButtonImage("E200_Name"),
						PrimaryText = "I am checking on the VIEW NAME of the instance",
						AnswerArgs = new NamingArgs
						{
							IsNumber = false,
							ObjectType = PageName.NamingObjectTypes.View
						}
					});
					pageQuestions.Options.Add(new Option
					{
						NextPageId = "E300",
						ButtonImage = this.GetButtonImage("E200_InView"),
						PrimaryText = "I want to see whether or not the instance IS IN A VIEW"
					});
					optionPageVM = pageQuestions;
					break;
				}
				// Lists the comparison conditions for a parameter filter. RequiresAdditionalData
				// marks the conditions that need a typed value; for the others, GetFilterForPage
				// stores "True" as the value.
				case "E210":
				{
					PageParameter pg = new PageParameter
					{
						PageId = "E210",
						NextPageId = "REPEAT"
					};
					pg.Items.Add(new ListItemVM
					{
						Id = FilterVM.Conditions.Equal,
						RequiresAdditionalData = true,
						Value = sharedData.GetConditionDisplayLong(FilterVM.Conditions.Equal, false)
					});
					pg.Items.Add(new ListItemVM
					{
						Id = FilterVM.Conditions.NotEqual,
						RequiresAdditionalData = true,
						Value = sharedData.GetConditionDisplayLong(FilterVM.Conditions.NotEqual, false)
					});
					pg.Items.Add(new ListItemVM
					{
						Id = FilterVM.Conditions.GreaterThan,
						RequiresAdditionalData = true,
						Value = sharedData.GetConditionDisplayLong(FilterVM.Conditions.GreaterThan, false)
					});
					pg.Items.Add(new ListItemVM
					{
						Id = FilterVM.Conditions.LessThan,
						RequiresAdditionalData = true,
						Value = sharedData.GetConditionDisplayLong(FilterVM.Conditions.LessThan, false)
					});
					pg.Items.Add(new ListItemVM
					{
						Id = FilterVM.Conditions.GreaterOrEqual,
						RequiresAdditionalData = true,
						Value = sharedData.GetConditionDisplayLong(FilterVM.Conditions.GreaterOrEqual, false)
					});
					pg.Items.Add(new ListItemVM
					{
						Id = FilterVM.Conditions.LessOrEqual,
						RequiresAdditionalData = true,
						Value = sharedData.GetConditionDisplayLong(FilterVM.Conditions.LessOrEqual, false)
					});
					pg.Items.Add(new ListItemVM
					{
						Id = FilterVM.Conditions.Contains,
						RequiresAdditionalData = true,
						Value = sharedData.GetConditionDisplayLong(FilterVM.Conditions.Contains, false)
					});
					pg.Items.Add(new ListItemVM
					{
						Id = FilterVM.Conditions.DoesNotContain,
						RequiresAdditionalData = true,
						Value = sharedData.GetConditionDisplayLong(FilterVM.Conditions.DoesNotContain, false)
					});
					pg.Items.Add(new ListItemVM
					{
						Id = FilterVM.Conditions.Defined,
						RequiresAdditionalData = false,
						Value = sharedData.GetConditionDisplayLong(FilterVM.Conditions.Defined, false)
					});
					pg.Items.Add(new ListItemVM
					{
						Id = FilterVM.Conditions.Undefined,
						RequiresAdditionalData = false,
						Value = sharedData.GetConditionDisplayLong(FilterVM.Conditions.Undefined, false)
					});
					pg.Items.Add(new ListItemVM
					{
						Id = FilterVM.Conditions.HasValue,
						RequiresAdditionalData = false,
						Value = sharedData.GetConditionDisplayLong(FilterVM.Conditions.HasValue, false)
					});
					pg.Items.Add(new ListItemVM
					{
						Id = FilterVM.Conditions.HasNoValue,
						RequiresAdditionalData = false,
						Value = sharedData.GetConditionDisplayLong(FilterVM.Conditions.HasNoValue, false)
					});
					pg.Items.Add(new ListItemVM
					{
						Id = FilterVM.Conditions.MatchesParameter,
						RequiresAdditionalData = true,
						Value = sharedData.GetConditionDisplayLong(FilterVM.Conditions.MatchesParameter, false)
					});
					pg.Items.Add(new ListItemVM
					{
						Id = FilterVM.Conditions.DoesNotMatchParameter,
						RequiresAdditionalData = true,
						Value = sharedData.GetConditionDisplayLong(FilterVM.Conditions.DoesNotMatchParameter, false)
					});
					optionPageVM = pg;
					break;
				}
				// The Room or Space answer travels on to E310 and its follow-up pages.
				case "E220":
				{
					PageQuestions pageQuestions = new PageQuestions
					{
						PageId = "E220"
					};
					pageQuestions.Options.Add(new Option
					{
						NextPageId = "E310",
						ButtonImage = this.GetButtonImage("E220_Room"),
						PrimaryText = "I am checking on a ROOM",
						AnswerArgs = WizardVM.RoomSpaceOptions.Room
					});
					pageQuestions.Options.Add(new Option
					{
						NextPageId = "E310",
						ButtonImage = this.GetButtonImage("E220_Space"),
						PrimaryText = "I am checking on a SPACE",
						AnswerArgs = WizardVM.RoomSpaceOptions.Space
					});
					optionPageVM = pageQuestions;
					break;
				}
				// The two naming options hand the phase-created or phase-demolished object type to
				// NAME; the status option goes to E320.
				case "E230":
				{
					PageQuestions pageQuestions = new PageQuestions
					{
						PageId = "E230"
					};
					pageQuestions.Options.Add(new Option
					{
						NextPageId = "NAME",
						ButtonImage = this.GetButtonImage("E230_Created"),
						PrimaryText = "I want to know what the PHASE CREATED for the element is",
						AnswerArgs = new NamingArgs
						{
							IsNumber = false,
							ObjectType = PageName.NamingObjectTypes.PhaseCreated
						}
					});
					pageQuestions.Options.Add(new Option
					{
						NextPageId = "NAME",
						ButtonImage = this.GetButtonImage("E230_Demolished"),
						PrimaryText = "I want to know what the PHASE DEMOLISHED for the element is",
						AnswerArgs = new NamingArgs
						{
							IsNumber = false,
							ObjectType = PageName.NamingObjectTypes.PhaseDemolished
						}
					});
					pageQuestions.Options.Add(new Option
					{
						NextPageId = "E320",
						ButtonImage = this.GetButtonImage("E230_Status"),
						PrimaryText = "I want to filter based on the instance's PHASE STATUS"
					});
					optionPageVM = pageQuestions;
					break;
				}
				// Each Id is the value stored in the structural type filter, and Value is the
				// label shown. For example, picking NON-STRUCTURAL stores "NonStructural".
				case "E240":
				{
					PageYesNoFilter page = new PageYesNoFilter
					{
						PageId = "E240",
						NextPageId = "REPEAT"
					};
					page.Options.Add(new ListItemVM
					{
						Id = "Beam",
						Value = "BEAM"
					});
					page.Options.Add(new ListItemVM
					{
						Id = "Brace",
						Value = "BRACE"
					});
					page.Options.Add(new ListItemVM
					{
						Id = "Column",
						Value = "COLUMN"
					});
					page.Options.Add(new ListItemVM
					{
						Id = "Footing",
						Value = "FOOTING"
					});
					page.Options.Add(new ListItemVM
					{
						Id = "NonStructural",
						Value = "NON-STRUCTURAL"
					});
					page.Options.Add(new ListItemVM
					{
						Id = "UnknownFraming",
						Value = "UNKNOWN FRAMING"
					});
					optionPageVM = page;
					break;
				}
				// Free text that GetFilterForPage compares for equality with an element's full API
				// class name.
				case "E250":
				{
					PageTextEntry page = new PageTextEntry
					{
						PageId = "E250",
						NextPageId = "REPEAT"
					};
					optionPageVM = page;
					break;
				}
				// Level naming goes to NAME; elevation goes to E330, where the level's elevation
				// is compared numerically.
				case "E260":
				{
					PageQuestions pageQuestions = new PageQuestions
					{
						PageId = "E260"
					};
					pageQuestions.Options.Add(new Option
					{
						NextPageId = "NAME",
						ButtonImage = this.GetButtonImage("E260_Name"),
						PrimaryText = "I am filtering by a LEVEL NAME",
						AnswerArgs = new NamingArgs
						{
							IsNumber = false,
							ObjectType = PageName.NamingObjectTypes.Level
						}
					});
					pageQuestions.Options.Add(new Option
					{
						NextPageId = "E330",
						ButtonImage = this.GetButtonImage("E260_Elevation"),
						PrimaryText = "I am checking on a LEVEL'S ELEVATION"
					});
					optionPageVM = pageQuestions;
					break;
				}
				// E340 asks only whether a host exists; E350 filters on a parameter read from the
				// host.
				case "E270":
				{
					PageQuestions pageQuestions = new PageQuestions
					{
						PageId = "E270"
					};
					pageQuestions.Options.Add(new Option
					{
						NextPageId = "E340",
						ButtonImage = this.GetButtonImage("E270_Hosted"),
						PrimaryText = "I am checking if an element IS HOSTED"
					});
					pageQuestions.Options.Add(new Option
					{
						NextPageId = "E350",
						ButtonImage = this.GetButtonImage("E270_Parameter"),
						PrimaryText = "I am checking on a PARAMETER on the HOST"
					});
					optionPageVM = pageQuestions;
					break;
				}
				case "E300":
				{
					PageQuestions pageQuestions = new PageQuestions
					{
						PageId = "E300"
					};
					pageQuestions.Options.Add(new Option
					{
						NextPageId = "REPEAT",
						ButtonImage = this.GetButtonImage("E300_InView"),
						AnswerArgs = true,
						PrimaryText = "The instance IS IN A VIEW"
					});
					pageQuestions.Options.Add(new Option
					{
						NextPageId = "REPEAT",
						ButtonImage = this.GetButtonImage("E300_NoView"),
						AnswerArgs = false,
						PrimaryText = "The instance IS NOT IN ANY VIEW"
					});
					optionPageVM = pageQuestions;
					break;
				}
				// Both naming options use the Room object type. IsNumber switches the NAME filter
				// property from Name to Number.
				case "E310":
				{
					PageQuestions pageQuestions = new PageQuestions
					{
						PageId = "E310"
					};
					pageQuestions.Options.Add(new Option
					{
						NextPageId = "NAME",
						ButtonImage = this.GetButtonImage("E310_Name"),
						PrimaryText = "I want to check on an element's <RoomOrSpace> NAME",
						AnswerArgs = new NamingArgs
						{
							IsNumber = false,
							ObjectType = PageName.NamingObjectTypes.Room
						}
					});
					pageQuestions.Options.Add(new Option
					{
						NextPageId = "NAME",
						ButtonImage = this.GetButtonImage("E310_Number"),
						PrimaryText = "I want to check on an element's <RoomOrSpace> NUMBER",
						AnswerArgs = new NamingArgs
						{
							IsNumber = true,
							ObjectType = PageName.NamingObjectTypes.Room
						}
					});
					pageQuestions.Options.Add(new Option
					{
						NextPageId = "E400",
						ButtonImage = this.GetButtonImage("E310_Placed"),
						PrimaryText = "I want to find out whether or not an element is in a <RoomOrSpace> at all"
					});
					optionPageVM = pageQuestions;
					break;
				}
				// The page's Text becomes the filter property and the chosen status becomes the
				// value.
				case "E320":
				{
					PageTextAndOptions page = new PageTextAndOptions
					{
						PageId = "E320"
					};
					page.Options.Add(new Option
					{
						NextPageId = "REPEAT",
						ButtonImage = this.GetButtonImage("E320_Existing"),
						PrimaryText = "EXISTING",
						AnswerArgs = WizardVM.PhaseStatusOptions.Existing
					});
					page.Options.Add(new Option
					{
						NextPageId = "REPEAT",
						ButtonImage = this.GetButtonImage("E320_New"),
						PrimaryText = "NEW",
						AnswerArgs = WizardVM.PhaseStatusOptions.New
					});
					page.Options.Add(new Option
					{
						NextPageId = "REPEAT",
						ButtonImage = this.GetButtonImage("E320_Temporary"),
						PrimaryText = "TEMPORARY",
						AnswerArgs = WizardVM.PhaseStatusOptions.Temporary
					});
					page.Options.Add(new Option
					{
						NextPageId = "REPEAT",
						ButtonImage = this.GetButtonImage("E320_Demolished"),
						PrimaryText = "DEMOLISHED",
						AnswerArgs = WizardVM.PhaseStatusOptions.Demolished
					});
					page.Options.Add(new Option
					{
						NextPageId = "REPEAT",
						ButtonImage = this.GetButtonImage("E320_Future"),
						PrimaryText = "FUTURE",
						AnswerArgs = WizardVM.PhaseStatusOptions.Future
					});
					optionPageVM = page;
					break;
				}
				// The comparer and the level height are entered on PageLevel; pg_Continue adds a
				// filter from it only when the page is not user defined.
				case "E330":
				{
					PageLevel page = new PageLevel
					{
						PageId = "E330",
						NextPageId = "REPEAT"
					};
					optionPageVM = page;
					break;
				}
				case "E340":
				{
					PageQuestions pageQuestions = new PageQuestions
					{
						PageId = "E340"
					};
					pageQuestions.Options.Add(new Option
					{
						NextPageId = "REPEAT",
						ButtonImage = this.GetButtonImage("E340_Defined"),
						PrimaryText = "The instance IS HOSTED",
						AnswerArgs = true
					});
					pageQuestions.Options.Add(new Option
					{
						NextPageId = "REPEAT",
						ButtonImage = this.GetButtonImage("E340_Undefined"),
						PrimaryText = "The instance IS NOT HOSTED",
						AnswerArgs = false
					});
					optionPageVM = pageQuestions;
					break;
				}
				// Same condition list as E210, except that MatchesParameter and
				// DoesNotMatchParameter get their display text with the second argument true
				// instead of false.
				case "E350":
				{
					PageParameter pg = new PageParameter
					{
						PageId = "E350",
						NextPageId = "REPEAT"
					};
					pg.Items.Add(new ListItemVM
					{
						Id = FilterVM.Conditions.Equal,
						RequiresAdditionalData = true,
						Value = sharedData.GetConditionDisplayLong(FilterVM.Conditions.Equal, false)
					});
					pg.Items.Add(new ListItemVM
					{
						Id = FilterVM.Conditions.NotEqual,
						RequiresAdditionalData = true,
						Value = sharedData.GetConditionDisplayLong(FilterVM.Conditions.NotEqual, false)
					});
					pg.Items.Add(new ListItemVM
					{
						Id = FilterVM.Conditions.GreaterThan,
						RequiresAdditionalData = true,
						Value = sharedData.GetConditionDisplayLong(FilterVM.Conditions.GreaterThan, false)
					});
					pg.Items.Add(new ListItemVM
					{
						Id = FilterVM.Conditions.LessThan,
						RequiresAdditionalData = true,
						Value = sharedData.GetConditionDisplayLong(FilterVM.Conditions.LessThan, false)
					});
					pg.Items.Add(new ListItemVM
					{
						Id = FilterVM.Conditions.GreaterOrEqual,
						RequiresAdditionalData = true,
						Value = sharedData.GetConditionDisplayLong(FilterVM.Conditions.GreaterOrEqual, false)
					});
					pg.Items.Add(new ListItemVM
					{
						Id = FilterVM.Conditions.LessOrEqual,
						RequiresAdditionalData = true,
						Value = sharedData.GetConditionDisplayLong(FilterVM.Conditions.LessOrEqual, false)
					});
					pg.Items.Add(new ListItemVM
					{
						Id = FilterVM.Conditions.Contains,
						RequiresAdditionalData = true,
						Value = sharedData.GetConditionDisplayLong(FilterVM.Conditions.Contains, false)
					});
					pg.Items.Add(new ListItemVM
					{
						Id = FilterVM.Conditions.DoesNotContain,
						RequiresAdditionalData = true,
						Value = sharedData.GetConditionDisplayLong(FilterVM.Conditions.DoesNotContain, false)
					});
					pg.Items.Add(new ListItemVM
					{
						Id = FilterVM.Conditions.Defined,
						RequiresAdditionalData = false,
						Value = sharedData.GetConditionDisplayLong(FilterVM.Conditions.Defined, false)
					});
					pg.Items.Add(new ListItemVM
					{
						Id = FilterVM.Conditions.Undefined,
						RequiresAdditionalData = false,
						Value = sharedData.GetConditionDisplayLong(FilterVM.Conditions.Undefined, false)
					});
					pg.Items.Add(new ListItemVM
					{
						Id = FilterVM.Conditions.HasValue,
						RequiresAdditionalData = false,
						Value = sharedData.GetConditionDisplayLong(FilterVM.Conditions.HasValue, false)
					});
					pg.Items.Add(new ListItemVM
					{
						Id = FilterVM.Conditions.HasNoValue,
						RequiresAdditionalData = false,
						Value = sharedData.GetConditionDisplayLong(FilterVM.Conditions.HasNoValue, false)
					});
					pg.Items.Add(new ListItemVM
					{
						Id = FilterVM.Conditions.MatchesParameter,
						RequiresAdditionalData = true,
						Value = sharedData.GetConditionDisplayLong(FilterVM.Conditions.MatchesParameter, true)
					});
					pg.Items.Add(new ListItemVM
					{
						Id = FilterVM.Conditions.DoesNotMatchParameter,
						RequiresAdditionalData = true,
						Value = sharedData.GetConditionDisplayLong(FilterVM.Conditions.DoesNotMatchParameter, true)
					});
					optionPageVM = pg;
					break;
				}
				// True and false become "True" and "False" for the Room or Space Is Defined
				// filter.
				case "E400":
				{
					PageQuestions pageQuestions = new PageQuestions
					{
						PageId = "E400"
					};
					pageQuestions.Options.Add(new Option
					{
						NextPageId = "REPEAT",
						ButtonImage = this.GetButtonImage("E400_Defined"),
						PrimaryText = "The element HAS A DEFINED <RoomOrSpace>",
						AnswerArgs = true
					});
					pageQuestions.Options.Add(new Option
					{
						NextPageId = "REPEAT",
						ButtonImage = this.GetButtonImage("E400_Undefined"),
						PrimaryText = "The element DOES NOT HAVE A DEFINED <RoomOrSpace>",
						AnswerArgs = false
					});
					optionPageVM = pageQuestions;
					break;
				}
				// ObjectType and IsNumber are not set here; pg_Continue sets them afterwards from
				// continueArgs.
				case "NAME":
				{
					PageName page = new PageName
					{
						PageId = "NAME",
						NextPageId = "REPEAT"
					};
					optionPageVM = page;
					break;
				}
				// Ends a filter group. The user can name the check, add another filter to the same
				// group, or return to ELEMENT for a new group, whose first category filter gets
				// the Or operator.
				case "REPEAT":
				{
					PageQuestions pageQuestions = new PageQuestions
					{
						PageId = "REPEAT"
					};
					pageQuestions.Options.Add(new Option
					{
						NextPageId = "DONE",
						ButtonImage = this.GetButtonImage("Repeat_Name"),
						PrimaryText = "I am done building this check and ready to NAME it"
					});
					// False only when leaving E110 through the placed-instances answer.
					if (showFilterOnRepeat)
					{
						pageQuestions.Options.Add(new Option
						{
							NextPageId = "FILTER",
							ButtonImage = this.GetButtonImage("Repeat_Filter"),
							PrimaryText = "I want to add another FILTER to this check"
						});
					}
					pageQuestions.Options.Add(new Option
					{
						NextPageId = "ELEMENT",
						ButtonImage = this.GetButtonImage("Repeat_Condition"),
						PrimaryText = "I want to repeat the steps to add another FILTER GROUP to the check"
					});
					optionPageVM = pageQuestions;
					break;
				}
				case "USER DEFINED":
				{
					PageUserDefined page = new PageUserDefined
					{
						PageId = "USER DEFINED",
						NextPageId = "REPEAT"
					};
					optionPageVM = page;
					break;
				}
				// Pre-fills the final page from the check; on the M240 path, Name and Description
				// have already been set by GetFilterForPage. Element and custom checks show the
				// check's Name, and other model checks show the selected check's title.
				case "DONE":
				{
					PageDone pageDone = new PageDone();
					pageDone.PageId = "DONE";
					pageDone.Description = this._buildingCheck.Description;
					pageDone.FailText = this._buildingCheck.FailureMessage;
					pageDone.Name = (this._buildingCheck.IsElementCheck || this._buildingCheck.SelectedCheck.CheckType == CheckVM.CheckTypes.Custom) ? this._buildingCheck.Name : this._buildingCheck.SelectedCheck.CheckTitle;
					// Failure text is offered only for element checks.
					pageDone.ShowFailureText = this._buildingCheck.IsElementCheck;
					optionPageVM = pageDone;
					break;
				}
			}
			// An unknown id produces no page and no Continue subscription.
			if (optionPageVM == null)
			{
				return null;
			}
			optionPageVM.Continue += new OptionPageVM.ContinueDelegate(this.pg_Continue);
			return optionPageVM;
		}

		/// <summary>
		/// Turns a page's current answers into filters bound to the check being built, without
		/// adding them; the callers add them and record them on the page. Every case except ELEMENT
		/// sets Operator from _includeMode, and ids with no case return null.
		/// </summary>
		private List<FilterVM> GetFilterForPage(OptionPageVM pg)
		{
			switch (pg.PageId)
			{
				case "ELEMENT":
				{
					// Only the first category filter of a group gets Or, and only when the check
					// already has filters. For example, with 3 filters present and Walls and Doors
					// ticked, Walls gets Or and Doors keeps the default operator; the first group
					// of a check gets no Or.
					bool needsOr = this._buildingCheck.Filters.Count > 0;
					List<FilterVM> filters = new List<FilterVM>();
					foreach (ListItemVM li in (pg as PageListSelect).ListItems.Where(x => x.IsChecked))
					{
						FilterVM categoryFilter = new FilterVM(this._buildingCheck);
						categoryFilter.Category = FilterVM.Categories.Category;
						categoryFilter.Condition = FilterVM.Conditions.Included;
						// The list item's Id, as text, identifies the category. Included with the
						// value "True" selects elements of that category.
						categoryFilter.Property = li.Id.ToString();
						categoryFilter.Value = "True";
						if (needsOr)
						{
							categoryFilter.Operator = FilterVM.Operators.Or;
							needsOr = false;
						}
						filters.Add(categoryFilter);
					}
					return filters;
				}
				case "E210":
				{
					FilterVM filterVM = new FilterVM(this._buildingCheck);
					PageParameter pageParameter = pg as PageParameter;
					filterVM.Category = FilterVM.Categories.Parameter;
					filterVM.Property = pageParameter.ParameterName;
					filterVM.Condition = (FilterVM.Conditions)pageParameter.SelectedItem.Id;
					// Conditions that need no typed value store true.ToString(), which is "True".
					filterVM.Value = (pageParameter.SelectedItem.RequiresAdditionalData ? pageParameter.ParameterValue : true.ToString());
					filterVM.Operator = ((!this._includeMode) ? FilterVM.Operators.Exclude : FilterVM.Operators.And);
					filterVM.UnitClass = pageParameter.UnitClass;
					filterVM.Unit = pageParameter.Unit;
					return new List<FilterVM>
					{
						filterVM
					};
				}
				case "E240":
				{
					FilterVM filterVM = new FilterVM(this._buildingCheck);
					PageYesNoFilter pageYesNoFilter = pg as PageYesNoFilter;
					filterVM.Category = FilterVM.Categories.StructuralType;
					filterVM.Property = "Value";
					// IsYes chooses Equal or NotEqual against the picked structural type Id.
					filterVM.Condition = (pageYesNoFilter.IsYes ? FilterVM.Conditions.Equal : FilterVM.Conditions.NotEqual);
					filterVM.Value = pageYesNoFilter.SelectedItem.Id.ToString();
					filterVM.Operator = ((!this._includeMode) ? FilterVM.Operators.Exclude : FilterVM.Operators.And);
					return new List<FilterVM>
					{
						filterVM
					};
				}
				case "E250":
				{
					FilterVM filterVM = new FilterVM(this._buildingCheck);
					PageTextEntry pageTextEntry = pg as PageTextEntry;
					filterVM.Category = FilterVM.Categories.APIType;
					filterVM.Property = "Full Class Name";
					filterVM.Condition = FilterVM.Conditions.Equal;
					filterVM.Value = pageTextEntry.Text;
					filterVM.Operator = ((!this._includeMode) ? FilterVM.Operators.Exclude : FilterVM.Operators.And);
					return new List<FilterVM>
					{
						filterVM
					};
				}
				case "E300":
				{
					FilterVM filterVM = new FilterVM(this._buildingCheck);
					filterVM.Category = FilterVM.Categories.View;
					filterVM.Property = "Is Defined";
					// AnswerArgs true, the IS IN A VIEW answer, gives "True". No Condition is
					// assigned in this case.
					filterVM.Value = ((bool)(pg as PageQuestions).SelectedOption.AnswerArgs) ? "True" : "False";
					filterVM.Operator = ((!this._includeMode) ? FilterVM.Operators.Exclude : FilterVM.Operators.And);
					return new List<FilterVM>
					{
						filterVM
					};
				}
				case "E320":
				{
					WizardVM.PhaseStatusOptions phaseStatus = (WizardVM.PhaseStatusOptions)(pg as PageTextAndOptions).SelectedOption.AnswerArgs;
					FilterVM filterVM = new FilterVM(this._buildingCheck);
					filterVM.Category = FilterVM.Categories.PhaseStatus;
					// The property is the page's free text and the value is the status name,
					// compared with Equal.
					filterVM.Property = (pg as PageTextAndOptions).Text;
					filterVM.Condition = FilterVM.Conditions.Equal;
					filterVM.Value = phaseStatus.ToString();
					filterVM.Operator = ((!this._includeMode) ? FilterVM.Operators.Exclude : FilterVM.Operators.And);
					return new List<FilterVM>
					{
						filterVM
					};
				}
				case "E330":
				{
					PageLevel pageLevel = pg as PageLevel;
					FilterVM filterVM = new FilterVM(this._buildingCheck);
					filterVM.Category = FilterVM.Categories.Level;
					filterVM.Property = "Elevation";
					// The condition is the Id of the first checked comparer, and LevelHeight is
					// stored as text through ToString.
					filterVM.Condition = (FilterVM.Conditions)pageLevel.Comparers.Where(x => x.IsChecked).FirstOrDefault().Id;
					filterVM.Value = pageLevel.LevelHeight.ToString();
					filterVM.Operator = ((!this._includeMode) ? FilterVM.Operators.Exclude : FilterVM.Operators.And);
					return new List<FilterVM>
					{
						filterVM
					};
				}
				case "E340":
				{
					FilterVM filterVM = new FilterVM(this._buildingCheck);
					filterVM.Category = FilterVM.Categories.Host;
					filterVM.Property = "Is Defined";
					filterVM.Condition = FilterVM.Conditions.Equal;
					// E340's true answer, IS HOSTED, gives "True" under Equal.
					filterVM.Value = ((bool)(pg as PageQuestions).SelectedOption.AnswerArgs) ? "True" : "False";
					filterVM.Operator = ((!this._includeMode) ? FilterVM.Operators.Exclude : FilterVM.Operators.And);
					return new List<FilterVM>
					{
						filterVM
					};
				}
				case "E350":
				{
					FilterVM filterVM = new FilterVM(this._buildingCheck);
					PageParameter pageParameter = pg as PageParameter;
					filterVM.Category = FilterVM.Categories.HostParameter;
					filterVM.Property = pageParameter.ParameterName;
					filterVM.Condition = (FilterVM.Conditions)pageParameter.SelectedItem.Id;
					// Same value rule as E210, but with the HostParameter category, so the
					// parameter is read from the host.
					filterVM.Value = (pageParameter.SelectedItem.RequiresAdditionalData ? pageParameter.ParameterValue : true.ToString());
					filterVM.Operator = ((!this._includeMode) ? FilterVM.Operators.Exclude : FilterVM.Operators.And);
					filterVM.Unit = pageParameter.Unit;
					filterVM.UnitClass = pageParameter.UnitClass;
					return new List<FilterVM>
					{
						filterVM
					};
				}
				case "E400":
				{
					FilterVM filterVM = new FilterVM(this._buildingCheck);
					// Any value other than Room, including an unset one, selects the Space
					// category.
					filterVM.Category = ((pg as PageQuestions).SelectedOption.RoomSpaceOption == WizardVM.RoomSpaceOptions.Room) ? FilterVM.Categories.Room : FilterVM.Categories.Space;
					filterVM.Property = "Is Defined";
					filterVM.Value = ((bool)(pg as PageQuestions).SelectedOption.AnswerArgs) ? "True" : "False";
					filterVM.Operator = ((!this._includeMode) ? FilterVM.Operators.Exclude : FilterVM.Operators.And);
					return new List<FilterVM>
					{
						filterVM
					};
				}
				case "NAME":
				{
					FilterVM filterVM = new FilterVM(this._buildingCheck);
					PageName pageName = pg as PageName;
					// Name is the default property; only Room and Space switch it to Number, and
					// only when IsNumber is set.
					filterVM.Property = "Name";
					switch (pageName.ObjectType)
					{
						case PageName.NamingObjectTypes.Family:
							filterVM.Category = FilterVM.Categories.Family;
							break;
						case PageName.NamingObjectTypes.Level:
							filterVM.Category = FilterVM.Categories.Level;
							break;
						case PageName.NamingObjectTypes.Option:
							filterVM.Category = FilterVM.Categories.DesignOption;
							break;
						case PageName.NamingObjectTypes.PhaseCreated:
							filterVM.Category = FilterVM.Categories.PhaseCreated;
							break;
						case PageName.NamingObjectTypes.PhaseDemolished:
							filterVM.Category = FilterVM.Categories.PhaseDemolished;
							break;
						case PageName.NamingObjectTypes.Room:
							filterVM.Category = FilterVM.Categories.Room;
							if (pageName.IsNumber)
							{
								filterVM.Property = "Number";
							}
							break;
						case PageName.NamingObjectTypes.Space:
							filterVM.Category = FilterVM.Categories.Space;
							if (pageName.IsNumber)
							{
								filterVM.Property = "Number";
							}
							break;
						case PageName.NamingObjectTypes.View:
							filterVM.Category = FilterVM.Categories.View;
							break;
						case PageName.NamingObjectTypes.Workset:
							filterVM.Category = FilterVM.Categories.Workset;
							break;
					}
					// As in E330, the condition comes from the first checked comparer, and the
					// page's text is the value.
					filterVM.Condition = (FilterVM.Conditions)pageName.Comparers.Where(x => x.IsChecked).FirstOrDefault().Id;
					filterVM.Value = pageName.Text;
					filterVM.Operator = ((!this._includeMode) ? FilterVM.Operators.Exclude : FilterVM.Operators.And);
					return new List<FilterVM>
					{
						filterVM
					};
				}
				case "M240":
				{
					// Besides building the filter, each option writes a fixed Name and Description
					// onto the check, which the DONE page then shows.
					WizardVM.CoordinationOptions coordinationOption = (WizardVM.CoordinationOptions)(pg as PageQuestions).SelectedOption.AnswerArgs;
					FilterVM filterVM = new FilterVM(this._buildingCheck);
					bool addInstanceFilter = false;
					switch (coordinationOption)
					{
						case WizardVM.CoordinationOptions.Duplicate:
							addInstanceFilter = true;
							filterVM.Category = FilterVM.Categories.Redundant;
							filterVM.Property = "Location";
							filterVM.Condition = FilterVM.Conditions.Equal;
							filterVM.Value = "True";
							this._buildingCheck.Name = "Duplicate Model Elements";
							this._buildingCheck.Description = "Check for any elements that are duplicates, meaning identical elements at the same location and base level.  This does not include Walls or In-Place Families.";
							break;
						case WizardVM.CoordinationOptions.GenericModel:
							filterVM.Category = FilterVM.Categories.Category;
							filterVM.Condition = FilterVM.Conditions.Included;
							// Looks up the top-level category entry (empty ParentName) named
							// Generic Models and uses its BICValue as the category property; the
							// first match wins.
							filterVM.Property = (from x in sharedData.CategoryDataObjects
								where String.IsNullOrEmpty(x.ParentName) && x.Name == "Generic Models"
								select x).FirstOrDefault().BICValue;
							filterVM.Value = "True";
							addInstanceFilter = true;
							this._buildingCheck.Name = "Generic Models";
							this._buildingCheck.Description = "Check for any elements in the category 'Generic Model'.";
							break;
						case WizardVM.CoordinationOptions.InPlace:
							filterVM.Category = FilterVM.Categories.Family;
							filterVM.Property = "Is In-Place";
							filterVM.Condition = FilterVM.Conditions.Equal;
							filterVM.Value = "True";
							addInstanceFilter = true;
							this._buildingCheck.Name = "In-Place Families";
							this._buildingCheck.Description = "Check if any In-Place Families exist in the model.";
							break;
						case WizardVM.CoordinationOptions.Mass:
							filterVM.Category = FilterVM.Categories.Category;
							filterVM.Condition = FilterVM.Conditions.Included;
							// Same lookup as for generic models, for the top-level category named
							// Mass.
							filterVM.Property = (from x in sharedData.CategoryDataObjects
								where String.IsNullOrEmpty(x.ParentName) && x.Name == "Mass"
								select x).FirstOrDefault().BICValue;
							filterVM.Value = "True";
							addInstanceFilter = true;
							this._buildingCheck.Name = "Mass Elements";
							this._buildingCheck.Description = "Check if any Mass Elements have been placed in the model.";
							break;
						case WizardVM.CoordinationOptions.ModelGroup:
							filterVM.Category = FilterVM.Categories.APIType;
							filterVM.Property = "Full Class Name";
							filterVM.Condition = FilterVM.Conditions.Equal;
							// Matches by full class name, and no instance filter is added for this
							// option.
							filterVM.Value = "Autodesk.Revit.DB.Group";
							this._buildingCheck.Name = "Model Groups";
							this._buildingCheck.Description = "Check if any Model Groups exist in the model, whether or not they are placed.";
							break;
					}
					filterVM.Operator = ((!this._includeMode) ? FilterVM.Operators.Exclude : FilterVM.Operators.And);
					// Duplicates, generic models, in-place families and masses also get the
					// instance filter, which makes two filters; model groups get only their own.
					return addInstanceFilter ? new List<FilterVM>
					{
						filterVM,
						this.GetInstanceFilter()
					} : new List<FilterVM>
					{
						filterVM
					};
				}
				default:
					return null;
			}
		}

		/// <summary>
		/// Resolves a short name to a PNG under Images/WizardIcons in the RMCCommon assembly
		/// resources; for example, "E110_Match" maps to E110_Match.png in that folder.
		/// </summary>
		private ImageSource GetButtonImage(string fileName)
		{
			string uriString = "pack://application:,,,/RMCCommon;component/Images/WizardIcons/" + fileName + ".png";
			return new BitmapImage(new Uri(uriString, UriKind.RelativeOrAbsolute));
		}

		/// <summary>
		/// Matches on Is Element Type equal to False, which restricts the check to instances rather
		/// than types. MODEL, E110 and several M240 options add it ahead of their own filter.
		/// </summary>
		private FilterVM GetInstanceFilter()
		{
			return new FilterVM(this._buildingCheck)
			{
				Category = FilterVM.Categories.TypeOrInstance,
				Property = "Is Element Type",
				Condition = FilterVM.Conditions.Equal,
				Value = "False"
			};
		}
	}
}
