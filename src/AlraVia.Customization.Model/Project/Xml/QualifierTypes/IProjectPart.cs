/*
 * Shared contract for every project element: it names the element's info and owning base project
 * object, its identifier values, new and modified flags, and disposal state, and inherits the
 * property-changed event.
 */
namespace AlraVia.Customization.Model.Project.Xml.QualifierTypes
{
	/// <summary>
	///  Methods shared among all the elements of a project
	/// </summary>
	public interface IProjectPart : IPropertyHandler
	{
		ProjectObjectInfo ProjectObjectInfo 
        { 
            get;
        }      
        IBaseProjectObject BaseProjectObject
        {
            get;
        }

        object[] IdValues { get; set; }

        bool IsNewlyCreated
        {
            get;
            set;
        }

        bool IsModified
        {
            get;
            set;
        }

        bool isMarkedForDisposal();
        bool isDisposed();
        void dispose();
    }
}
