/*
 * Holds a tree of filter groups and renders it as a markup string of Span and Bold elements. A
 * group that has sub-groups renders only those, each inside parentheses. A leaf group renders its
 * own filters joined by AND.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace DORRENO.Revit.ModelChecker.MCCommon.ViewModel
{
    public class FilterGrouping
    {
        public List<FilterGrouping> SubGroups { get; set; }
        public List<FilterVM> Filters { get; set; }
        public FilterVM.Operators Operator { get; set; }

        public FilterGrouping(FilterVM.Operators op)
        {
            SubGroups = new List<FilterGrouping>();
            Filters = new List<FilterVM>();
            Operator = op;
        }

        public string GetDisplay()
        {
            string display = string.Empty;
            if (SubGroups.Count > 0)
            {       
                // A single sub-group is wrapped here and may add its own parentheses as well, so
                // the brackets can appear doubled.
                if (SubGroups.Count == 1)
                    return "(" + SubGroups[0].GetDisplay() + ")";

                display += "(";

                foreach (FilterGrouping group in SubGroups)
                {
                    // Only Exclude groups get a leading label. Groups with any other operator are
                    // placed next to each other with nothing between them.
                    if (group.Operator == FilterVM.Operators.Exclude)
                        display += "  <Bold>" + group.Operator.ToString().ToUpper() + "</Bold>  ";

                    display += "(" + group.GetDisplay() + ")";
                }

                display += ")";
            }
            else
            {
                foreach (FilterVM filter in Filters)
                {
                    // Text goes through XElement, so characters such as < or & are escaped. Every
                    // "API" in a category name gets a space after it.
                    XElement catElement = new XElement("Span", filter.Category.ToString().StartsWith("API") ? filter.Category.ToString().Replace("API", "API ") : sharedData.ExpandByCapitals(filter.Category.ToString()));
                    XElement propElement = new XElement("Span", filter.Property);
                    XElement ConditionElement = new XElement("Span", sharedData.GetConditionDisplay(filter.Condition));
                    XElement valElement = new XElement("Span", filter.Value);
                    display += "<Span Foreground=\"DarkRed\">" + catElement + "</Span> " + "<Span Foreground=\"Green\">" + propElement + "</Span> " + ConditionElement + " " + "<Span Foreground=\"Blue\">" + valElement + "</Span>" + "  <Bold>AND</Bold>  "; 
                }
                // The joiner "  <Bold>AND</Bold>  " is exactly 20 characters, so this removes the
                // one left after the last filter.
                if (display.Length > 20)
                    display = display.Substring(0, display.Length - 20);  
            }
            return display;
        }
    }
}
