namespace ZENRATOR.Table
{
    public enum TableItemType
    {
        /// <summary>
        /// Generic contains all TableItems not matching any other class
        /// </summary>
        Generic,

        /// <summary>
        /// Amount contains any too numeric cells
        /// </summary>
        Amount,
        /// <summary>
        /// Date contains date information
        /// </summary>
        Date,
        /// <summary>
        /// Decimal contains decimal numerics
        /// </summary>
        Decimal,
        /// <summary>
        /// ItemQualifier contains maximally two numerics or one upper char
        /// </summary>
        ItemQualifier,
        /// <summary>
        /// Checkbox a fully filled rectangle 
        /// </summary>
        Checkbox,
        /// <summary>
        /// Unit an alphanumeric string no date
        /// </summary>
        Unit,
        /// <summary>
        /// Description an alphanumeric string more than 10 letters or containing a point within
        /// </summary>
        Description,
        /// <summary>
        /// the amount and Unit (d.h. SymbolStore.Roles.ContainsKey(cell.AbsRect) == true
        /// </summary>
        UnitAmount
    }
}
