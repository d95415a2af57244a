using System;

namespace AlraVia.Customization.Model.DataDict
{
    /// <summary>
    /// GdiCharSet
    /// </summary>
    public enum GdiCharSet
    {
        /// <summary>
        /// The values are the Windows GDI character-set codes, so they must not be renumbered.
        /// </summary>
        ANSI = 0, 
        DEFAULT = 1, 
        SYMBOL = 2, 
        SHIFTJIS = 128, 
        HANGUL = 129, 
        GB2312 = 134,
        CHINESEBIG5 = 136, 
        OEM = 255, 
        JOHAB = 130,
        HEBREW = 177,
        ARABIC = 178,
        GREEK = 161,
        TURKISH = 162,
        VIETNAMESE = 163,
        THAI = 222,
        EASTEUROPE = 238,
        RUSSIAN = 204,
        BALTIC = 186
    }

    /// <summary>
    /// Rights that a user or group can possess.
    /// </summary>
    [Flags]
    public enum AccessRights : long
    {
        /// <summary>empty right</summary>
        None            = 0,

        /// <summary>General right of data objects.</summary>
        PropertyRead         = 0x0000000000000001,

        /// <summary>General right of data objects.</summary>        
        PropertyWrite        = 0x0000000000000002,

        /// <summary>General right of data objects.</summary>
        ContentRead          = 0x0000000000000004,

        /// <summary>General right of data objects.</summary>
        ContentWrite         = 0x0000000000000008,

        /// <summary>General right of data objects.</summary>
        NoteRead             = 0x0000000000000010,

        /// <summary>General right of data objects.</summary>
        NoteWrite            = 0x0000000000000020,
        
        /// <summary>General right of data objects.</summary>
        AnnoRead             = 0x0000000000000040,

        /// <summary>General right of data objects.</summary>
        AnnoWrite            = 0x0000000000000080,

        /// <summary>Reading right for this ACL (see chapter 4.2 Security System Usage)</summary>
        AclRead              = 0x0000000000000100L,

        /// <summary>Writing right for this ACL (see chapter 4.2 Security System Usage)</summary>
        AclWrite             = 0x0000000000000200L,

        /// <summary>Deleting right for this ACL (see chapter 4.2 Security System Usage)</summary>
        Delete               = 0x0000000000000400L,
        
        /// <summary>
        /// Creating right for this ACL (users can create objects of the related security class;
        /// see chapter 4.2 Security System Usage)
        /// </summary>
        Create               = 0x0000000000000800,

        /// <summary>
        /// Unlock right for this ACL (users can remove the lock of an object; see chapter 4.2 Security System Usage)
        /// </summary>
        Unlock               = 0x0000000000001000,

        /// <summary>
        /// Undo check-out right for this ACL (users are allowed to execute "undo-check-out";
        /// see chapter 4.2 Security System Usage)
        /// </summary>
        UndoCheckOut         = 0x0000000000002000,

        /// <summary>
        /// Link right for this ACL (users are allowed to make links
        /// between objects of the related security class; see chapter 4.2 Security System Usage)
        /// </summary>
        Link                 = 0x0000000000004000,

        /// <summary>
        /// Right to execute saveToFile for instances ( DocumentVersions,
        /// DataObject, attachment) see chapter 4.2 Security System Usage
        /// </summary>
        SaveToFile           = 0x0000000080000000L,

        /// <summary>
        /// Right to execute print for instances ( DocumentVersions,
        /// DataObject, attachment) see chapter 4.2 Security System Usage
        /// </summary>
        Print                = 0x0000000040000000L,

        /// <summary>
        /// Right to execute copyToClipboard for instances ( DocumentVersions,
        /// DataObject, attachment) see chapter 4.2 Security System Usage
        /// </summary>
        CopyToClipboard      = 0x0000000020000000L,

        /// <summary>
        /// Right to execute mailAsAttachment for instances ( DocumentVersions,
        /// DataObject, attachment) see chapter 4.2 Security System Usage
        /// </summary>
        MailAsAttachment     = 0x0000000010000000L,

        /// <summary>
        /// Right to execute mailAsLink for instances ( DocumentVersions,
        /// DataObject, attachment) see chapter 4.2 Security System Usage
        /// </summary>
        MailAsLink           = 0x0000000008000000L,

		/// <summary>
		/// Right to read project administration data
		/// </summary>
		ProjectAdminRead     = 0x0000000002000000L,

		/// <summary>
		/// Right to modify gui profiles
		/// </summary>
		ProjectAdminModifyGuiProfiles = 0x0000000001000000L,

		/// <summary>
		/// Right to manage user groups
		/// </summary>
		ProjectAdminManageUserGroups = 0x0000000000800000L,

		/// <summary>
		/// Full project administration right
		/// </summary>
		ProjectAdminFull     = 0x0000000004000000L,

		/// <summary>
		/// All project administration rights
		/// </summary>
		ProjectAdminAll     = 0x0000000007800000L,

        /// <summary>
        /// All BOL related modifying user operations.
        /// </summary>
        BolModify      =   PropertyWrite | ContentWrite | NoteWrite | AnnoWrite | AclWrite |
                           Delete | Unlock | UndoCheckOut | Link,
        /// <summary>
        /// All BOL related reading user operations.
        /// </summary>
        BolRead        =   PropertyRead | ContentRead | NoteRead | AnnoRead | AclRead,
        /// <summary>
        /// All BOL related writing user operations.
        /// </summary>
        BolWrite       =   PropertyWrite | ContentWrite | NoteWrite | AnnoWrite | AclWrite,

