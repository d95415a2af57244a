/*
 * Variant of the qualifier type that carries an error classification and stays out of project
 * change handling: it deregisters the rename handler and overrides NotifyBaseObject to do nothing.
 */
using System.Xml;
using AlraVia.Cafe.Model;
using AlraVia.Customization.Lib;
using AlraVia.Customization.Lib.Impl;
using AlraVia.Customization.Model.Project;
using AlraVia.Customization.Model.Project.Adc;

namespace AlraVia.adc.ido.error
{
    public class ErrorQualifierTypeInternal : QualifierTypeInternal, IErrorItem
    {
        private ErrorItemErrorType errorType;


        /// <summary>
        /// Unlike the base constructor, resets IsNewlyCreated to false after serializing, so the
        /// object is not left marked as newly created.
        /// </summary>
        protected internal ErrorQualifierTypeInternal(ProjectInternal project, ProjectObjectInfo projectObjectInfo,
                                        IBaseProjectObject projectXml, object[] idValues)
            : this(project, projectObjectInfo, projectXml)
        {            
            IdValues = idValues;
            IsNewlyCreated = true;
            SetXmlNode(toDOM(ProjectXml.XmlDocument));
            IsNewlyCreated = false;
            IsModified = false;
        }
        
        protected ErrorQualifierTypeInternal(ProjectInternal project, ProjectObjectInfo projectObjectInfo,
                                     IBaseProjectObject projectXml)
            : base(project, projectObjectInfo, projectXml)
        {
            // Removes ProjectChangedHandler from the project's change notifications, so Id renames
            // elsewhere do not rewrite this object's qualifier.
            PropertyHandler.DeregisterPropertyChangedHandler(new PropertyChangedHandler(this.ProjectChangedHandler), project);
        }
        
        protected override void NotifyBaseObject(IProjectPart projectObject, string propName, object oldVal)
        {
            //overriden do thing at all
        }

        public ErrorItemErrorType ErrorType
        {
            get { return errorType;}
            set { this.errorType = value; }
        }
    }
}
