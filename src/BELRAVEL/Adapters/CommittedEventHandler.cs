namespace BELRAVEL.Adapters
{
	/// <summary>
	/// CommittedEventHandler description
	/// </summary>
	public delegate void CommittedEventHandler(object sender, CommittedEventArgs e);
}
