/*
 * Holds ObjectItem entries that can be looked up by their Name as well as by index.
 */
using System.Collections.ObjectModel;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace Scan.Indexing.Import.Oracle
{
    /// <summary>
    /// Summary description for TypeCollection.
    /// </summary>
    public class TypeCollection : KeyedCollection<string, ObjectItem>
    {                  
        /// <summary>
        /// Adding a second item with the same Name throws an ArgumentException.
        /// </summary>
        protected override string GetKeyForItem(ObjectItem item)
        {
            return item.Name;
        }
        
    }
}
