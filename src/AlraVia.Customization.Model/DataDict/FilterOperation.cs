namespace AlraVia.Customization.Model.DataDict
{
    /// <summary>
    /// Identifies the Qualification type
    /// </summary>
	public enum FilterOperation
    {
        /// <summary>
        /// No operation
        /// </summary>
        OPERATION_UNKNOWN                   = 0,
        /// <summary>
        /// Update the acl of the document/container
        /// </summary>
        OPERATION_CHANGE_ACL                = 1,
        /// <summary>
        /// Create a new document
        /// </summary>
        OPERATION_CREATE_DOCUMENT           = 2,
        /// <summary>
        /// Delete an existing document
        /// </summary>
        OPERATION_DELETE_DOCUMENT           = 4,
        /// <summary>
        /// Check document/container in
        /// </summary>
        OPERATION_CHECK_IN                  = 8,
        /// <summary>
        /// Update the current properties of the document/container
        /// </summary>
        OPERATION_UPDATE_CURR_PROPERTIES    = 32,
        /// <summary>
        /// Change the owner of the document/container
        /// </summary>
        OPERATION_CHANGE_OWNER              = 64,
        /// <summary>
        /// Create a new rendition for the document/component
        /// </summary>
        OPERATION_CREATE_RENDITION          = 128,
        /// <summary>
        /// Create a new component for the document
        /// </summary>
        OPERATION_CREATE_COMPONENT          = 256,
        /// <summary>
        /// Delete a rendition for the document/component
        /// </summary>
        OPERATION_DELETE_RENDITION          = 512,
        /// <summary>
        /// Add a note to the document/component
        /// </summary>
        OPERATION_ADD_NOTE                  = 1024,
        /// <summary>
        /// The document is being created
        /// </summary>
        OPERATION_CLASSIFY                  = 2048,
        /// <summary>
        /// Check document/container out
        /// </summary>
        OPERATION_CHECK_OUT                 = 4096,
        /// <summary>
        /// Undo checkout of document/container
        /// </summary>
        OPERATION_UNDO_CHECK                = 8192,
        /// <summary>
        /// Link between container and document
        /// </summary>
        OPERATION_LINK                      = 16384,
        /// <summary>
        /// Remove link between container and document
        /// </summary>
        OPERATION_UNLINK                    = 32768,
        /// <summary>
        /// Start versioning of the document
        /// </summary>
        OPERATION_START_VERSIONING          = 65536,
        /// <summary>
        /// Operation to create a new annotation
        /// </summary>
        OPERATION_CREATE_ANNOTATION         = 131072,
        /// <summary>
        /// Operation to delete an annotation
        /// </summary>
        OPERATION_DELETE_ANNOTATION         = 262144,
        /// <summary>
        /// Operation to update an annotation
        /// </summary>
        OPERATION_UPDATE_ANNOTATION         = 524288,
        /// <summary>
        /// Operation to delete a component
        /// </summary>
        OPERATION_DELETE_COMPONENT          = 1048576,
        /// <summary>
        /// Operation to update a component
        /// </summary>
        OPERATION_UPDATE_COMPONENT          = 2097152,
        /// <summary>
        /// Operation to lock document
        /// </summary>                      
        OPERATION_LOCK                      = 4194304,
        /// <summary>
        /// Operation to unlock document
        /// </summary>
        OPERATION_UNLOCK                    = 8388608,
        /// <summary>
        /// Update old properties of the document/container
        /// </summary>
        OPERATION_UPDATE_OLD_PROPERTIES     = 16777216,
        /// <summary>
        /// Create a new original rendition for the document/component
        /// </summary>
        OPERATION_CREATE_ORIG_RENDITION     = 33554432,
        /// <summary>
        /// Delete a original rendition for the document/component
        /// </summary>
        OPERATION_DELETE_ORIG_RENDITION     = 67108864		
	}
}
