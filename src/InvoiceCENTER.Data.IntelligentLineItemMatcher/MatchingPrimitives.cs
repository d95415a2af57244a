using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using DrabeTix.Data.Xml;

namespace InvoiceCENTER.Data.IntelligentLineItemMatcher
{
    /// <summary>
    /// Provides reusable common utilities used in matching
    /// </summary>
    class MatchingPrimitives
    {
        /// <summary>
        /// Column sets named in the download (POItems) table's names: DTD are the columns of the
        /// first match priority, the values that are compared as numbers.
        /// </summary>
        internal static class POItemFieldNameType
        {
            internal const int DTD = 1;
        }

        /// <summary>
        /// Parameters unique to the line matcher
        /// </summary>
        LineMatcherParameters lineMatcherParameters;
        /// <summary>
        /// Falls back to the defaults on first read. Assigning null makes the next read build a
        /// fresh default set.
        /// </summary>
        public LineMatcherParameters LineMatcherParameters { 
            get
            {
                if (lineMatcherParameters == null)
                    lineMatcherParameters = LineMatcherParameters.GetDefaultParameters();
                return lineMatcherParameters;
            }
            set => lineMatcherParameters = value; }

        /// <summary>
        /// Gets the name of the corresponding column in the IC Items database
        /// given the IC POItems database table-
        /// </summary>
        /// <param name="downloadColumnName">Download (POItems) column</param>
        /// <returns>IC Items database table column name for the corresponding information</returns>
        internal string GetItemNameToDownloadColumn(string downloadColumnName)
        {
            // The first entry with that Name wins. An unknown name returns "", but a known column
            // whose LineItemsColumnName is null returns null, such as Id in the defaults.
            foreach (var columnParameter in LineMatcherParameters.ColumnParameters)
                if (columnParameter.Name == downloadColumnName)
                    return columnParameter.LineItemsColumnName;
            return "";
        }

        /// <summary>
        /// Get an array of the column names of the columns marked for output
        /// </summary>
        internal string[] GetOutputColumns()
        {
            var outputColumns = new List<string>();

            // Order follows ColumnParameters. The defaults give ORDERID, POSITION, DELIVERY,
            // CONDITION, DESCRIPTION.
            foreach (var columnParameter in LineMatcherParameters.ColumnParameters)
                if (columnParameter.OutputToLineItem)
                    outputColumns.Add(columnParameter.Name);

            return outputColumns.ToArray();
        }


        /// <summary>
        /// Get an array of the column names that match the given priority
        /// </summary>
        /// <param name="priority">Match priority</param>
        /// <returns>Column names that match the given priority level</returns>
        internal string[] GetColumnsToMatch(int priority)
        {
            var lmColumns = new List<string>();

            // With the defaults, priority 1 gives AMOUNT, QUANTITY, UNITPRICE and priority 2 gives
            // DESCRIPTION, UNIT, RESERVE1.
            foreach (var columnParameter in LineMatcherParameters.ColumnParameters)
                if (columnParameter.MatchPriority == priority)
                    lmColumns.Add(columnParameter.Name);

            return lmColumns.ToArray();
        }

        /// <summary>
        /// Compares whether the decimal value of a snapmatch result and an assign result are equivalent
        /// </summary>
        /// <param name="snapMatchResult">Snap Match result</param>
        /// <param name="assignResult">Assign result</param>
        /// <returns>Whether the two represent the same value within tolerance</returns>
        internal bool DecimalValueEqual(IField snapMatchResult, IField assignResult)
        {
            // An empty assign value counts as equal whatever the snap match value is. Otherwise
            // the assign field's Name picks the tolerances, so it must be AMOUNT, QUANTITY or
            // UNITPRICE, or the comparison throws.
            if (assignResult.Value == "")
                return true;    // No need to override here -- use snap match value
            if (snapMatchResult.Value == "" && assignResult.Value == "")
                return true;
            return DecimalStringsEqual(snapMatchResult.Value, assignResult.Value, assignResult.Name);
        }

        internal bool DecimalStringsEqual(string downloadValue, string readValue, string fieldName)
        {
            decimal snapMatchValue;
            // Parsing uses the invariant culture with NumberStyles.Any, so dot is the decimal
            // point and comma a group separator. A value that fails to parse makes the pair
            // unequal.
            if(!decimal.TryParse(downloadValue, System.Globalization.NumberStyles.Any, 
                System.Globalization.CultureInfo.InvariantCulture, out snapMatchValue))
            {
                return false;
            }
            decimal assignValue;
            if(!decimal.TryParse(readValue, System.Globalization.NumberStyles.Any, 
                System.Globalization.CultureInfo.InvariantCulture, out assignValue))
            {
                return false;
            }
            decimal difference = Math.Abs(snapMatchValue - assignValue);
            decimal normalization = Math.Max(Math.Abs(snapMatchValue), Math.Abs(assignValue));
            decimal toleranceAbsolute = 0;
            decimal toleranceRelative = 0;

            switch(fieldName)
            {
                case @"AMOUNT":
                    toleranceAbsolute = LineMatcherParameters.Tolerance;
                    toleranceRelative = LineMatcherParameters.AmountRelativeTolerance;
                    break;
                case @"QUANTITY":
                    toleranceAbsolute = LineMatcherParameters.QuantityTolerance;
                    toleranceRelative = LineMatcherParameters.QuantityRelativeTolerance;
                    break;
                case @"UNITPRICE":
                    toleranceAbsolute = LineMatcherParameters.UnitPriceTolerance;
                    toleranceRelative = LineMatcherParameters.UnitPriceRelativeTolerance;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(fieldName), fieldName, "");
            }
            // The 0.000001 margin makes the limit inclusive despite the strict comparison.
            if (difference < toleranceAbsolute + 0.000001M)
            {
                return true;
            }
            // Two values both below 0.0001 in magnitude count as equal, which also keeps the
            // division off zero. Example: 200 against 198 gives 2 / 200 * 100 = 1 percent.
            if(normalization < 0.0001M || difference/normalization * 100.0M < toleranceRelative + 0.000001M)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Find orientation from ImageSource
        /// </summary>
        /// <param name="imageSource">An ImageSource object</param>
        /// <returns>orientation as a string</returns>
        internal static string GetSourceOrientation(ImageSource imageSource)
        {
            // Look for XML property
            var optNode = ((DataNode)imageSource).InnerXmlNode.SelectSingleNode(@".//@Orientation");
            if (optNode != null)
                return optNode.InnerText;

            // Try looking further upstream (if the above doesn't work)
            var imageNodes = ((DataNode)((DataNode)imageSource).OwnerDataPool).InnerXmlNode.SelectNodes($@"//image[@guid='{imageSource.Guid}']").Cast<XmlElement>().Where(imageNode => imageNode.HasAttribute(@"Orientation"));
            // This only considers image elements anywhere in the pool whose guid equals the
            // source's Guid and that carry Orientation. The first one in document order is used.
            if (imageNodes.Count() > 0)
                return imageNodes.First().Attributes[@"Orientation"].InnerText;
            // Returns "0" when neither place has an Orientation attribute.
            return "0";
        }
    }
}
