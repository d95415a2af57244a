using System.Collections.Generic;
using AlraVia.Cafe.Model;

namespace AlraVia.Customization.Model.Project
{
	/// <summary>
	/// Represents a Project custom connector folder. 
	/// </summary>
    public interface IDocuLinkFolder : IDocuLinkNode
    {
        /// <summary>
        /// Provides the ability to convert the passed string and replaces all 
        /// parts of the string which are identifiers with their display identifiers.
        /// 
        /// the input: 
        /// [PROPERTY:Name]
        /// 
        /// the output: 
        /// [PROPERTY:Name]({Campaign})        
        /// 
        /// the input:   
        /// [AncestorProperty:Region:Subregion] 
        /// 
        /// the output:   
        /// [AncestorProperty:Region d10d4d3a-5cd2-11db-a731-0002b3ba3a79:Subregion d10d4d27-5cd2-11db-a731-0002b3ba3a79]({Territory} > {Subterritory})
        /// 
        /// the input:  
        /// [AncestorProperty:Region d10d4d3a-5cd2-11db-a731-0002b3ba3a79:Subregion d10d4d27-5cd2-11db-a731-0002b3ba3a79]
        /// 
        /// the output:   
        /// [AncestorProperty:Region d10d4d3a-5cd2-11db-a731-0002b3ba3a79:Subregion d10d4d27-5cd2-11db-a731-0002b3ba3a79]({Territory} > {Subterritory})
        /// </summary>
        string ReplaceIdentifiersByDisplayIdentifiers(string shortDisplayName);

        /// <summary>
        /// A static folder holds fixed content rather than connector-generated values.
        /// </summary>
        bool IsStaticFolder { get;}

        /// <summary>
        /// True when a folder above this one is not static, so its values depend on that ancestor.
        /// </summary>
        bool HasNonStaticParentFolders { get;}
        
        /// <summary>
        /// Gets and sets the custom connector sort order.
        /// </summary>
        IDocuLinkSortOrder SortOrder { get; set; }

        /// <summary>
        /// Gets the collection of custom connector value filters.
        /// </summary>
        IModelItemCollection<IDocuLinkValueFilter> ValueFilters { get; }

        /// <summary>
        /// Creates a new value custom connector folder filter and adds it to the collection of value filters.
        /// </summary>
        IDocuLinkValueFilter CreateDocuLinkValueFilter();

        /// <summary>
        /// Gets the collection of custom connector context filters.
        /// </summary>
        IModelItemCollection<IDocuLinkContextFilter> ContextFilters { get; }

        /// <summary>
        /// Creates a new context custom connector folder filter and adds it to the collection of context filters.
        /// </summary>
        IDocuLinkContextFilter CreateDocuLinkContextFilter();

        /// <summary>
        /// Gets the collection of custom connector value and context filters.
        /// </summary>
        IModelItemCollection<IDocuLinkFilter> ValueAndContextFilters { get; }

        /// <summary>
        /// Gets the collection of custom connector ancestor filters.
        /// </summary>
        IModelItemCollection<IDocuLinkAncestorFilter> AncestorFilters { get; }

        /// <summary>
        /// Creates a new ancestor custom connector folder filter and adds it to the collection of ancestor filters.
        /// </summary>
        IDocuLinkAncestorFilter CreateDocuLinkAncestorFilter();
        
        /// <summary>
        /// Gets and Sets the custom connector used by the folder.
        /// </summary>
        IDocuLinkConnector Connector { get; set; }
 
        /// <summary>
        /// True when a connector is assigned and usable.
        /// </summary>
        bool IsConnected{ get;}

        /// <summary>
        /// Profile that supplies connection settings for Connector.
        /// </summary>
        IDocuLinkConnectionProfile ConnectionProfile { get;set; }

        /// <summary>
        /// Gets the collection of custom connector configuration parameters.
        /// </summary>
        IModelItemCollection<IDocuLinkConfigParameter> ConfigParameters { get; }

        /// <summary>
        /// Gets the collection of custom connector folder property types.
        /// </summary>
        IModelItemCollection<IDocuLinkFolderPropertyType> DocuLinkFolderPropertyTypes { get; }

        /// <summary>
        /// The subset of DocuLinkFolderPropertyTypes that are key properties.
        /// </summary>
        IModelItemCollection<IDocuLinkFolderPropertyType> DocuLinkFolderKeyPropertyTypes { get; }

        /// <summary>
        /// Returns property types including those not held directly in the collections.
        /// </summary>
        IEnumerable<IDocuLinkFolderPropertyType> GetAllDocuLinkFolderPropertyTypes();

        /// <summary>
        /// Gets a custom connector folder property type by specifying the identifier of the property type.
        /// </summary>
        /// <param name="identifier">identifier of the folder property type</param>
        IDocuLinkFolderPropertyType GetDocuLinkFolderPropertyTypeByIdentifier(string identifier);

        /// <summary>
        /// Creates a new custom connector folder property type and add it to the custom connector.
        /// </summary>
        IDocuLinkFolderPropertyType CreateDocuLinkFolderPropertyType(IDocuLinkPropertyType docuLinkPropertyType,
            bool isKeyPropertyType);

        /// <summary>
        /// Path of this folder within the view hierarchy.
        /// </summary>
        string Path { get; }

        /// <summary>
        /// Gets a parent folder by specifying the identifier of the folder.
        /// </summary>
        /// <param name="folderId">identifier of the parent folder</param>
        IDocuLinkFolder GetParentFolderByIdentifier(string folderId);
    }
}
