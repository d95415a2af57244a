using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace DrabeTix.Art.Kernel
{
    /// <summary>
    /// Identifier for the parameters that can be set and retrived with ITestHelper.
    /// </summary>
    public enum EParametersLong : int
    {
        /// <summary>
        /// Identifier passed to get_ParameterLong and set_ParameterLong.
        /// </summary>
        ParameterLongNUMOFDOCUMENTSININDEX = 0,
    }
    /// <summary>
    /// Identifier for the parameters that can be set and retrived with ITestHelper.
    /// </summary>
    public enum EParametersString : int
    {
        /// <summary>
        /// Placeholder so the string parameter indexer has a valid key.
        /// </summary>
        Dummy = 0,
    }

    /// <summary>
    /// Testing purpose interface.
    /// </summary>
    public interface ITestHelper : IDisposable
    {
        /// <summary>
        /// Sets a ParametersLong value.
        /// </summary>
        /// <param name="parametersLong">
        /// Parameter to set.
        /// </param>
        /// <param name="value">
        /// New value.
        /// </param>
        [SpecialName]
        void set_ParameterLong(EParametersLong parametersLong, int value);

        /// <summary>
        /// Gets a ParametersLong value.
        /// </summary>
        /// <param name="parametersLong">
        /// Parameter to get.
        /// </param>
        /// <returns>
        /// Current value.
        /// </returns>
        [SpecialName]
        int get_ParameterLong(EParametersLong parametersLong);

        /// <summary>
        /// Sets or gets a ParametersString value.
        /// </summary>
        /// <param name="parametersString">
        /// Parameter to set/get.
        /// </param>
        /// <returns>
        /// Current value.
        /// </returns>
        [IndexerName("ParameterString")]
        string this[EParametersString parametersString]
        {
            get;
            set;
        }

        /// <summary>
        /// Checks whether the compiled document contains valid Little-Endian representation of
        /// the std::map<> struct used in the fulltext index.
        /// </summary>
        /// <param name="compiledFulltext">
        /// Compiled fulltext to test.
        /// </param>
        /// <returns>
        /// Whether the structure of the map<> struct is a valid fulltext index.
        /// </returns>
        [return: MarshalAs(UnmanagedType.U1)]
        bool CheckConsistencyOfCompiledDocument(byte[] compiledFulltext);

        /// <summary>
        /// Gets all source names as array from the compiled document
        /// </summary>
        /// <param name="compiledFulltext">
        /// Compiled fulltext to use
        /// </param>
        /// <returns>All source names from the compiled document</returns>
        string[] GetAllSourceNames(byte[] compiledFulltext);

        /// <summary>
        /// Gets all documents in the inverted index.
        /// </summary>
        /// <returns>
        /// Number of documents in the inverted index.
        /// </returns>
        int GetNumDocumentsInIndex();

        /// <summary>
        /// Gets the codepage from the fulltext XML.
        /// </summary>
        /// <param name="fulltextXml">
        /// Fulltext XML.
        /// </param>
        /// <returns>
        /// Codepage number or MIB enum value (http://www.iana.org/assignments/character-sets).
        /// </returns>
        int GetCodePageFromFulltextXml(string fulltextXml);

        /// <summary>
        /// Gets the codepage from the XML.
        /// </summary>
        /// <param name="documentXml">
        /// Document or fulltext XML
        /// </param>
        /// <returns>
        /// Codepage number or MIB enum value (http://www.iana.org/assignments/character-sets).
        /// </returns>
        int GetCodePageFromDocumentXml(string documentXml);
        /// <summary>
        /// Update parameters and tuning parameters from given params.xml file
        /// If not null the coordinates file is used as specified when running a Vericog test
        /// </summary>
        /// <param name="paramFile">
        /// Filename of the param.xml file
        /// </param>
        void UpdateFromParamFile(string paramFile);

    }


}//ns
