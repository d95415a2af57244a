using AlraVia.Customization.Lib.Impl;

namespace AlraVia.Customization.Model.Project.Xml.QualifierTypes
{
	/// <summary>
	///  A loadable object is typically huge - hence it doesn't load
	/// all the sub elements when the root descriptor is parsed
	/// This is a performance enhancement that can be extended to other
	/// elements later on.
	/// </summary>
	public interface ILoadableProjectObject
	{
        /// <summary>
        /// The root descriptor is parsed without its sub-elements; call this with the needed level
        /// before reading them.
        /// </summary>
        void Load(LoadLevel loadLevel);
    }
}
