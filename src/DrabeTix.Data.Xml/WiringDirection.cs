namespace DrabeTix.Data.Xml {
	/// <summary>
	/// Wiring direction for data pools.
	/// </summary>
	public enum WiringDirection {
		///<summary>In</summary>
		In = 0,
	
		///<summary>Out</summary>
		Out = 1
	}//WiringDirection
}///namespace DrabeTix.Data.Xml
