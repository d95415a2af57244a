/*
 * Dispatch-only callbacks for configuration transactions. DispIds 1 to 4 pair with the Start,
 * Apply and End steps and the save-not-possible notice of IConfigurationTransaction, and each
 * callback receives the transaction and its event data.
 */
using System;
using System.Runtime.InteropServices;
using BELRAVEL.Data.Xml.Configuration;

namespace BELRAVEL {
    [ComVisible(true)]
    [Guid("005500C9-DFB5-4d1b-8012-60731C67B123")]
    [InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IConfigurationTransactionEventSink {
	[DispId(1)]
	void TransactionStart(BELRAVEL.IConfigurationTransaction sender, BELRAVEL.IConfigurationTransactionEventArgs e);
	[DispId(2)]
	void TransactionApply(BELRAVEL.IConfigurationTransaction sender, BELRAVEL.IConfigurationTransactionEventArgs e);
	[DispId(3)]
	void TransactionEnd(BELRAVEL.IConfigurationTransaction sender, BELRAVEL.IConfigurationTransactionEventArgs e);
	[DispId(4)]
	void SaveNotPossible(BELRAVEL.IConfigurationTransaction sender, BELRAVEL.IConfigurationTransactionEventArgs e);
    }
}
