using System.Collections.Generic;

namespace AlraVia.Customization.Model.DataDict
{
    using System.Collections;
    using AlraVia.Customization.Lib.Impl;

    /// <summary>
    /// Defines a relation type internal. This includes internal methods for the customization API.
    /// </summary>
    public interface IRelationTypeInternal : IPropertyTypeInternal
    {

        #region Property Mapping

        /// <summary>
        /// @see IRelationType
        /// This method will be used internally
        /// </summary>
        IPropertyMappingInternal CreatePropertyMappingInternal(IPrimitiveType sourcePropertyType, IPrimitiveType targetPropertyType);
        /// <summary>
        /// @see IRelationType
        /// This method will be used internally
        /// </summary>
        void RemovePropertyMappingInternal(IPropertyMappingInternal propertyMappingInternal);
        /// <summary>
        /// @see IRelationType
        /// This method will be used internally
        /// </summary>
        ICollection PropertyMappingsInternal { get; }

        #endregion Property Mapping

        /// <summary>
        /// Gets and sets the source entity type, which defines the originating entity type of this relation type.
        /// <para/>
        /// May be <code>null</code>, if no <code>IEntityType</code> is associated yet.
        /// </summary>
        new IEntityType SourceEntityType { get; set; }

        /// <summary>
        /// Gets and sets the target entity type, which defines the destinating entity type of this relation type.
        /// <para/>
        /// May be <code>null</code>, if no <code>IEntityType</code> is associated yet.
        /// </summary>
        new IEntityType TargetEntityType { get; set; }

        /// <summary>
        /// Gets and sets whether for one relation instance one or more relations are being allowed to be created.
        /// <para/>
        /// <code>false</code> allows multiple relation instances. <code>true</code> allows one relation instance only.
        /// Default is <code>false</code>.
        /// </summary>
        ///  <remarks>
        /// True   	PP or PH
        /// False	if source N, then target U
        /// 		if source 1, then target 1
        /// </remarks>
        /// <returns>univalence or multivalence</returns>
        bool IsUnivalent { get; set; }
    }
}
