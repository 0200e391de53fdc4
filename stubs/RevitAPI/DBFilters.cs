// Stand-in for Autodesk Revit's API (RevitAPI.dll, element and workset collectors and filters): NOT the real library.
// A collector walks the document's elements and keeps exactly those passing every filter applied to it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Structure;

namespace Autodesk.Revit.DB
{
    public class FilteredElementCollector : IEnumerable<Element>
    {
        readonly Document document;
        readonly View view;
        readonly List<ElementFilter> filters = new List<ElementFilter>();

        public FilteredElementCollector(Document document) { this.document = document; }

        /// <summary>Elements visible in the view: those it owns and the view-independent instances, less those hidden in it.</summary>
        public FilteredElementCollector(Document document, ElementId viewId) : this(document)
        {
            view = document.GetElement(viewId) as View;
            if (view == null) throw new Autodesk.Revit.Exceptions.ArgumentException("viewId is not a view.");
        }

        public FilteredElementCollector WherePasses(ElementFilter filter) { filters.Add(filter); return this; }
        public FilteredElementCollector OfClass(Type type) { return WherePasses(new ElementClassFilter(type)); }
        public FilteredElementCollector OfCategory(BuiltInCategory category) { return WherePasses(new ElementCategoryFilter(category)); }
        public FilteredElementCollector OfCategoryId(ElementId categoryId) { return WherePasses(new ElementCategoryFilter(categoryId)); }
        public FilteredElementCollector WhereElementIsElementType() { return WherePasses(new ElementIsElementTypeFilter()); }
        public FilteredElementCollector WhereElementIsNotElementType() { return WherePasses(new ElementIsElementTypeFilter(true)); }
        public FilteredElementCollector WhereElementIsViewIndependent() { return WherePasses(new ElementOwnerViewFilter(ElementId.InvalidElementId)); }
        public FilteredElementCollector WhereElementIsCurveDriven() { return WherePasses(new ElementIsCurveDrivenFilter()); }

        public IList<Element> ToElements() { return this.ToList(); }
        public ICollection<ElementId> ToElementIds() { return this.Select(e => e.Id).ToList(); }
        public Element FirstElement() { return this.FirstOrDefault(); }
        public int GetElementCount() { return this.Count(); }

        /// <summary>
        /// The stub enumerates every element of the document, or of the view, even when no filter
        /// has been applied, unlike Revit, which throws an InvalidOperationException when a
        /// collector without a filter is iterated or its elements are extracted.
        /// </summary>
        public IEnumerator<Element> GetEnumerator()
        {
            IEnumerable<Element> all = document.Elements.ToList();
            if (view != null)
                all = all.Where(e => (e.OwnerViewId == view.Id || (!e.ViewSpecific && !(e is ElementType) && !(e is View) && e.Category != null)) && !e.IsHidden(view));
            return all.Where(e => filters.All(f => f.PassesFilter(e))).GetEnumerator();
        }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public abstract class ElementFilter
    {
        protected ElementFilter(bool inverted) { Inverted = inverted; }
        public bool Inverted { get; }
        public bool PassesFilter(Element element) { return Passes(element) != Inverted; }
        public bool PassesFilter(Document document, ElementId elementId) { return PassesFilter(document.GetElement(elementId)); }
        internal abstract bool Passes(Element element);
    }

    public class ElementCategoryFilter : ElementFilter
    {
        readonly ElementId categoryId;
        public ElementCategoryFilter(BuiltInCategory category, bool inverted = false) : this(new ElementId(category), inverted) { }
        public ElementCategoryFilter(ElementId categoryId, bool inverted = false) : base(inverted) { this.categoryId = categoryId; }
        internal override bool Passes(Element e) { return e.Category != null && e.Category.Id == categoryId; }
    }

    public class ElementMulticategoryFilter : ElementFilter
    {
        readonly List<ElementId> categoryIds;
        public ElementMulticategoryFilter(ICollection<BuiltInCategory> categories, bool inverted = false) : this(categories.Select(c => new ElementId(c)).ToList(), inverted) { }
        public ElementMulticategoryFilter(ICollection<ElementId> categoryIds, bool inverted = false) : base(inverted) { this.categoryIds = categoryIds.ToList(); }
        internal override bool Passes(Element e) { return e.Category != null && categoryIds.Contains(e.Category.Id); }
    }

