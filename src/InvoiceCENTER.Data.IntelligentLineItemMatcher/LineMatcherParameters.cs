using System.Collections.Generic;
using System.Linq;

namespace InvoiceCENTER.Data.IntelligentLineItemMatcher
{
    /// <summary>
    /// Parameters for the LineMatcher
    /// </summary>
	public class LineMatcherParameters
	{
		/// <summary>
		/// Mode of operation
		/// </summary>
		public enum MatchMode
		{
			/// <summary>
			/// Assign only
			/// </summary>
			AssignOnly,
			/// <summary>
			/// SnapMatch only
			/// </summary>
			SnapMatchOnly,
			/// <summary>
			/// Merge
			/// </summary>
			Merge,
			/// <summary>
			/// Run all match modes
			/// </summary>
			All,
			/// <summary>
			/// SnapMatch finds the order's lines on the document, which then take the assigner's order data
			/// </summary>
			SnapmapAssignment,
		}
		/// <summary>
		/// Source of successful matching
		/// </summary>
		public enum MatchSource
		{
			/// <summary>
			/// PO only
			/// </summary>
			PO,
			/// <summary>
			/// PO or delivery notes
			/// </summary>
			POAndDeliveryNotes,
			/// <summary>
			/// Expenses
			/// </summary>
			Expenses,
			/// <summary>
			/// Delivery notes
			/// </summary>
			DeliveryNotes,
		}
		/// <summary>
		/// Defaults to AssignOnly, the first enum value, until a caller sets it.
		/// </summary>
		MatchMode selectedMatchMode;
		/// <summary>
		/// Selected mode of operation
		/// </summary>
		public MatchMode SelectedMatchMode { get => selectedMatchMode; set => selectedMatchMode = value; }

		bool keepDiagnoseFields;
		/// <summary>
		/// Determines whether fields produced for diagnostic output should be kept in the document
		/// </summary>
		public bool KeepDiagnoseFields { get => keepDiagnoseFields; set => keepDiagnoseFields = value; }

		/// <summary>
		/// Unlike the mode, the source does not start at the enum's first value; it starts as
		/// POAndDeliveryNotes.
		/// </summary>
		MatchSource selectedMatchSource = MatchSource.POAndDeliveryNotes;
		/// <summary>
		/// Determines whether directly from the PO or using delivery notes for cross-checking
		/// </summary>
		public MatchSource SelectedMatchSource { get => selectedMatchSource; set => selectedMatchSource = value; }
		bool mapOnlyWithReadPONumbers;
		/// <summary>
		/// Match using POs read only
		/// </summary>
		public bool MapOnlyWithReadPONumbers { get => mapOnlyWithReadPONumbers; set => mapOnlyWithReadPONumbers = value; }

		/// <summary>
		/// Absolute tolerance in the units of the compared value. AMOUNT comparisons use it
		/// directly, and a difference up to and including it counts as equal. For example, 0.5
		/// accepts 100.00 against 100.50.
		/// </summary>
		decimal tolerance = 0.0M;
		/// <summary>
		/// Number tolerance (absolute value regardless of amounts being compared)
		/// </summary>
		public decimal Tolerance { get => tolerance; set => tolerance = value; }

		decimal? unitPriceTolerance = 0.0M;
		/// <summary>
		/// Unit price tolerance
		/// </summary>
		public decimal UnitPriceTolerance 
		{
			get => unitPriceTolerance ?? tolerance;
			set => unitPriceTolerance = value;
		}

		decimal? quantityTolerance = 0.0M;
		/// <summary>
		/// Quantity tolerance
		/// </summary>
		public decimal QuantityTolerance 
		{
			get => quantityTolerance ?? tolerance;
			set => quantityTolerance = value;
		}

		/// <summary>
		/// Given in percent, not as a fraction. A value of 1 accepts 198 against 200, because 2 /
		/// 200 * 100 = 1.
		/// </summary>
		decimal amountRelativeTolerance = 0M;
		/// <summary>
		/// Relative tolerance for comparing amounts as percent of the maximum
		/// </summary>
		public decimal AmountRelativeTolerance { get => amountRelativeTolerance; set => amountRelativeTolerance = value; }

		decimal unitPriceRelativeTolerance = 0M;
		/// <summary>
		/// Relative tolerance for comparing unit prices as percent of the maximum
		/// </summary>
		public decimal UnitPriceRelativeTolerance { get => unitPriceRelativeTolerance; set => unitPriceRelativeTolerance = value; }
		decimal quantityRelativeTolerance = 0M;
		/// <summary>
		/// Relative tolerance for comparing quantities as percent of the maximum
		/// </summary>
		public decimal QuantityRelativeTolerance { get => quantityRelativeTolerance; set => quantityRelativeTolerance = value; }


		/// <summary>
		/// Column settings for the PO table
		/// </summary>
		public List<ColumnParameter> ColumnParameters { get => columnParameters; set => columnParameters = value; }

		/// <summary>
		/// Starts empty. MatchingPrimitives substitutes the defaults only when the whole parameters
		/// object is null, so an empty list yields no match columns and no output columns.
		/// </summary>
		List<ColumnParameter> columnParameters = new List<ColumnParameter>();

        /// <summary>
        /// Get the default parameters
        /// </summary>
        /// <returns>The parameters object</returns>
        public static LineMatcherParameters GetDefaultParameters()
        {
            // Each Name must equal a POItems column. A null LineItemsColumnName means the column
            // has no line item counterpart. Priority 1 holds exactly the three names
            // DecimalStringsEqual accepts.
            var parrs = new LineMatcherParameters();
            parrs.ColumnParameters = new List<ColumnParameter>(new ColumnParameter[] {
						new ColumnParameter{ Name = "Id", LineItemsColumnName = null},
						new ColumnParameter{ Name = "ORDERID", LineItemsColumnName = "ItemOrderNumber", OutputToLineItem = true},
						new ColumnParameter{ Name = "POSITION", LineItemsColumnName = "ItemPOLineNumber", OutputToLineItem = true },
						new ColumnParameter{ Name = "ITEMTYPE", LineItemsColumnName = null},
						new ColumnParameter{ Name = "DELIVERY", LineItemsColumnName = "ItemDeliveryNote", OutputToLineItem = true},
						new ColumnParameter{ Name = "AMOUNT", LineItemsColumnName="ItemAmount", MatchPriority = 1},
						new ColumnParameter{ Name = "CONDITION", LineItemsColumnName = "ItemConditionType", OutputToLineItem = true},
						new ColumnParameter{ Name = "DESCRIPTION", LineItemsColumnName="ItemDescription", MatchPriority = 2, PerWord = true, OutputToLineItem = true},
						new ColumnParameter{ Name = "QUANTITY", LineItemsColumnName="ItemQuantity", MatchPriority = 1},
						new ColumnParameter{ Name = "UNITPRICE", LineItemsColumnName="ItemUnitPrice", MatchPriority = 1},
						new ColumnParameter{ Name = "UNIT", LineItemsColumnName="ItemUnit", MatchPriority = 2},
						new ColumnParameter{ Name = "RESERVE1", LineItemsColumnName = null, MatchPriority = 2, PerWord = true},
						new ColumnParameter{ Name = "RESERVE2", LineItemsColumnName = null},
						new ColumnParameter{ Name = "CUSTOM1", LineItemsColumnName = null},
						new ColumnParameter{ Name = "CUSTOM2", LineItemsColumnName = null},
						new ColumnParameter{ Name = "SYSTEM", LineItemsColumnName = null},
						});
            return parrs;
        }
    }
}
