/*
 * Treats two Revit elements as equal when their integer element ids match, and hashes by that same
 * id so that equal elements share a hash.
 */
using System.Collections.Generic;

using Autodesk.Revit.DB;

namespace DORRENO.Revit.ModelChecker.MCCommands {
    public class ElementComparerID : IEqualityComparer<Element> {
        #region IEqualityComparer<DBElement> Members

        public bool Equals(Element x, Element y) {
            if (x.Id.IntegerValue == y.Id.IntegerValue)
                return true;
            return false;
        }

        public int GetHashCode(Element obj) {
            return (obj.Id.IntegerValue);
        }

        #endregion
    }
}
