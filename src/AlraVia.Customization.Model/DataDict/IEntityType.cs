using System;
using AlraVia.Customization.Model.Project;
using AlraVia.Cafe.Model;
using System.Collections;

namespace AlraVia.Customization.Model.DataDict
{
    /// <summary>
    /// Represents Project entity type definitions. An entity type definition contains
    /// a name and property descriptors describing the semantics of the properties
    /// of an entity of this entity type. Entity types can have parent entity types,
    /// and inherit the property descriptors of their parent item. An entity type
    /// belongs to a data dictionary.
    /// </summary>
    public interface IEntityType : IType, IEntity
    {
        IModelItemCollection<IPrimitiveDescriptor> PrimitiveDescriptors { get; }

        /// <summary>
        /// Creates a property descriptor on this type for the given primitive type.
        /// </summary>
        IPrimitiveDescriptor CreatePrimitiveDescriptor(IPrimitiveType primitiveType);

        IModelItemCollection<IRelationDescriptor> RelationDescriptors { get; }

        IRelationDescriptor CreateRelationDescriptor(IRelationType relationType);

        IModelItemCollection<IIndexDefinition> IndexDefinitions { get; }

        IIndexDefinition CreateIndexDefinition(string identifier);

        /// <summary>
        /// Parent type; its property descriptors are inherited and appear with Inherited set to
        /// true.
        /// </summary>
        IEntityType SuperEntityType { get; set; }

        IModelItemCollection<IFilter> Filters { get; }

        IFilter CreateFilter(string identifier);

        IACL DefaultACL { get; set; }

        /// <summary>
        /// Builds a new access control list copied from DefaultACL.
        /// </summary>
        IACL CreateAclFromDefaultAcl();

        string DefaultArchive { get; set; }

        /// <summary>
        /// A final type is meant to have no subtypes.
        /// </summary>
        bool IsFinal { get; set; }

        bool IsVersionable { get; set; }

        string DefaultRenditionFormat { get; set; }

        DefaultDelivery DefaultDelivery { get; set; }

        bool CanHaveContent { get; set; }
        
        /// <summary>
        /// Gets or sets the DefaultRetentionPeriod of XProject as type System.Int64
        /// or a string reading “copy from DefaultRetentionType”.
        /// </summary>
        object RetentionPeriod { get; set; }

        string DefaultRecordsManagementClassName { get; set; }

        bool IsBurningDisabled { get; set; }

        string PartitionClass { get; set; }

        /// <summary>
        /// Gets or sets the watermark.
        /// </summary>
        IWatermark Watermark { get; set; }

        IWatermark CreateWatermark();

        AnnotationRendition AnnotationRendition { get; set; }

        IAuditRecordEvents AuditRecordEvents { get; set; }
        IAuditRecordEvents CreateAuditRecordEvents();

        /// <summary>
        /// Bit flags held in a long.
        /// </summary>
        long AuditContextEvents { get; set; }

        long AuditPDMSEvents { get; set; }

        /// <summary>
        /// The filter on this type whose IsAuditFilter is true.
        /// </summary>
        IFilter AuditFilter { get; }

        /// <summary>
        /// Gets the collection of dependent items which should be moved or
        /// copied together with this entity type.
        /// </summary>
        ICollection DependentItems { get; }

        /// <summary>
        /// Returns the items of this type that reference the given connector folder node.
        /// </summary>
        IModelItemCollection GetReferencingItem(IDocuLinkNode docuLinkFolder);
    }
}
