/*
 * Builds a TypeCollection from the list that DPOracleManager.ReadPayLoadStructure returns, with
 * one ObjectItem per Type, keyed by the type's short Name.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace Scan.Indexing.Import.Oracle
{
    class TypeGenerator
    {
        public static TypeCollection GenerateTypes()
        {
            DPOracleManager dpDataManager = new DPOracleManager();

            ArrayList typeList = dpDataManager.ReadPayLoadStructure();

            TypeCollection collection = new TypeCollection();

            collection.Clear();

            // Each element is cast to Type, so any other item throws. Two types with the same
            // short name in different namespaces make Add throw on the duplicate key.
            foreach (Type type in typeList)
            {
                
                    Type objType = type;

                    ObjectItem item = new ObjectItem(type.Name, objType);

                    collection.Add(item);
                
            }

            return collection;
        }
    }
}
