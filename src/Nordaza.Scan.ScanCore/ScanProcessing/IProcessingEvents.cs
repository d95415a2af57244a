/*
 * Declares the callback whose ProfileChanged is the COM-side counterpart of ProcessingCore's
 * ProfileChanged event, registered through SetProfileChangedEventHandler.
 */
using System;
using System.Runtime.InteropServices;

namespace Nordaza.Scan.ScanProcessing
{
	[ComVisible(true)]
	[Guid("8F0F4BE1-459B-47CA-94A2-200E9EB80018")]
	public interface IProcessingEvents
	{
		void ProfileChanged();
	}
}
