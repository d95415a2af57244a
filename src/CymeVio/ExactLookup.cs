using System;
using System.Collections;
using System.Collections.Generic;

namespace CymeVio
{
    /// <summary>
    /// Exakte Suche in der der Tabelle.
    /// </summary>
    public class ExactLookup : Lookup
    {
        // Soll die Suche case insensitiv auf gefuehrt werden(default aus)
        private bool icase;

        /// <summary>
        /// Konstruktor fuer ein exaktes lookup
        /// </summary>
        /// <param name="it">Iterator fuer das Erzeugen der Tabelle</param>
        public ExactLookup(TableIterator it)
            : base(it)
        {
            // The table must be sorted by the same ordinal-culture rule the search comparers use,
            // or the binary search misses entries.
            exComp = new ExComparer();
        }

        /// <summary>
        /// Key werden im Reader bearbeitet.
        /// Suche in der generierten Tabelle.
        /// Einstellung, ob die Suche case insensitive sein soll.
        /// </summary>
        /// <param name="Key">Startwert fuer die Tabellensuche</param>
        /// <param name="caseInsensitive">Legt fest, ob die Suche case-insensitive sein soll</param>
        /// <param name="foundKey">Out of the found key.</param>
        /// <param name="val">Out of the connected value.</param>
        /// <returns>Gewichtung des gefunden Wertes.</returns>
        public override int lookup(string Key, bool caseInsensitive, out string foundKey, out string val)
        {
            // The flag is stored on the instance and stays set for later calls of the two-argument
            // lookup.
            icase = caseInsensitive;
            return lookup(Key, out foundKey, out val);
        }

        /// <summary>
        /// Key werden im Reader bearbeitet. Suche in der generierten Tabelle.
        /// Einstellung, ob die Suche case insensitive sein soll.
        /// </summary>
        /// <param name="Key">Startwert fuer die Tabellensuche</param>
        /// <param name="foundKey">Out of the found key.</param>
        /// <param name="val">Out of the connected value.</param>
        /// <returns>Gewichtung des gefunden Wertes.</returns>
        public override int lookup(string Key, out string foundKey, out string val)
        {
            IComparer ecomp;
            // A case-insensitive search works on a table sorted case-sensitively, so a match can
            // be missed when case changes the sort position.
            if (icase) ecomp = new ExComparer3();
            else ecomp = new ExComparer2();
            // The comparer gets the table row as x and the search key as y, so it compares column
            // 0 with the key string.
            var result = Array.BinarySearch(table, Key, ecomp);

            if (result >= 0)
            {
                var ret = (string[])table.GetValue(result);
                foundKey = ret[0];
                val = ret[1];
                // An exact hit always reports a weight of 100 and a miss 0, in the same scale as
                // the fuzzy similarity.
                return 100; // 100% gefunden;
            }

            foundKey = "";
            val = "";
            return 0; // nicht gefunden
        }

        public override bool lookupAll(string Key, ref string[] found)
        {
            var ecomp2 = new ExComparer2();
            // BinarySearch may land on any of several equal keys, so the collection walks both up
            // and down from that index.
            int result = Array.BinarySearch(table, Key, ecomp2);
            if (result >= 0)
            {
                List<string> fl = new List<string>();
                string[] entry;

                // Values at and after the hit come first in the result, then the earlier ones in
                // reverse order.
                for (int i = result; i < table.Length; i++)
                {
                    entry = (string[])table.GetValue(i);
                    // The == test is ordinal and the search used String.Compare, so neighbours
                    // that compare equal but differ ordinally end the walk.
                    if (!(entry[0] == Key))
                        break;
                    else
                        fl.Add(entry[1]);
                }
                for (int i = result - 1; i >= 0; i--)
                {
                    entry = (string[])table.GetValue(i);
                    if (!(entry[0] == Key))
                        break;
                    else
                        fl.Add(entry[1]);
                }

                found = fl.ToArray();

                return true;
            }
            // When nothing is found the result is one empty string, not an empty array.
            found = new[] { "" };
            return false;
        }

        /// <summary>
        /// Der case-sensitive Comparer fuer die pattern/value Pruefung.
        /// </summary>
        class ExComparer2 : IComparer
        {
            int IComparer.Compare(Object x, Object y)
            {
                var comp = String.Compare(((string[])x)[0], (string)y);
                return comp;
            }
        }

        /// <summary>
        /// Der Comparer fuer die exakte Pruefung.
        /// </summary>
        class ExComparer : IComparer
        {
            int IComparer.Compare(Object x, Object y)
            {
                // Used only for sorting while the table is built; it compares the key columns of
                // two rows.
                return String.Compare(((string[])x)[0], ((string[])y)[0]);
            }

        }

        /// <summary>
        /// Der case-insensitive Comparer fuer die pattern/value Pruefung.
        /// </summary>
        class ExComparer3 : IComparer
        {
            int IComparer.Compare(Object x, Object y)
            {
                var comp = String.Compare(((string[])x)[0], (string)y, true);
                return comp;
            }

        }

    }
}
