/*
 * A read field describing a table: header match rate, row separation distance, columns, end of
 * table, a search-order tuple and line conditions; the last four are read-only.
 */
namespace DrabeTix.IdsKernel
{
	public interface ITableField : IReadField
	{
		#region ParamHeaderMatchRate
		double ParamHeaderMatchRate {get; set;}
		#endregion
		
		#region SeparateRowDistance
		int ParamSeparateRowDistance {get; set;}
		#endregion
		
		#region Columns
		IColumnRoot Columns {get;}
		#endregion
		
		#region EndOfTable
		IEndOfTable EndOfTable {get;}
		#endregion
		
		#region SearchOrder
		ITuple SearchOrder {get;}
		#endregion
		
		#region LineConditions
		ITupleRoot LineConditions {get;}
		#endregion
	}
}