        /// <summary>
        /// All BOL related user operations.
        /// </summary>
        BolAll         =   PropertyRead    | PropertyWrite    |
                           ContentRead     | ContentWrite     |
                           NoteRead        | NoteWrite        |
                           AnnoRead        | AnnoWrite        |
                           AclRead         | AclWrite         |
                           Delete          | Create           |
                           Unlock          | UndoCheckOut     |
                           Link,

        /// <summary>TCP required right for read access for <a href="otaxmlDataObjectClass.html">DataObjects</a>.</summary>
        TcpDataObjectAll =   PropertyRead    |  PropertyWrite  |
                             AclRead         |  AclWrite       |
                             Delete          |  Unlock,

        /// <summary>TCP required right for read access for <a href="otaxmlDocumentClass.html">Documents</a>.</summary>
        TcpDocumentAll   =   PropertyRead    | PropertyWrite     | ContentRead  | ContentWrite  |
                             NoteRead        | NoteWrite         | AnnoRead     | AnnoWrite     |
                             AclRead         | AclWrite          | Delete       | Unlock        | UndoCheckOut |
                             SaveToFile      | Print             | CopyToClipboard | MailAsAttachment | MailAsLink,

        /// <summary>Mask to access all rights.</summary>
        All              =   BolAll          | SaveToFile        | Print        | CopyToClipboard |
                             MailAsAttachment | MailAsLink       |
                             ProjectAdminRead | ProjectAdminModifyGuiProfiles | ProjectAdminManageUserGroups
    }

    /// <summary>
    /// The ACEs contain type-dependent, allowed operations and rules for the group or user to whom rights are granted
    /// During runtime, users will have access rights for content objects only if they have access rights for the ACL in the type as defined in the DD <a href="ddType.html">Type</a>
    /// </summary>
    public enum ACLType
    {
        /// <summary>empty value</summary>
        None = 0, 

        /// <summary>ACL for data objects</summary>
        DefaultAclDataObject = 1, 

        /// <summary>ACL for documents</summary>
        DefaultAclDocument = 2, 

        /// <summary>standalone ACL for data objects, no corresponding content type</summary>
        AclDataObject = 3, 

        /// <summary>standalone ACL for documents, no corresponding content type; standardized IDX DocumentApproval should be created of this type</summary>
        AclDocument = 4, 

        /// <summary>standalone ACL for ACLs; standardized IDX ACLApproval should be created of this type</summary>
        AclType = 5, 

        /// <summary>standalone ACL for data objects, no corresponding content type</summary>
        AclRecordType = 6,

        /// <summary>standalone ACL for folders</summary>
        AclFolder = 7,

        /// <summary>standalone ACL for projectadmin type</summary>
        AclProjectAdmin = 8,

		/// <summary>standalone ACL for project admins</summary>
		AclAll = 666
    }

	/// <summary>
	/// Specifies the data type of a content component's attribute field
	/// </summary>
	public enum DataType : int
	{
		/// <summary>Unknown attribute fields can not be used for content components.</summary>
		Unknown = 0,
		/// <summary>Corresponds to format MIME type "text/plain". Keywords needed to qualify or classify.</summary>
		String = 1,
		/// <summary>
		/// Corresponds to format MIME type "application/json".
		/// Attribute of a component which can be used to store a <see cref="bool"/> value. 
		/// </summary>
		Boolean = 2,
		/// <summary>
		/// Corresponds to format MIME type "application/json".
		/// Attribute of a component which can be used to store an <see cref="int"/> value. 
		/// </summary>
		Integer = 3,
		/// <summary>
		/// Corresponds to format MIME type "application/json".
		/// Attribute of a component which can be used to store an Or <see cref="decimal"/> value. 
		/// </summary>
		Decimal = 4,
		/// <summary>
		/// Corresponds to format MIME type "application/json".
		/// Attribute of a component which can be used to store an Or <see cref="DateTime"/> value; truncated to date.
		/// </summary>
		Date = 5,
		/// <summary>
		/// Corresponds to format MIME type "application/json".
		/// Attribute of a component which can be used to store an Or <see cref="DateTime"/> value; truncated to time.
		/// </summary>
		Time = 6,
		/// <summary>
		/// Corresponds to format MIME type "application/json".
		/// Attribute of a component which can be used to store an Or <see cref="DateTime"/> value; UTC.
		/// </summary>
		DateTime = 7,
		/// <summary>Complex text or variable length text elements requiring formatting information. Corresponds to format MIME type "text/plain". Keywords and common formatting instructions needed to qualify or classify.</summary>
		LongString = 8,
	}

    /// <summary>
    /// Specifies version to return by default if no rendition is specified.
    /// </summary>
    public enum DefaultDelivery
    {
        /// <summary>original version (RED).</summary>
        Original = 1, 
        /// <summary>Create the default (GREEN) version by making formatting modifications to the original version ( Default_Rendition).</summary>
        Default = 2
    }

    /// <summary>
    /// Defines the format of the default rendition.
    /// </summary>
	public enum DefaultRenditionFormat
    {
        /// <summary>Required in case default provides formatted output. Format is document format by default. Can be configured to be pdf (default) or tiff.</summary>
        pdf = 1,
        /// <summary>Required in case default provides formatted output. Format is document format by default. Can be configured to be pdf (default) or tiff.</summary>
        tif = 2
    }

    /// <summary>
    /// Specifies the encoding of the annotaiton content.
    /// </summary>
	public enum AnnotationRendition
    {
        /// <summary>The default is created to display annotations that may result from filtering the original and that should be encoded in XML content.</summary>
        Original = 1,
        /// <summary>The default is created to display annotations that have been filed using Liquent InSite Desktop. Content format of the default ia base64 encoded SDSi.</summary>
        Default = 2
    }
}
