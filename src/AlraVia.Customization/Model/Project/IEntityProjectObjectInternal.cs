using AlraVia.Customization.Lib.Impl;
using AlraVia.Customization.Model.DataDict;
using AlraVia.Cafe.Model;

namespace AlraVia.Customization.Model.Project
{
    using System.IO;
    /// <summary>
    /// Defines a IEntityProjectObject internal. This includes internal methods needed for the customization API
    /// </summary>
    public interface IEntityProjectObjectInternal : IPropertySetInternal
    {
        /// <summary>
        /// set the content for this entity
        /// ContentType is the ContentType ("Local", "Template", "Vari", "Fields", "Info", "Component",
        /// "ContentScript", "InputValichkeitscript", "PrintScript", "OnLoadScript"
        /// ContentName is the name of the specific content it has sense with
        /// InputStream is the content that is parsed
        /// ContentLength is the length of the inputstream
        /// </summary>
        void SetContent(string contentType, string contentName, Stream inputStream, long contentLength);

        /// <summary>
        /// Gets the model content of this entity
        /// </summary>
        IEntityComponent GetModelContent();
    }
}
