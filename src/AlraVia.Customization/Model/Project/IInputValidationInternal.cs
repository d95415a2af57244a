using System.Collections;
using System.Collections.Generic;
using AlraVia.Customization.Model.DataDict;
using AlraVia.Customization.Lib.Impl;
using AlraVia.Cafe.Model;
using System.Xml;
using AlraVia.Customization.Model.Project.Adc;

namespace AlraVia.Customization.Model.Project
{
    /// <summary>
    /// Internal API to IInputValidation
    /// </summary>
    public interface IInputValidationInternal : IEntityProjectItemInternal
    {
        /// <summary>
        /// Gets all input validator ids.
        /// </summary>
        ICollection GetInputValidatorIds();

        /// <summary>
        /// Retrieves a specified input validator. returns null if not existing.
        /// </summary>
        IInputValidatorInternal GetInputValidator(string id);

        /// <summary>
        /// Creates a new input validator.
        /// </summary>
        IInputValidatorInternal CreateInputValidator(string id, string description, string body, bool recreateCheck);

        /// <summary>
        /// Modifies the input validator.
        /// </summary>
        void ModifyInputValidator(string id, string description, string body);

        /// <summary>
        /// Renames an input validator.
        /// </summary>
        void RenameInputValidator(string oldId, string newId);

        /// <summary>
        /// Removes the specified input validator
        /// </summary>
        void RemoveInputValidator(string id);

        /// <summary>
        /// Gets the xml.
        /// </summary>
        XmlNode GetXml();

        /// <summary>
        /// Parses the xml
        /// </summary>
        void SetXml(XmlNode xmlNode);
    }
}
