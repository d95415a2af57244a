namespace DrabeTix.Data.Xml {
	/// <summary>
	/// Wiring direction for data pools.
	/// </summary>
	public enum WiringDirection {
		///<summary>In</summary>
		In = 0,
	
		///<summary>Out</summary>
		Out = 1,

		///<summary>In, as the wired settings name it</summary>
		Input = In,

		///<summary>Out, as the wired settings name it</summary>
		Output = Out
	}//WiringDirection
}///namespace DrabeTix.Data.Xml
