namespace BELRAVEL.Runtime
{
	/// <summary>The details field that PrepareDetails fills: the XML of the invalid configuration.</summary>
	public partial class InvalidManifestException : BELRAVEL.Exceptions.IHasDetails
	{
		private string details;

		public string Details => details;
	}
}
