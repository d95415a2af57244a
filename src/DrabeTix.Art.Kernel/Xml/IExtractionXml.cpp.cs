/*
 * Declares extraction on XML strings that returns a string and reports sample id and confidence
 * through ref parameters.
 */
using System;

namespace DrabeTix.Art.Kernel.Xml
{
    public interface IExtractionXml : IDisposable {
        string ExtractDocument(string documentXml, string asType, string asCategory,
                                              ref int outSampleId, ref int outSampleConfidence);
    }
}//ns
