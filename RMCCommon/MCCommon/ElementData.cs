namespace DORRENO.Revit.ModelChecker.MCCommon
{
    /// <summary>
    /// Descriptive data of a Revit element for presentation in the checker UI.
    /// </summary>
    public class ElementData
    {
        /// <summary>
        /// Unique ID of the element.
        /// </summary>
        public string ID { get; set; }
        /// <summary>
        /// Revit family name for the element.
        /// </summary>
        public string FamilyName { get; set; }
        /// <summary>
        /// Revit type name for the element.
        /// </summary>
        public string TypeName { get; set; }
        /// <summary>
        /// Revit category name for the element.
        /// </summary>
        public string CategoryName { get; set; }
        /// <summary>
        /// Revit name for the element.
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Revit generic element name for the element.
        /// </summary>
        public string GenericElementName { get; set; }

        /// <summary>
        /// Returns true if category has an entry.
        /// </summary>
        public bool HasCategory => !string.IsNullOrEmpty(CategoryName);
        /// <summary>
        /// Returns true if family has an entry.
        /// </summary>
        public bool HasFamily => !string.IsNullOrEmpty(FamilyName);
        /// <summary>
        /// Returns true if type has an entry.
        /// </summary>
        public bool HasType => !string.IsNullOrEmpty(TypeName);
        /// <summary>
        /// Returns true if name has an entry.
        /// </summary>
        public bool HasName => !string.IsNullOrEmpty(Name);

        /// <summary>
        /// Returns true if all other scalar data elements are missing
        /// and the generic element should be presented in the checker UI.
        /// </summary>
        public bool ShowGeneric => !HasCategory && !HasFamily && !HasType && !HasName;

        /// <summary>
        /// Returns new copy of this element.
        /// </summary>
        /// <returns>Copy of this element.</returns>
        public ElementData Clone()
        {
            // Every property is copied, including ID, so the copy still refers to the same Revit
            // element. Strings are immutable, so setting a property on either instance never
            // changes the other. The Has flags and ShowGeneric are computed rather than stored, so
            // they follow the copied values, and an empty string counts as missing just like null.
            // Any property added to this class must also be set here, or the copy will leave it
            // unset.
            return new ElementData()
            {
                ID = ID,
                FamilyName = FamilyName,
                TypeName = TypeName,
                CategoryName = CategoryName,
                Name = Name,
                GenericElementName = GenericElementName
            };
        }

    }
} 
