/*
 * Invoice document type that inherits all BobInvoiceDocument behavior unchanged.
 */
using Bob;
using IXRARIX.Base;

namespace DalmeVia.Common
{
	public class OneStepBobInvoiceDocument : BobInvoiceDocument
	{
		public OneStepBobInvoiceDocument() : base()
		{
		}
	}
}
