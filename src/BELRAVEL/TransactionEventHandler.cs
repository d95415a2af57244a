namespace BELRAVEL
{
	/// <summary>
	/// TransactionEventHandler description
	/// </summary>
	public delegate void TransactionEventHandler(IConfigurationTransaction sender, IConfigurationTransactionEventArgs e);
}
