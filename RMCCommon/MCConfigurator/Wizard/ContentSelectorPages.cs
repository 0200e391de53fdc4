/*
 * Picks the WPF DataTemplate for a wizard page view-model by testing its runtime type against each
 * page class in turn, returning the template set on the matching property. A null item gets no
 * template, and any other unrecognised object gets ErrorTemplate.
 */
using System.Windows;
using System.Windows.Controls;

namespace DORRENO.Revit.ModelChecker.MCConfigurator.Wizard
{
    /// <summary>
    /// Template Selector for various options pages.
    /// </summary>
    public class ContentSelectorPages : DataTemplateSelector
    {
        /// <summary>
        /// Returns an instance of a DataTemplate from specific template options.
        /// </summary>
        public DataTemplate DoneTemplate { get; set; }
        /// <summary>
        /// These properties start out null and must be set by the host; if one is left unset,
        /// SelectTemplate returns null for that page type.
        /// </summary>
        public DataTemplate LevelTemplate { get; set; }
        public DataTemplate ListTemplate { get; set; }
        public DataTemplate NameTemplate { get; set; }
        public DataTemplate ParameterTemplate { get; set; }
        public DataTemplate QuestionsTemplate { get; set; }
        public DataTemplate TextAndOptionsTemplate { get; set; }
        public DataTemplate TextTemplate { get; set; }
        public DataTemplate YesNoTemplate { get; set; }
        public DataTemplate UserDefinedTemplate { get; set; }
        public DataTemplate ErrorTemplate { get; set; }

        /// <summary>
        /// Select a template from the collection at runtime.
        /// </summary>
        /// <param name="item"></param>
        /// <param name="container"></param>
        /// <returns></returns>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // The tests run top to bottom and the first match wins, so a page that derives from an
            // earlier listed class gets that earlier template.
            if (item is PageDone) return DoneTemplate;
            if (item is PageLevel) return LevelTemplate;
            if (item is PageListSelect) return ListTemplate;
            if (item is PageName) return NameTemplate;
            if (item is PageParameter) return ParameterTemplate;
            if (item is PageQuestions) return QuestionsTemplate;
            if (item is PageTextAndOptions) return TextAndOptionsTemplate;
            if (item is PageTextEntry) return TextTemplate;
            if (item is PageYesNoFilter) return YesNoTemplate;
            if (item is PageUserDefined) return UserDefinedTemplate;
            // This test comes last because "is" is already false for null.
            if (item == null) return null;
            return ErrorTemplate;
        }
    }
}