    public class ElementClassFilter : ElementFilter
    {
        readonly Type type;
        public ElementClassFilter(Type type, bool inverted = false) : base(inverted) { this.type = type; }
        /// <summary>
        /// Any type is accepted and matched with IsInstanceOfType, so OfClass(typeof(Room)) works
        /// in this stub, unlike Revit, which throws an ArgumentException for API-only subclasses
        /// such as Room or Space and points the caller to their native base class.
        /// </summary>
        internal override bool Passes(Element e) { return type.IsInstanceOfType(e); }
    }

    public class ElementIsElementTypeFilter : ElementFilter
    {
        public ElementIsElementTypeFilter(bool inverted = false) : base(inverted) { }
        internal override bool Passes(Element e) { return e is ElementType; }
    }

    public class ElementIsCurveDrivenFilter : ElementFilter
    {
        public ElementIsCurveDrivenFilter(bool inverted = false) : base(inverted) { }
        internal override bool Passes(Element e) { return e.Location is LocationCurve; }
    }

    public class ElementOwnerViewFilter : ElementFilter
    {
        readonly ElementId viewId;
        public ElementOwnerViewFilter(ElementId viewId, bool inverted = false) : base(inverted) { this.viewId = viewId; }
        internal override bool Passes(Element e) { return e.OwnerViewId == viewId; }
    }

    public class ElementDesignOptionFilter : ElementFilter
    {
        readonly ElementId designOptionId;
        public ElementDesignOptionFilter(ElementId designOptionId, bool inverted = false) : base(inverted) { this.designOptionId = designOptionId; }
        /// <summary>
        /// An element passes only if it has a design option with the same id, so
        /// ElementId.InvalidElementId matches nothing in this stub, unlike Revit, where that id
        /// selects the elements of the main model.
        /// </summary>
        internal override bool Passes(Element e) { return e.DesignOption != null && e.DesignOption.Id == designOptionId; }
    }

    public class ElementLevelFilter : ElementFilter
    {
        readonly ElementId levelId;
        public ElementLevelFilter(ElementId levelId, bool inverted = false) : base(inverted) { this.levelId = levelId; }
        internal override bool Passes(Element e) { return e.LevelId == levelId; }
    }

    public class ElementWorksetFilter : ElementFilter
    {
        readonly WorksetId worksetId;
        public ElementWorksetFilter(WorksetId worksetId, bool inverted = false) : base(inverted) { this.worksetId = worksetId; }
        internal override bool Passes(Element e) { return e.WorksetId == worksetId; }
    }

    public class ElementPhaseStatusFilter : ElementFilter
    {
        readonly ElementId phaseId;
        readonly ElementOnPhaseStatus status;
        public ElementPhaseStatusFilter(ElementId phaseId, ElementOnPhaseStatus phaseStatus, bool inverted = false) : base(inverted) { this.phaseId = phaseId; status = phaseStatus; }
        internal override bool Passes(Element e) { return e.GetPhaseStatus(phaseId) == status; }
    }

    /// <summary>Family instances of the given structural type.</summary>
    public class ElementStructuralTypeFilter : ElementFilter
    {
        readonly StructuralType structuralType;
        public ElementStructuralTypeFilter(StructuralType structuralType, bool inverted = false) : base(inverted) { this.structuralType = structuralType; }
        internal override bool Passes(Element e) { return e is FamilyInstance && ((FamilyInstance)e).StructuralType == structuralType; }
    }

    /// <summary>The types (FamilySymbols) of a family.</summary>
    public class FamilySymbolFilter : ElementFilter
    {
        readonly ElementId familyId;
        public FamilySymbolFilter(ElementId familyId) : base(false) { this.familyId = familyId; }
        internal override bool Passes(Element e) { return e is FamilySymbol && ((FamilySymbol)e).Family != null && ((FamilySymbol)e).Family.Id == familyId; }
    }

    /// <summary>The instances of a family type.</summary>
    public class FamilyInstanceFilter : ElementFilter
    {
        readonly Document document;
        readonly ElementId familySymbolId;
        public FamilyInstanceFilter(Document document, ElementId familySymbolId) : base(false) { this.document = document; this.familySymbolId = familySymbolId; }
        internal override bool Passes(Element e) { return e is FamilyInstance && e.Document == document && e.GetTypeId() == familySymbolId; }
    }

    public class LogicalAndFilter : ElementFilter
    {
        readonly List<ElementFilter> filters;
        public LogicalAndFilter(IList<ElementFilter> filters) : base(false) { this.filters = filters.ToList(); }
        public LogicalAndFilter(ElementFilter filter1, ElementFilter filter2) : this(new List<ElementFilter> { filter1, filter2 }) { }
        internal override bool Passes(Element e) { return filters.All(f => f.PassesFilter(e)); }
    }

