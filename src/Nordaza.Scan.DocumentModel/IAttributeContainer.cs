namespace Nordaza.Scan.DocumentModel
{
	/// <summary>
	/// Named attributes with bulk copy to and from an IAttributeBuffer.
	/// </summary>
	public interface IAttributeContainer
	{
		// For getting info on an attrinute
		object this[string attributeName]{ get; set; }
		void FillBuffer(IAttributeBuffer buffer);
		void FlushBuffer(IAttributeBuffer buffer);
	}
}
