using DrabeTix.Diagnostics;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Data.Xml;

namespace InvoiceCENTER.Data
{
	/// <summary>
	/// Summary description for IcDocState.
	/// </summary>
	public class IcDocState : IcFld
	{
        private static readonly ITrace trace = TraceManager.GetTracer(typeof(IcDocState));
		
		/// <summary>
		/// gets an object encapsulating the MetaData of a Field
		/// </summary>
		/// <param name="field">The field to encapsulate</param>
		public IcDocState(Field field) : base(field)
		{
			// A new document state starts as OK; only setInvoiceStateErr can move it to ERROR.
			this.field.Value = "OK";
			this.field.State = DataState.Normalized;
		}

		/// <summary>
		/// checks if field states are OK
		/// </summary>
		/// <param name="Doc">The Doc to check</param>
		/// <param name="Xpaths">Xpath list for fields to check</param>
		public void AddToCheck(DrabeTix.Data.Xml.Document Doc, string[] Xpaths)
		{
			foreach (IcFld icField in IcFld.Create(Doc, Xpaths))
			{
				if (icField.State != DataState.Normalized)
				{
					setInvoiceStateErr("InvoiceState = ERROR, Field: " + icField.Name + ", State: " + icField.State.ToString());
				}
			}
		}

		/// <summary>
		///  update InvoiceState + reason for "ERROR"
		/// </summary>
		private void setInvoiceStateErr(string cause)
		{
			//Set Cause on ERROR if this is the first cause
			if (field.Value == "OK")
			{
				field.Value = "ERROR";
				field.Annotations.Add(new Annotation(field.OwnerDataPool, "Cause", cause));
			}
			
			trace.WriteFine(cause);
		}
	}
}
