using System;

namespace AlraVia.Customization.Model.Project
{
    /// <summary>
    /// Represents an internal interface to the IProjectEntityTypePermissionProfile.
    /// The Customization API has usually no access to the internal MVC model objects. Only within
    /// the Model there is access. This Adc Interface provides methods and values which are required
    /// for the Lib or the module. 
    /// </summary>
    public interface IProjectEntityTypePermissionProfile : IEntityProjectItemInternal
    {
        /// <summary>
        /// gets and sets the ProjetEntityType profile name
        /// </summary>
        String ProfileName { get; set; }

        /// <summary>
        /// @see IProjectEntityType
        /// this method will be used internally
        /// </summary>
        IDynamicRightInternal PropertyRead { get; set; }

        /// <summary>
        /// @see IProjectEntityTypePermissionProfile
        /// this method will be used internally
        /// </summary>
        IDynamicRightInternal PropertyWrite { get; set; }        
        
        /// <summary>
        /// @see IProjectEntityTypePermissionProfile
        /// this method will be used internally
        /// </summary>        
        IDynamicRightInternal ContentRead { get; set; }
        
        /// <summary>
        /// @see IProjectEntityTypePermissionProfile
        /// this method will be used internally
        /// </summary>        
        IDynamicRightInternal ContentWrite { get; set; }
        
        /// <summary>
        /// @see IProjectEntityTypePermissionProfile
        /// this method will be used internally
        /// </summary>
        IDynamicRightInternal NoteRead { get; set; }
        
        /// <summary>
        /// @see IProjectEntityTypePermissionProfile
        /// this method will be used internally
        /// </summary>
        IDynamicRightInternal NoteWrite { get; set; }
        
        /// <summary>
        /// @see IProjectEntityTypePermissionProfile
        /// this method will be used internally
        /// </summary>        
        IDynamicRightInternal AnnoRead { get; set; }

        /// <summary>
        /// @see IProjectEntityTypePermissionProfile
        /// this method will be used internally
        /// </summary>        
        IDynamicRightInternal AnnoWrite { get; set; }
        
        /// <summary>
        /// @see IProjectEntityTypePermissionProfile
        /// this method will be used internally
        /// </summary>        
        IDynamicRightInternal Create { get; set; }
        
        /// <summary>
        /// @see IProjectEntityTypePermissionProfile
        /// this method will be used internally
        /// </summary>        
        IDynamicRightInternal Dispose { get; set; }
        
        /// <summary>
        /// @see IProjectEntityTypePermissionProfile
        /// this method will be used internally
        /// </summary>        
        IDynamicRightInternal MailAsAttachment { get; set; }

        /// <summary>
        /// @see IProjectEntityTypePermissionProfile
        /// this method will be used internally
        /// </summary>        
        IDynamicRightInternal MailAsLink { get; set; }

        /// <summary>
        /// @see IProjectEntityTypePermissionProfile
        /// this method will be used internally
        /// </summary>        
        IDynamicRightInternal SaveToFile { get; set; }

        /// <summary>
        /// @see IProjectEntityTypePermissionProfile
        /// this method will be used internally
        /// </summary>        
        IDynamicRightInternal Print { get; set; }
        
        /// <summary>
        /// @see IProjectEntityTypePermissionProfile
        /// this method will be used internally
        /// </summary>        
        IDynamicRightInternal CopyToClipboard { get; set; }
    }
}
