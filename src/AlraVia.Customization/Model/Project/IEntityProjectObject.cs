using System.Xml;
using AlraVia.Customization.Lib.Impl;
using AlraVia.Customization.Model.DataDict;

namespace AlraVia.Customization.Model.Project
{
    /// <summary>
    /// Defines an business object with an attribute Entity.
    /// <para/>
    /// A business object IS an entity.
    /// </summary>
    public interface IEntityProjectObject
    {
        /// <summary>
        /// Gets and sets the Entity of the ProjectObject
        /// </summary>
        IEntity Entity { get; set;}

        /// <summary>
        /// Parses an XML statement, creating Entities within the Project;
        /// The ProjectObjects are targeted explicitly in detail.
        /// <para/>
        /// Parses the xml node my calling SetContent and then ParseContent
        /// </summary>
        void ParseXml(XmlNode xmlTransportNode, XmlNode xmlProject, XmlNode xmlEntity);
     }
}
