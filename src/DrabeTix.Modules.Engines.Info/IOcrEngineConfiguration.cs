using System.Collections.Generic;
using RsoApi;

namespace DrabeTix.Modules.Engines.Info
{
    /// <summary>
    /// Selects the text source for recognition: OCR, embedded electronic text, or both combined by
    /// voting.
    /// </summary>
    public enum ETextProcessingMode
    {
        OcrOnly = 0,
        ETextOnly = 1,
        Vote = 2
    }

    /// <summary>
    /// Interface which every ocr engine configuration has to implement
    /// </summary>
    public interface IOcrEngineConfiguration
    {
        /// <summary>
        /// full path string to the used project file
        /// </summary>
        string ProjectFile { get; set; }

        /// <summary>
        /// Set the languages which are needed by documents or field definitions in the project
        /// </summary>
        /// <param name="languages">list of languages</param>
        void SetLanguages(List<Language> languages);

        /// <summary>
        /// Set the ETextProcessing mode which shoud be used by the recognition
        /// </summary>
        /// <param name="etextProcessingMode">etext mode to use</param>
        void SetETextProcessingMode(ETextProcessingMode etextProcessingMode);

        /// <summary>
        /// Returns all used document types in the project file
        /// </summary>
        OcrDocumentType[] GetDocumentTypes();

        /// <summary>
        /// Returns all document classes in the project file
        /// </summary>
        /// <returns></returns>
        OcrDocumentClass[] GetDocumentClasses();

        /// <summary>
        /// Returns all field in the given document class in the project file
        /// </summary>
        /// <param name="documentClassName">document class to retrive</param>
        /// <returns></returns>
        OcrField[] GetFields(string documentClassName);

        /// <summary>
        /// Check if the current project is valid against the json schema
        /// </summary>
        /// <returns></returns>
        string CheckValidProject();
    }
}
