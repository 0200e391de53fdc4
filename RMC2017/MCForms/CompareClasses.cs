/*
 * Equality comparers for Revit materials and assets, for use with LINQ Distinct or hash-based
 * collections. Materials match on their element id's integer value and assets on asset type plus
 * name, and each hash is built from the same keys that Equals compares.
 */
using System.Collections.Generic;
using Autodesk.Revit.Utility;
using Autodesk.Revit.DB;

namespace DORRENO.Revit.ModelChecker.MCForms
{
    public class matCompare:
        IEqualityComparer<Material>
    {
        public bool Equals(Material x, Material y)
        {
            //Check whether the material's ids are equal.
            if (x.Id.IntegerValue == y.Id.IntegerValue)
            {
                return true;
            }
            return false;
        }

        public int GetHashCode(Material obj)
        {
            if (obj == null)
            {
                return 0;
            }
            // The id's integer value doubles as the hash, so equal ids always hash alike.
            return obj.Id.IntegerValue;
        }
    }

    public class assetCompare :
        IEqualityComparer<Asset>
    {
        public bool Equals(Asset x, Asset y)
        {
            if (x.AssetType == y.AssetType)
	        {
                if (x.Name == y.Name)
                {
                    return true;
                }
		        return false;
	        }
            return false;
        }

        public int GetHashCode(Asset obj)
        {
            if (obj == null)
            {
                return 0;
            }
            // A null name hashes to 0, and Equals treats two null names as equal.
            int nameHash = obj.Name == null ? 0 : obj.Name.GetHashCode();
            // Scaling the type hash by 397 before the XOR keeps both keys in the mix.
            return (obj.AssetType.GetHashCode() * 397) ^ nameHash;
        }
    }
}
