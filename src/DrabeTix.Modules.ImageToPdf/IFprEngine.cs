using System;
using DrabeTix.Diagnostics.Tracing;
using RecoStar;

namespace DrabeTix.Modules.ImageToPdf
{
    /// <summary>
    /// FPR engine managing FPR projects for full page recognition.
    /// </summary>
    public interface IFprEngine : IDisposable
    {
        /// <summary>
        /// Initializes the use of the specified FPR project file and country for recognition (NOT THREAD SAFE).
        /// </summary>
        /// <param name="projectPath">The FPR project file path.</param>
        /// <param name="country">The dictation language code.</param>
        /// <param name="layout">The columns layout for FPR recognition.</param>
        /// <param name="useFontDetection">Indicate if font detection is used or not.</param>
        /// <param name="eTextProcessingMode">Indicate if result texts are taken from eText page and how they are combined with OCR.</param>
        void Initialize(string projectPath, string country, FprColumnLayout layout, bool useFontDetection, FprETextProcessingMode eTextProcessingMode);

        /// <summary>
        /// Initializes the FPR recognition in one thread (NOT THREAD SAFE).
        /// </summary>
        void InitializeProject();

        /// <summary>
        /// Terminates the FPR recognition in one thread (NOT THREAD SAFE).
        /// </summary>
        void TerminateProject();

        /// <summary>
        /// Carries out FPR recognition and returns the result as a PTagWorkItem.
        /// </summary>
        /// <param name="imagePath">The image file path.</param>
        /// <param name="empty">Recognition of empty page; result is empty content with marking result.</param>
        /// <returns>The result of recognition.</returns>
        PTagWorkItem Recognize(string imagePath, bool empty);

        /// <summary>
        /// Sets the specified form type.
        /// </summary>
        /// <param name="formType">The FPR form type.</param>
        void SetFormType(string formType);
    }
}
