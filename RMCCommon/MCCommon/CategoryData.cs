/*
 * Plain data holder for one row of the category reference list: the built-in category value, its
 * name and parent name, and flags for the disciplines or kinds of element the category belongs to.
 */
namespace DORRENO.Revit.ModelChecker.MCCommon
{
    /// <summary>
    /// One Revit category as listed in the embedded CategoryReference.csv.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("{BICValue} : {Name}")]
    public class CategoryData
    {
        public string BICValue { get; set; }
        public string Name { get; set; }
        public string ParentName { get; set; }
        public bool IsArchitectural { get; set; }
        public bool IsMEP { get; set; }
        public bool IsStructural { get; set; }
        public bool IsAnnotative { get; set; }
        public bool IsDatum { get; set; }
        public bool IsView { get; set; }
    }
}
