/*
 * Represents a candidate cell value built from a group of geowords inside a circumscribing zone.
 * The constructor builds the TableCell at once through the store's ConstructCell, using the left
 * and right keys found for the first geoword, and Value reads from that cell.
 * RemoveMarginCharacter peels off the leftmost or rightmost character to produce a narrower
 * candidate. Dist and the combination comparer rank the candidates.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZENRATOR.Table
{
    public class GeowordCombination
    {
        private string value;

        public GeowordCombination()
        {
            Geowords = new Geoword[0];
        }

        public GeowordCombination(Geoword[] geowords, Geoword[] geowordCandidates, Rectangle circumscribingZone, ColumnDescription colDescription, GeowordStore store, bool allowCut, TableParams parameters)
        {
            Geowords = geowords;
            // With one geoword, the candidates are that geoword itself and the passed candidate
            // list is ignored.
            if (Geowords.Length == 1)
            {//that should be equivalent !
                GeowordCandidates = Geowords;
            }
            else
            {
                GeowordCandidates = geowordCandidates;
            }
            Zone = circumscribingZone;
            Cell = ConstructCell(colDescription, store, allowCut, parameters);
        }

        public int Dist { get; set; }

        public Geoword[] Geowords { get; private set; }

        private Geoword[] GeowordCandidates { get; set; }

        public TableCell Cell { get; private set; }

        public string Value
        {
            get
            {
                return Cell.Value;
            }
        }

        public Rectangle Zone { get; private set; }

        private TableCell ConstructCell(ColumnDescription colDescription, GeowordStore store, bool allowCut, TableParams parameters)
        {
            // Without geowords, both keys stay null.
            string leftKey = null;
            string rightKey = null;
            if (Geowords.Any())
            {
                store.DetermineLeftKeys(Geowords[0], out leftKey, out rightKey);
            }

            var colCell = new TableCell(Rectangle.Empty, string.Empty, colDescription, leftKey, rightKey, -1);
            colCell = store.ConstructCell(GeowordCandidates, Zone, colCell, parameters, allowCut);
            value = colCell.Value;

            return colCell;
        }

        /// <summary>
        /// Two combinations are equal when they hold the same number of geowords with equal zones
        /// in the same order; values are not compared. This overload does not override
        /// object.Equals.
        /// </summary>
        public bool Equals(GeowordCombination combi)
        {
            if (Geowords.Length != combi.Geowords.Length)
            {
                return false;
            }

            for (int i = 0; i < this.Geowords.Length; i++)
            {
                if (!Geowords[i].Zone.Equals(combi.Geowords[i].Zone))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Finds the character with the smallest Left, or the largest Right, across all geowords,
        /// ignoring empty boxes and keeping the first one on ties, then rebuilds the combination
        /// from the zone beyond it. Example for left: a zone from 100 to 200 with a leftmost
        /// character ending at 112 searches 112 to 200 at full height. If the value stays non-empty
        /// and unchanged, another character is stripped recursively; with no non-empty character,
        /// the combination returns itself.
        /// </summary>
        public GeowordCombination RemoveMarginCharacter(bool left, GeowordStore store, TableParams parameters)
        {
            Character extremeCharacter = null;
            Geoword parentGeoword = null;
            foreach (var g in this.Geowords)
            {
                foreach (var c in g.Chars)
                {
                    if (!c.Zone.IsEmpty)
                    {
                        if (extremeCharacter == null)
                        {
                            extremeCharacter = c;
                            parentGeoword = g;
                        }
                        else
                        {
                            if (left)
                            {
                                if (c.Zone.Left < extremeCharacter.Zone.Left)
                                {
                                    extremeCharacter = c;
                                    parentGeoword = g;
                                }
                            }
                            else
                            {
                                if (c.Zone.Right > extremeCharacter.Zone.Right)
                                {
                                    extremeCharacter = c;
                                    parentGeoword = g;
                                }
                            }
                        }
                    }
                }
            }
            if (extremeCharacter == null)
            {
                return this;
            }

            Rectangle zoneToSearch;
            if (left)
            {
                zoneToSearch = new Rectangle(extremeCharacter.Zone.Right, this.Zone.Top, this.Zone.Right - extremeCharacter.Zone.Right, this.Zone.Height);
            }
            else
            {
                zoneToSearch = new Rectangle(Zone.Left, this.Zone.Top, extremeCharacter.Zone.Left - this.Zone.Left, this.Zone.Height);
            }

            var newGeowords = new List<Geoword>(this.Geowords.Length);
            foreach (var g in this.Geowords)
            {
                var segment = g.Intersect(zoneToSearch);
                if (g == parentGeoword)
                {
                    // The extreme character is also removed by zone from its own geoword, since
                    // its box may reach into the search zone.
                    segment = segment.RemoveChar(extremeCharacter);
                }
                // Geowords that fall outside the search zone come back with an empty zone and are
                // left out.
                if (!segment.Zone.IsEmpty)
                {
                    newGeowords.Add(segment);
                }
            }

            // The new combination keeps the original candidates and always allows cutting.
            var newCombi = new GeowordCombination(newGeowords.ToArray(), this.GeowordCandidates, zoneToSearch, this.Cell.ColumnDescription, store, true, parameters);
            if (Value.Length > 0 && Value == newCombi.Value)
            {
                return newCombi.RemoveMarginCharacter(left, store, parameters);
            }
            return newCombi;
        }

        public override string ToString()
        {
            return Value;
        }
    }
}
