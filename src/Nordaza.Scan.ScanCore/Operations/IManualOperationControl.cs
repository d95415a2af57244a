/*
 * Defines a COM-visible handle that ICommnadProcessor.DoWithControl and IManualOperation.Execute
 * return, offering Terminate, Pause and Resume.
 */
using System;
using System.Runtime.InteropServices;

namespace Nordaza.Scan.ScanCore.Operations
{
	[ComVisible(true)]
	[Guid("DFA20319-06AE-4B33-9F52-2C672BB8F01C")]
	public interface IManualOperationControl
	{
		void Terminate();
		void Pause();
		void Resume();
	}
}
