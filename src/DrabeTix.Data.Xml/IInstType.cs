namespace DrabeTix.Data.Xml {

	/// <summary>
	/// Summary description for IInstType.
	/// </summary>
	public interface IInstType {

		/// <summary>
		/// Runtime type of the instance this object describes.
		/// </summary>
		System.Type InstType {
			get;
		}

	}//IInstType
}///namespace DrabeTix.Data.Xml
