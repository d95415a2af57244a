namespace DrabeTix.Data.Xml {
	
	///<summary>Interface to be implemented by an object which can return a
	///DataSource object.
	///</summary>
	public interface IGetSource {

		///<summary>Gets the associated Source object.</summary>
		///<returns>Returns the associated Source object.</returns>
		Source GetSource();

	}//IGetSource
}///namespace DrabeTix.Data.Xml
