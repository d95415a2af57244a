/*
 * Orders column models for the parameter search. Columns on the first page come before those on
 * the following page, non-Description types come before Description, and otherwise a weighted
 * score decides. The score combines the pair's relative variability, digit share and size using
 * the weights in TableParams. Equal scores fall back to the column name, so sorting stays
 * deterministic.
 */
using System;
using System.Collections.Generic;

namespace ZENRATOR.Table {
    /// <summary>
    /// Comparer helper class for a sorting of ColumnModels.
    /// </summary>
    public class ColumnModelComparerBySearchOrder : IComparer<ColumnModel> {
        TableParams parameters;
        #region Constructors
        /// <summary>
        /// Hidden so that every comparer carries the TableParams that supply its weights.
        /// </summary>
        private ColumnModelComparerBySearchOrder() { } // prevent default constructor

        /// <summary>
        /// Creates a new Comparer object to compare two objects of ColumnModel datatype.
        /// <param name="parameters">Table parameters providing the comparison weights</param>
        /// </summary>
        public ColumnModelComparerBySearchOrder(TableParams parameters) {
            this.parameters = parameters;
        }
        #endregion
        #region Public methods
        public int Compare(ColumnModel a, ColumnModel b) {
            // bool.CompareTo orders false before true.
            int result = a.Description.OnFollowingPage.CompareTo(b.Description.OnFollowingPage);
            if (result == 0) {
                var aDescription = a.Description.Type == TableItemType.Description;
                var bDescription = b.Description.Type == TableItemType.Description;
                result = aDescription.CompareTo(bDescription);
                if (result == 0) {
                    // Each partial weight is a's share of the pair, falling back to 0.5 when both
                    // values are zero; for digits b's share is used, so the column with more
                    // digits sorts earlier.
                    var augmentedWeight = 0.5;
                    var sum = a.Variability + b.Variability;
                    if (sum > 0) {
                        augmentedWeight = a.Variability / sum;
                    }
                    var dpWeight = 0.5;
                    sum = a.DigitPercentage.Average + b.DigitPercentage.Average;
                    if (sum > 0) {
                        dpWeight = b.DigitPercentage.Average / sum;
                    }
                    var sizeWeight = 0.5;
                    sum = a.Size + b.Size;
                    if (sum > 0) {
                        sizeWeight = a.Size / sum;
                    }
                    var bestWeight = augmentedWeight;
                    var maximum = 1.0d;
                    bestWeight += dpWeight * parameters.ColumnModelComparerDPWeight;
                    maximum += parameters.ColumnModelComparerDPWeight;
                    bestWeight += sizeWeight * parameters.ColumnModelComparerSizeWeight;
                    maximum += parameters.ColumnModelComparerSizeWeight;
                    // Weighted mean of the three shares, where below 0.5 sorts a first. Example
                    // with both weights 1: variability 1 vs 3 gives 0.25, digit averages 0.8 vs
                    // 0.2 give 0.2, and equal sizes give 0.5. That makes (0.25 + 0.2 + 0.5) / 3 ≈
                    // 0.32, so a comes first.
                    bestWeight /= maximum;
                    if      (bestWeight < 0.5) result = -1;
                    else if (bestWeight > 0.5) result = 1;
                    else if (result == 0) result = a.Description.Name.CompareTo(b.Description.Name); // preserve determinism
                }
            }
            return result;
        }
        #endregion
    }
}
