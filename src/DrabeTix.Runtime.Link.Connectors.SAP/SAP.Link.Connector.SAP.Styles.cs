namespace DrabeTix.Runtime.Link.Connectors.SAP
{
   /// <summary>
   /// unknown is the first member, so it is both the default value and 0.
   /// </summary>
   public enum InstallState
   {
      unknown,
      notinstalled,
      installed,
   }
   /// <summary>
   /// The values follow declaration order, from Ok = 0 to Check_Submit = 5. Reordering the members
   /// changes any stored or transmitted integer value.
   /// </summary>
   public enum SAPExportStatus
   {
      Ok,
      Error,
      Cancel,
      Reject,
      Check,
      Check_Submit,
      // the state of an export the invoice export (190) has not yet sent
      Waiting,
      // sent by name: the test export of the validation client, and the training states it returns
      SUCCESS,
      saving,
      cancelled,
      deleted,
      // the DSP flow's export status before any export ran
      SES_None
   }
}
