namespace DrabeTix.IdsKernel
{
	/// <summary>
	/// Script engine
	/// </summary>
	public interface IScriptEngine : IObject
	{
		///Evaluate the Script.<br/>
		///<br/>
		///Script<br/>
		///-   Script to evaluate<br/>
		///<br/>
		///Return value:<br/>
		///   Evaluation result<br/>
		#region eval
		string eval(string Script);
		#endregion

		///Evaluate the Script read from the given<br/>
		///file.<br/>
		///<br/>
		///FileName<br/>
		///-   Name of script file to evaluate<br/>
		///<br/>
		///Return value:<br/>
		///   Evaluation result<br/>
		#region evalScript
		string evalScript(string FileName);
		#endregion

		///Conversion of the object Obj in a string.<br/>
		///<br/>
		#region convertToString
		string convertToString(IObject Obj);
		#endregion

		///Frees all resources occupied by this object.<br/>
		#region destroy
		void destroy();
		#endregion
	}
}
