/*
 * Holds two line matchers built from the same tolerances, connection and tables, one in default
 * mode and one in snapmap assignment mode, and sends each match call to one of them by the state
 * of the positions table.
 */
using System.Data.SqlClient;
using DrabeTix.Data.Xml;
using InvoiceCENTER.Data.IntelligentLineItemMatcher;

namespace InvoiceCENTER
{
	public class LineMatch
	{
    /// <summary>
    /// The only constructor configures both matchers, so Match and AssignMatch always run on
    /// configured instances.
    /// </summary>
    private LineMatcher lineMatcherAssigner = new LineMatcher();
    private LineMatcher lineMatcherSnapMap = new LineMatcher();


		/// <summary>
		/// Constructor which should be used in standard case
		/// </summary>
		public LineMatch(SqlConnection connection, string positionsTable, string headerTable, decimal mappingAmountTolerance, bool mappingAmountTolerancePercent, 
			decimal mappingQuantityTolerance, bool mappingQuantityTolerancePercent, decimal mappingUnitPriceTolerance, bool mappingUnitPriceTolerancePercent,
			bool mapOnlyWithReadPONumbers)
		{
			//Configure assigner linematcher
			LineMatcherParameters parameters = LineMatcherParameters.GetDefaultParameters();
			// Each percent flag picks the relative or the absolute property and leaves the other
			// at its default, so a tolerance of 2 with the flag set gives AmountRelativeTolerance
			// 2 and leaves Tolerance unchanged.
			if (mappingAmountTolerancePercent) parameters.AmountRelativeTolerance = mappingAmountTolerance;
			else parameters.Tolerance = mappingAmountTolerance;
			
			if (mappingQuantityTolerancePercent)
			{
				parameters.QuantityRelativeTolerance = mappingQuantityTolerance;
				// Only the quantity setting clears its absolute tolerance to 0 when the percent
				// form is chosen; the amount and unit price settings keep their default absolute
				// values.
				parameters.QuantityTolerance = 0;
			}
			else 
			{
				parameters.QuantityTolerance = mappingQuantityTolerance;
			}

			if (mappingUnitPriceTolerancePercent)
			{
				parameters.UnitPriceRelativeTolerance = mappingUnitPriceTolerance;
			}
			else 
			{
				parameters.UnitPriceTolerance = mappingUnitPriceTolerance;
			}
			parameters.MapOnlyWithReadPONumbers = mapOnlyWithReadPONumbers;

			lineMatcherAssigner.Configure(connection, positionsTable, headerTable, parameters);
			
			//Configure snapmap linematcher
			LineMatcherParameters parametersSnapmap = LineMatcherParameters.GetDefaultParameters();
			// The second matcher differs only in snapmap mode. Both use the same connection and
			// tables.
			parametersSnapmap.SelectedMatchMode = LineMatcherParameters.MatchMode.SnapmapAssignment;
			if (mappingAmountTolerancePercent) parametersSnapmap.AmountRelativeTolerance = mappingAmountTolerance;
			else parametersSnapmap.Tolerance = mappingAmountTolerance;

			if (mappingQuantityTolerancePercent)
			{
				parametersSnapmap.QuantityRelativeTolerance = mappingQuantityTolerance;
				parametersSnapmap.QuantityTolerance = 0;
			}
			else 
			{
				parametersSnapmap.QuantityTolerance = mappingQuantityTolerance;
			}

			if (mappingUnitPriceTolerancePercent)
			{
				parametersSnapmap.UnitPriceRelativeTolerance = mappingUnitPriceTolerance;
			}
			else 
			{
				parametersSnapmap.UnitPriceTolerance = mappingUnitPriceTolerance;
			}
			parametersSnapmap.MapOnlyWithReadPONumbers = mapOnlyWithReadPONumbers;

			lineMatcherSnapMap.Configure(connection, positionsTable, headerTable, parametersSnapmap);
		}

		public void Match(string vendor, string companyCode, string system, 
      Document document, Field[] orderNumbers, Field[] deliveryNotes, Table positions)
		{
			// Valid positions go to the default matcher; any other state uses the snapmap matcher
			// and then passes the document to RemoveAdditionalItems.
			if (positions.State == DataState.Valid)
			{
        this.lineMatcherAssigner.Match(vendor, companyCode, system, document, orderNumbers, deliveryNotes, positions);
			}
			else
			{
        this.lineMatcherSnapMap.Match(vendor, companyCode, system, document, orderNumbers, deliveryNotes, positions);
        InvoiceItemsProcessor.RemoveAdditionalItems(document);
			}
		}

    /// <summary>
    /// Uses the default matcher whatever the state of the positions table.
    /// </summary>
    public void AssignMatch(string vendor, string companyCode, string system, 
      Document document, Field[] orderNumbers, Field[] deliveryNotes, Table positions)
    {
      this.lineMatcherAssigner.Match(vendor, companyCode, system, document, orderNumbers, deliveryNotes, positions);
    }
	}
}
