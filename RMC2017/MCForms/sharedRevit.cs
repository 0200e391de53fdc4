/*
 * Static helpers that the model checks share for reading Revit elements. They build type lists
 * from instances and resolve parameters by name or built-in id through the element, its type and
 * its family. They turn parameter values into text, test a FilterVM condition against an element
 * and format display names. GetParameter feeds GetParamValue, which feeds CheckConditionMatch, so
 * the text formats chosen there decide how filter comparisons behave. ShowElement and ShowElems
 * select and zoom to reported elements through the static RevitApp, which must be assigned before
 * they run.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using DORRENO.Revit.ModelChecker.MCCommon;
using DORRENO.Revit.ModelChecker.MCCommon.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

namespace DORRENO.Revit.ModelChecker.MCForms
{
    public static class sharedRevit
    {
        /// <summary>
        /// Shared application handle; ShowElement shows an error box instead of acting when it is
        /// null.
        /// </summary>
        public static UIApplication RevitApp { get; set; }

        /// <summary>
        /// Fills instList with the category's instances and typeList with their types. It returns
        /// null on success, or a message whose placeholder is replaced with the category name.
        /// </summary>
        public static string GetTypeAndInstanceList(BuiltInCategory Cat, UIDocument doc, out List<Element> instList, out List<Element> typeList)
        {
            instList = ObjectRetrieval.GetAllByCategory(Cat, ObjectRetrieval.ObjectHeirarchy.InstanceOnly, doc, false, true, ObjectRetrieval.ViewOption.Any);

            typeList = new List<Element>();
            string message = ConstructTypeList(instList, doc, out typeList);

            if (!string.IsNullOrEmpty(message))
            {
                message = message.Replace("**typetext**", "category '" + doc.Document.Settings.Categories.get_Item(Cat).Name + "'");
            }
            return message;
        }

        /// <summary>
        /// Works like the category overload but collects elements by class, and its message names
        /// the class.
        /// </summary>
        public static string GetTypeAndInstanceList(Type Cl, UIDocument doc, out List<Element> instList, out List<Element> typeList)
        {
            instList = ObjectRetrieval.GetByClass(Cl, doc);

            typeList = new List<Element>();
            string message = ConstructTypeList(instList, doc, out typeList);

            if (!string.IsNullOrEmpty(message))
            {
                message = message.Replace("**typetext**", "class '" + Cl.Name + "'");
            }
            return message;
        }

        /// <summary>
        /// Returns null for a null instance, for an instance with no resolvable type, or for a type
        /// that is not a FamilySymbol.
        /// </summary>
        public static FamilySymbol GetFamilySymbol(FamilyInstance fi, UIDocument doc)
        {
            if (fi == null)
            { return null; }
            else
            {
                Element e = GetElementType(fi, doc);

                if (e == null)
                { return null; }
                else if(e is FamilySymbol)
                {
                    return (FamilySymbol)e;
                }
                else
                { return null; }
            }
        }

        /// <summary>
        /// When hostParameter is set, the parameter is read from the hosting element. An element
        /// that is not a hosted family instance then fails at once.
        /// </summary>
        public static bool CheckConditionMatch(Element e, FilterVM flt, Document doc, bool hostParameter = false)
        {
            Parameter param;

            if (hostParameter)
            {
                if (e is FamilyInstance && ((FamilyInstance)e).Host != null)
                {
                    param = GetParameter(flt.Property, ((FamilyInstance)e).Host);
                }
                else
                { return false; }
            }
            else
            {
                param = GetParameter(flt.Property, e);
            }

            List<string> strtrues = new List<string>() { "yes", "true", "1" };
            List<string> strfalses = new List<string>() { "no", "false", "0" };

            // ElementId parameters are compared by the referenced element's name, and doubles by
            // their raw internal value rather than the formatted string.
            string paramTxt = sharedRevit.GetParamValue(param, true, false, doc);

            // Yes/No parameters are stored as 0 or 1. Any case of "yes", "true" or "1" in the
            // filter matches 1; for example, paramTxt "1" with filter "Yes" gives true.
            bool boolConversion = (paramTxt == "1" && strtrues.Contains(flt.Value.ToLower())) || (paramTxt == "0" && strfalses.Contains(flt.Value.ToLower()));

            // Deferred so that only numeric conditions parse the filter value. When a unit is set
            // and validation is not Length, the value is first converted into internal database
            // units.
            Func<double> fltNumber = () => flt.Unit != UnitConverter.Units.None && flt.Validation != FilterVM.ValidationTypes.Length ? UnitConverter.ConvertToDbUnits(Double.Parse(flt.Value), flt.Unit, flt.UnitClass) : Double.Parse(flt.Value);
            Parameter param2 = null;
            Regex rex;

            switch (flt.Condition)
            {
                case FilterVM.Conditions.Equal:
                    if (param != null)
                    {
                        // Both sides are rounded to 5 decimals, so 3.000004 and 3.0 count as
                        // equal.
                        if (param.StorageType == StorageType.Double && Math.Round(Double.Parse(paramTxt), 5) == Math.Round(fltNumber(), 5))
                        { return true; }
                        else
                        {
                            // Non-double values compare as exact, case-sensitive text, and then
                            // fall back to the boolean synonyms.
                            if (param.StorageType != StorageType.Double && (paramTxt == flt.Value))
                            { return true; }
                            else //boolean params
                            { return (paramTxt == "0" && strfalses.Contains(flt.Value.ToLower())) || (paramTxt == "1" && strtrues.Contains(flt.Value.ToLower())); }
                        }
                    }
                    else
                    { return false; }
                case FilterVM.Conditions.NotEqual:
                    // && binds before ||, so a non-double counts as unequal only when its text
                    // differs and it is not a boolean synonym. "1" against "Yes" is therefore not
                    // unequal.
                    return (param != null && ((param.StorageType == StorageType.Double && Math.Round(Double.Parse(paramTxt), 5) != Math.Round(fltNumber(), 5)) || (param.StorageType != StorageType.Double && paramTxt != flt.Value) && !boolConversion));
                case FilterVM.Conditions.GreaterThan:
                    // The ordered comparisons parse the parameter text as a number, which suits
                    // double and integer parameters.
                    return (param != null && Math.Round(Double.Parse(paramTxt), 5) > Math.Round(fltNumber(), 5));
                case FilterVM.Conditions.LessThan:
                    return (param != null && Math.Round(Double.Parse(paramTxt), 5) < Math.Round(fltNumber(), 5));
                case FilterVM.Conditions.GreaterOrEqual:
                    return (param != null && Math.Round(Double.Parse(paramTxt), 5) >= Math.Round(fltNumber(), 5));
                case FilterVM.Conditions.LessOrEqual:
                    return (param != null && Math.Round(Double.Parse(paramTxt), 5) <= Math.Round(fltNumber(), 5));
                case FilterVM.Conditions.Contains:
                    return (param != null && paramTxt.Contains(flt.Value));
                case FilterVM.Conditions.DoesNotContain:
                    return (param != null && !paramTxt.Contains(flt.Value));
                case FilterVM.Conditions.Defined:
                    // The filter value "true" or "false" chooses whether the parameter's presence
                    // or its absence is the match.
                    return (param != null && flt.Value.ToLower() == "true") || (param == null && flt.Value.ToLower() == "false");
                case FilterVM.Conditions.Undefined:
                    return (param == null && flt.Value.ToLower() == "true") || (param != null && flt.Value.ToLower() == "false");
                case FilterVM.Conditions.HasValue:
                    // Emptiness is judged on raw text without element names, so an ElementId
                    // parameter with an invalid id counts as empty.
                    return (param != null && ((flt.Value.ToLower() == "true" && !string.IsNullOrEmpty(GetParamValue(param, false, false, doc))) || (flt.Value.ToLower() == "false" && string.IsNullOrEmpty(GetParamValue(param, false, false, doc)))));
                case FilterVM.Conditions.HasNoValue:
                    return (param != null && ((flt.Value.ToLower() == "true" && string.IsNullOrEmpty(GetParamValue(param, false, false, doc))) || (flt.Value.ToLower() == "false" && !string.IsNullOrEmpty(GetParamValue(param, false, false, doc)))));
                case FilterVM.Conditions.Matches:
                    // The filter value is a regular expression, built again on each call and
                    // matched anywhere in the text.
                    rex = new Regex(flt.Value);
                    return (param != null && rex.IsMatch(paramTxt));
                case FilterVM.Conditions.MatchesParameter:
                    // The second parameter's name comes from the filter value and is read from the
                    // element itself, even when hostParameter is set. Both values are compared as
                    // raw text.
                    param2 = GetParameter(flt.Value, e);
                    return (param != null && param2 != null && GetParamValue(param, false, false, doc) == GetParamValue(param2, false, false, doc));
                case FilterVM.Conditions.DoesNotMatchParameter:
                    param2 = GetParameter(flt.Value, e);
                    return (param != null && param2 != null && GetParamValue(param, false, false, doc) != GetParamValue(param2, false, false, doc));
                default:
                    return false;
            }
        }

        /// <summary>
        /// Reads a public .NET property of the element by name through reflection and returns it as
        /// text. The result is empty when the lookup throws or no such property exists.
        /// </summary>
        public static string GetApiParameterValue(Element e, string apiProperty)
        {
            PropertyInfo pi = null;
            try
            {
                pi = e.GetType().GetProperty(apiProperty);
            }
            catch (NullReferenceException)
            { return string.Empty; }
            catch
            {
                return string.Empty;
            }

            if (pi == null)
            { return string.Empty; }

            return Convert.ToString(pi.GetValue(e, null));
        }

        /// <summary>
        /// Takes a BuiltInCategory enum name first. Otherwise it looks up a category by name in the
        /// document, casts that category's id to the enum, and returns INVALID if the lookup
        /// throws.
        /// </summary>
        public static BuiltInCategory GetBIC(string filterValue, Document revDoc)
        {
            if (Enum.IsDefined(typeof(BuiltInCategory), filterValue))
            {
                return (BuiltInCategory)Enum.Parse(typeof(BuiltInCategory), filterValue);
            }
            else //not defined, may be a custom category
            {
                try
                {
                    Category cat = revDoc.Settings.Categories.get_Item(filterValue);
                    return (BuiltInCategory)cat.Id.IntegerValue;
                }
                catch { return BuiltInCategory.INVALID; }
            }
        }

        public static Parameter GetParameter(string filterValue, Element e)
        {
            Parameter p = null;

            // A BuiltInParameter enum name is read as that built-in parameter; any other text is
            // looked up as a parameter name.
            if (Enum.IsDefined(typeof(BuiltInParameter), filterValue))
            {
                p = e.get_Parameter((BuiltInParameter)Enum.Parse(typeof(BuiltInParameter), filterValue));
            }
            else
            {
                p = e.LookupParameter(filterValue);
            }

            if (p != null)
            {
                return (p);
            }
            else //need to check type, then any type parameters
            {
                // Falls back to the element's type and then, for a family type, to its family. One
                // name can thus reach instance, type and family parameters.
                if (e.GetTypeId() != null)
                {
                    Element typeEl = e.Document.GetElement(e.GetTypeId());

                    if (typeEl != null)
                    {
                        return (GetParameter(filterValue, typeEl));
                    }
                }

                if (e is FamilySymbol)
                {
                    return (GetParameter(filterValue, (e as FamilySymbol).Family));
                }
            }

            return null;
        }

        /// <summary>
        /// Returns empty when the parameter is found nowhere along the element, type and family
        /// chain.
        /// </summary>
        public static string GetParamValue(Element e, string paramName, bool GetElemNameForIDParams, bool returnValueStringIfAvailable, Document doc = null)
        {
            Parameter p = GetParameter(paramName, e);
            if (p == null)
            { return string.Empty; }

            return (GetParamValue(p, GetElemNameForIDParams, returnValueStringIfAvailable, doc));
        }

        /// <summary>
        /// Converts a parameter to text according to its storage type; a null parameter and None
        /// storage both yield an empty string.
        /// </summary>
        public static string GetParamValue(Parameter p, bool GetElemNameForIDParams, bool returnValueStringIfAvailable, Document doc = null)
        {
            if (p == null) return string.Empty;

            switch (p.StorageType)
            {
                case StorageType.Double:
                    // The value string, when asked for and not empty, is the formatted display
                    // text. Otherwise the raw double in internal units is returned.
                    if (returnValueStringIfAvailable && !string.IsNullOrEmpty(p.AsValueString()))
                    { return p.AsValueString(); }
                    return (p.AsDouble().ToString());
                case StorageType.ElementId:
                    if (GetElemNameForIDParams)
                    {
                        // This branch needs a document, so the default null doc only works when
                        // names are not requested.
                        Element referencedElem = doc.GetElement(p.AsElementId());
                        if (referencedElem == null) return string.Empty;
                        return sharedRevit.GetElementDisplayName(referencedElem, doc);
                    }
                    else
                    {
                        // An invalid id becomes an empty string rather than its integer value.
                        if (p.AsElementId() == ElementId.InvalidElementId)
                        { return string.Empty; }
                        return (p.AsElementId().IntegerValue).ToString();
                    }
                case StorageType.Integer:
                    return (p.AsInteger().ToString());
                case StorageType.None:
                    return string.Empty;
                case StorageType.String:
                    string paramValueS = p.AsString();
                    return (paramValueS == null ? string.Empty : paramValueS);
                default:
                    return string.Empty;
            }

        }

        public static bool CompareCategory(Category c, BuiltInCategory bic)
        {
            // Enum.Parse accepts a numeric string, so the category's id maps straight onto the
            // enum value it equals.
            BuiltInCategory bicFromCat = (BuiltInCategory)Enum.Parse(typeof(BuiltInCategory), c.Id.IntegerValue.ToString());
            if (bicFromCat == bic) { return true; }
            return false;
        }

        /// <summary>
        /// Gives "Category : Family : Type" for family elements and "Category : Name" for elements
        /// without a type. It adds "Type : " after the category when the element is itself a type.
        /// An element with no category shows only its name.
        /// </summary>
        public static string GetElementDisplayName(Element e, Document d)
        {
            if(e.Category == null)
            { return e.Name; }

            string DisplayName = e.Category.Name + " : ";

            if (e is ElementType)
            {
                DisplayName = DisplayName + "Type : ";
            }

            if (e is FamilySymbol)
            {
                FamilySymbol fsym = (FamilySymbol)e;
                DisplayName = DisplayName + fsym.Family.Name + " : " + fsym.Name;
            }
            else if (e.GetTypeId().IntegerValue == ElementId.InvalidElementId.IntegerValue)
            {
                DisplayName = DisplayName + e.Name;
            }
            else
            {
                // A typed element whose type is not a family symbol shows that type's name.
                Element eSym = d.GetElement(e.GetTypeId());
                if (eSym is FamilySymbol)
                {
                    FamilySymbol fsymType = (FamilySymbol)eSym;
                    DisplayName = DisplayName + fsymType.Family.Name + " : " + fsymType.Name;
                }
                else
                { DisplayName = DisplayName + eSym.Name; }
            }

            return DisplayName;     
        }

        public static string GetViewName(Autodesk.Revit.DB.View v)
        {
            string viewName = string.Empty;
            // 3D views get a fixed prefix. Other views use their ViewType enum name passed through
            // ExpandByCapitals.
            if (v.ViewType == ViewType.ThreeD)
            {
                viewName = "3D View - " + v.Name;
            }
            else
            {
                viewName = sharedData.ExpandByCapitals(v.ViewType.ToString()) + " - " + v.Name;
            }
            return viewName;
        }

        public static string GetRevitVersion(string appFull)
        {
            // Returns the first run of four digits, such as "2017", or an empty string when there
            // is none.
            var regex = new Regex(@"[0-9]{4}");
            var match = regex.Match(appFull);

            return match.Value;
        }

        private static Element GetElementType(Element e, UIDocument doc)
        {
            if (e == null)
            { return null; }

            return doc.Document.GetElement(e.GetTypeId());
        }

        /// <summary>
        /// Adds each instance's type only when typeList does not already hold it, and returns null
        /// on success. At the first instance with a null type it returns a message and leaves
        /// typeList with the types gathered so far. On an exception typeList becomes null, and the
        /// message keeps the **typetext** placeholder for the caller to fill.
        /// </summary>
        private static string ConstructTypeList(List<Element> instList, UIDocument doc, out List<Element> typeList)
        {
            typeList = new List<Element>();
            try
            {
                foreach (Element inst in instList)
                {
                    Element type = GetElementType(inst, doc);
                    if (type != null)
                    {
                        if (!typeList.Contains(type))
                        {
                            typeList.Add(type);
                        }
                    }
                    else
                    {
                        return "Type was null for 1 or more elements";
                    }
                }
                return null;
            }
            catch (Exception e)
            {
                instList = null;
                typeList = null;
                return "Error retrieving types and instances of **typetext**\n\n" + e.ToString();
            }
        }

        /// <summary>
        /// Element types and families select all their placed instances, a view is opened, and any
        /// other element is selected on its own.
        /// </summary>
        public static void ShowElement(int ElemID)
        {
            if (RevitApp == null)
            {
                System.Windows.MessageBox.Show("Failed to show element, Revit Application could not be referenced.",
                        "Failed", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Exclamation);
                return;
            }

            Element e = RevitApp.ActiveUIDocument.Document.GetElement(new ElementId(ElemID));

            if (e == null)
            {
                System.Windows.MessageBox.Show("Element with ID " + ElemID + " could not be found in the project.",
                        "Not Found", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Exclamation);
                return;
            }

            if (e is ElementType)
            {
                ShowElems(ObjectRetrieval.GetAllInstances(e as ElementType, RevitApp.ActiveUIDocument));
            }
            else if (e is Family)
            {
                ShowElems(ObjectRetrieval.GetAllInstances(e as Family, RevitApp.ActiveUIDocument));
            }
            else if (e is View)
            {
                try
                {
                    // Switching the active view can throw; the error is shown in a message box
                    // rather than rethrown.
                    RevitApp.ActiveUIDocument.ActiveView = e as View;
                }
                catch (Exception ex)
                {
                    System.Windows.MessageBox.Show("Failed to open view: " + ex.Message, 
                        "Failed", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Exclamation);
                }
            }
            else
            {
                ShowElems(new List<Element>() { e });
            }
        }

        private static void ShowElems(List<Element> Elems)
        {
            // Types or families with no placed instances arrive here as an empty list.
            if (Elems == null || Elems.Count == 0)
            {
                System.Windows.MessageBox.Show("There are no instances of this type placed in the current model.", 
                        "No Instances", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
                return;
            }

            List<ElementId> ElemIds = Elems.Select(x => x.Id).ToList();

            // The selection is set first, so the elements stay selected while ShowElements zooms
            // to them.
            RevitApp.ActiveUIDocument.Selection.SetElementIds(ElemIds);
            RevitApp.ActiveUIDocument.ShowElements(ElemIds);
        }
    }
}
