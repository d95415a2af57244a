/*
 * Parameters for InvoiceCategoryFunction that reuse DownPaymentParams, replacing Id and Name after
 * the base constructor runs and switching on UseScenarioDSE with the user field "InvoiceCategory".
 */
using System;
using DalmeVia.Common;


namespace Bob {

  [Serializable]
  public class InvoiceCategoryParams : DownPaymentParams 
  {
    #region Constructors

    public InvoiceCategoryParams() {
      Id = typeof(InvoiceCategoryFunction).FullName;
      Name = "InvoiceCategory";

      UseScenarioDSE = true;
      UserFieldName = "InvoiceCategory";
    }

    #endregion
  }
 
}