    public class LogicalOrFilter : ElementFilter
    {
        readonly List<ElementFilter> filters;
        public LogicalOrFilter(IList<ElementFilter> filters) : base(false) { this.filters = filters.ToList(); }
        public LogicalOrFilter(ElementFilter filter1, ElementFilter filter2) : this(new List<ElementFilter> { filter1, filter2 }) { }
        internal override bool Passes(Element e) { return filters.Any(f => f.PassesFilter(e)); }
    }

    /// <summary>Elements whose parameter passes the rule; an element without the parameter does not pass.</summary>
    public class ElementParameterFilter : ElementFilter
    {
        readonly List<FilterRule> rules;
        public ElementParameterFilter(FilterRule rule, bool inverted = false) : this(new List<FilterRule> { rule }, inverted) { }
        public ElementParameterFilter(IList<FilterRule> rules, bool inverted = false) : base(inverted) { this.rules = rules.ToList(); }
        internal override bool Passes(Element e) { return rules.All(r => r.ElementPasses(e)); }
    }

    public abstract class FilterableValueProvider
    {
        internal abstract Parameter GetParameter(Element e);
    }

    public class ParameterValueProvider : FilterableValueProvider
    {
        public ParameterValueProvider(ElementId parameter) { Parameter = parameter; }
        public ElementId Parameter { get; }
        internal override Parameter GetParameter(Element e) { return e.Parameters.Cast<Parameter>().FirstOrDefault(p => p.Id == Parameter); }
    }

    public abstract class FilterNumericRuleEvaluator
    {
        /// <summary>Whether a comparison result (value compared with the rule's value) satisfies the evaluator.</summary>
        internal abstract bool Evaluate(int comparison);
    }
    public class FilterNumericEquals : FilterNumericRuleEvaluator { internal override bool Evaluate(int comparison) { return comparison == 0; } }

    public abstract class FilterStringRuleEvaluator
    {
        internal abstract bool Evaluate(string value, string ruleValue, bool caseSensitive);
    }
    public class FilterStringEquals : FilterStringRuleEvaluator
    {
        internal override bool Evaluate(string value, string ruleValue, bool caseSensitive)
        {
            return string.Equals(value, ruleValue, caseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase);
        }
    }

    public abstract class FilterRule
    {
        internal abstract bool ElementPasses(Element e);
    }

    public class FilterElementIdRule : FilterRule
    {
        readonly FilterableValueProvider provider;
        readonly FilterNumericRuleEvaluator evaluator;
        readonly ElementId ruleValue;
        public FilterElementIdRule(FilterableValueProvider valueProvider, FilterNumericRuleEvaluator evaluator, ElementId ruleValue) { provider = valueProvider; this.evaluator = evaluator; this.ruleValue = ruleValue; }
        internal override bool ElementPasses(Element e)
        {
            Parameter p = provider.GetParameter(e);
            return p != null && p.StorageType == StorageType.ElementId && evaluator.Evaluate(p.AsElementId().IntegerValue.CompareTo(ruleValue.IntegerValue));
        }
    }

    public class FilterStringRule : FilterRule
    {
        readonly FilterableValueProvider provider;
        readonly FilterStringRuleEvaluator evaluator;
        readonly string ruleString;
        readonly bool caseSensitive;
        public FilterStringRule(FilterableValueProvider valueProvider, FilterStringRuleEvaluator evaluator, string ruleString, bool caseSensitive) { provider = valueProvider; this.evaluator = evaluator; this.ruleString = ruleString; this.caseSensitive = caseSensitive; }
        internal override bool ElementPasses(Element e)
        {
            Parameter p = provider.GetParameter(e);
            return p != null && p.StorageType == StorageType.String && evaluator.Evaluate(p.AsString() ?? string.Empty, ruleString, caseSensitive);
        }
    }

    public class FilteredWorksetCollector : IEnumerable<Workset>
    {
        readonly Document document;
        WorksetKind? kind;
        public FilteredWorksetCollector(Document document) { this.document = document; }
        public FilteredWorksetCollector OfKind(WorksetKind worksetKind) { kind = worksetKind; return this; }
        public IList<Workset> ToWorksets() { return this.ToList(); }
        public ICollection<WorksetId> ToWorksetIds() { return this.Select(w => w.Id).ToList(); }
        public IEnumerator<Workset> GetEnumerator() { return document.Worksets.Where(w => kind == null || w.Kind == kind).ToList().GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }
}
