/*
 * Reads a tab-separated file into a list of ItemUnit records, one per distinct code in the second
 * column, each holding the distinct non-empty notations from that code's lines. ItemUnits checks
 * the header and then passes each later column of each data line to addNotation. addNotation uses
 * the EqualSapCode and StringEqual predicates to find or create the unit and to skip repeated
 * notation text.
 */
using System; 
using System.Collections.Generic; 
using System.Linq; 
using System.IO;
namespace DalmeVia.Common 
{
/// <summary>
/// A class to deal with the ItemUnit
/// </summary>
    public class ItemUnit
    {
        /// <summary>
        /// ISO
        /// </summary>
        public string ISO { get; set; }

        /// <summary>
        /// all notations
        /// </summary>
        public List<ExtendedNotation> Notations { get; set; }

        /// <summary>
        /// The Default Contructor
        /// </summary>
        public ItemUnit() { }

        /// <summary>
        /// Constructor with paras
        /// </summary>
        /// <param name="iso">string</param>
        /// <param name="notations">ExtendedNotation[]</param>
        public ItemUnit(string iso, ExtendedNotation[] notations)
        {
            // The array is copied into a new list, so later changes to the caller's array don't
            // affect Notations.
            ISO = iso;
            Notations = new List<ExtendedNotation>();
            foreach (ExtendedNotation notation in notations)
                Notations.Add(notation);
        }

        /// <summary>
        /// Read all notations from the given file
        /// </summary>
        /// <param name="itemUnitsFile">string, the given file</param>
        /// <returns>List<ItemUnit>, all notations</returns>
        public static List<ItemUnit> ItemUnits(string itemUnitsFile)
        {
            List<ItemUnit> itemUnits = new List<ItemUnit>();

            using (StreamReader sr = new StreamReader(itemUnitsFile))
            {
                string[] sp = sr.ReadLine().Split('\t');
                if (sp.Length < 2)
                    return itemUnits;
                // Only a header whose second column is exactly "MSEHI" is accepted; any other
                // header returns an empty list.
                if (sp[1] != "MSEHI")
                    return itemUnits;
                while (!sr.EndOfStream)
                {
                    string[] metric = sr.ReadLine().Split('\t');
                    // Column 0 is ignored, column 1 is the code and columns 2 onward are
                    // notations. For example, "x\tKG\tkg\tKilogram" yields unit KG with notations
                    // kg and Kilogram.
                    if (metric.Length < 3) continue;
                    string SAPCode = metric[1];
                    if (SAPCode == "" || SAPCode == null || SAPCode == String.Empty)
                        continue;
                    for (int i = 2; i < metric.Length; i++)
                        addNotation(itemUnits, SAPCode, metric[i]);
                }
            }
            return itemUnits;
        }

        private static void addNotation(List<ItemUnit> list, string SAPCode, string notation)
        {
            // Empty columns, such as those between consecutive tabs, add nothing.
            if (notation == "" || notation == null || notation == String.Empty)
                return;
            ExtendedNotation extenedNotation = new ExtendedNotation(notation, null);
            // Lines repeating a code merge into the first unit created for it. Codes are compared
            // with exact, case-sensitive string equality.
            ItemUnit unit = list.Find(EqualSapCode(SAPCode));
            if (unit != null)
            {
                // A notation is a duplicate when its Notation text equals one already stored.
                if (!unit.Notations.Exists(StringEqual(extenedNotation)))
                    unit.Notations.Add(extenedNotation);
                return;
            }
            unit = new ItemUnit(SAPCode, new ExtendedNotation[] { extenedNotation });
            list.Add(unit);
        }

        private static Predicate<ItemUnit> EqualSapCode(string SAPCode)
        {
            return delegate(ItemUnit itemUnit)
            {
                return itemUnit.ISO == SAPCode;
            };
        }

        private static Predicate<ExtendedNotation> StringEqual(ExtendedNotation notation)
        {
            return delegate(ExtendedNotation text)
            {
                return text.Notation == notation.Notation;
            };
        }

    }
}
