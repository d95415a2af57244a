namespace DrabeTix.Modules.Recognition
{
	/// <summary>
	/// Structure, containing 
	/// Transforamtion parameters
	/// OrigSize (size of represented page, in pixels)
	/// are needed to reverse engineer a calculated box (e.g. word box) to native pixel-fieldsize of the uprighted original scanned image
	/// </summary>
	public class TransformationParameters
	{
		public DrabeTix.Data.Xml.Transformation trans;
		public System.Drawing.Size origSize;

		public TransformationParameters()
		{
			this.trans = new DrabeTix.Data.Xml.Transformation();
			this.origSize = new System.Drawing.Size();
		}

		public TransformationParameters(DrabeTix.Data.Xml.Transformation trans)
		{
			this.trans = trans;
			this.origSize = new System.Drawing.Size();
		}

		public TransformationParameters(DrabeTix.Data.Xml.Transformation trans, System.Drawing.Size origSize)
		{
			this.trans = trans;
			this.origSize = origSize;
		}

		/// <summary>
		/// Throws if trans was set to null.
		/// </summary>
		public bool IsIdentity() { return trans.IsIdentity(); }
	}
}
