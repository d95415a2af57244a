/*
 * Collects document content into a documents-adaption object from the core engine and writes it to
 * a file. The constructor creates that object from the core parameters and, when a cache file
 * exists, reloads the cached core parameters into the shared Parameters. StartImport turns each
 * input file into a DataPool tagged with the module name, clears the adaption and hands all
 * prepared documents to the runtime in one synchronous run. AdaptDocuments reads the
 * SnapMatchContent annotation of each XmlDocument and adds its non-key attribute values to the
 * adaption, and Save writes the adaption to DocumentsAdaptionFileName.
 */
using System;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Serialization;
using System.IO;
using System.Globalization;
using System.Collections;

using DrabeTix.Diagnostics.Tracing;

using DrabeTix.Module.Server;

using DrabeTix.SnapMatch.Core;

using DrabeTix.Data.Xml;

using System.Data.SqlClient;

namespace DrabeTix.SnapMatch.Engine.Implementation
{
    class AdaptToDocumentsImplementation : IAdaptionToDocuments
    {

        private ITrace tr;

        private Parameters parameters;
        /// <summary>
        /// Shared by the public methods: StartImport clears it, AdaptDocuments adds to it and Save
        /// writes it out.
        /// </summary>
        private IDocumentsAdaption documentsAdaption;

        // ******************************************************************
        // ***** Constructor
        // ******************************************************************
        public AdaptToDocumentsImplementation(Parameters parameters)
        {
            this.parameters = parameters;
            tr = TraceManager.GetTracer(GetType());

            // Built from parameters.CoreParameters as they stand before the cache load below runs.
            documentsAdaption = CoreFactory.Create(parameters.CoreParameters).GetDocumentsAdaptionInterface();

            string fileName = parameters.GetLatestCacheFileName();
            // File.Exists returns false for a null name, so a missing cache skips the load.
            if (File.Exists(fileName))
            {
                try
                {
                    // load the coreParameters
                    ImportDataImplementation implementation = new ImportDataImplementation(parameters);
                    // Copies the cached core parameters into parameters.CoreParameters.
                    implementation.LoadCoreParametersFromCache();
                }
                catch (IOException e)
                {
                    // Read failures are only logged, so construction still succeeds without cached
                    // parameters.
                    tr.WriteError(string.Format(CultureInfo.InvariantCulture,"Couldn't read Parameters from {0}", fileName), e);
                }
                catch (UnauthorizedAccessException e)
                {
                    tr.WriteError(string.Format(CultureInfo.InvariantCulture,"Couldn't read Parameters from {0}", fileName), e);
                }
                catch (SnapMatchException e)
                {
                    tr.WriteError(string.Format(CultureInfo.InvariantCulture,"Couldn't read Parameters from {0}", fileName), e);
                }
            }
            
        }

        // ******************************************************************
        // ***** Save *****
        // Saves the DocumentsAdaption File
        // ******************************************************************
        public void Save()
        {
            try
            {
                // FileMode.Create truncates an existing file, so each Save replaces the previous
                // contents.
                using (FileStream stream = new FileStream(parameters.DocumentsAdaptionFileName, FileMode.Create, FileAccess.Write))
                {
                    this.documentsAdaption.Save(stream);
                }
            }
            catch (IOException ioe)
            {
                string message = string.Format(CultureInfo.InvariantCulture,"Could not save DocumentsAdaption file {0}", parameters.DocumentsAdaptionFileName);
                tr.WriteError(message, ioe);
                // Logged first, then wrapped so callers only have to catch SnapMatchException.
                throw new SnapMatchException(message, ioe);
            }
            catch (UnauthorizedAccessException uae)
            {
                string message = string.Format(CultureInfo.InvariantCulture,"Could not save DocumentsAdaption file {0}", parameters.DocumentsAdaptionFileName);
                tr.WriteError(message, uae);
                throw new SnapMatchException(message, uae);
            } 
        }

        // ******************************************************************
        // ***** StartImport *****
        // does the processing of the files by calling the runtime's RunSync method.
        // ******************************************************************
        public void StartImport(IRuntime runtime, string[] fileNames)
        {
            if (runtime == null)
            {
                throw new ArgumentNullException("runtime");
            }

            if (fileNames == null)
            {
                throw new ArgumentNullException("fileNames");
            }

            // Keys come from a counter that advances only after a file is added, so they stay
            // contiguous: for files a, b (fails) and c the keys are "0" and "1".
            Hashtable hashtable = new Hashtable();
            
            int counter = 0;
            foreach (string fileName in fileNames)
            {
                try
                {
                    // .data and .xml files are loaded into the DataPool, all other files are added as image source
                    DataPool doc = new DataPool();
                    string ext = Path.GetExtension(fileName);
                    // Case-insensitive, so "Scan.Xml" and "scan.DATA" are both loaded as data
                    // files.
                    if (string.Compare(ext, ".DATA", true, CultureInfo.InvariantCulture) == 0 || string.Compare(ext, ".XML", true, CultureInfo.InvariantCulture) == 0)
                    {
                        doc.Load(fileName);
                    }
                    else
                    {
                        // For "scan.tif" the source name is "scan" and its type is "tif"; a file
                        // without an extension gets an empty type.
                        var source = new ImageSource(doc, Path.GetFileNameWithoutExtension(fileName), fileName, Path.GetExtension(fileName).Replace(".", ""));
                        doc.RootNode.Sources.Add(source);
                    }

                    // add the module name
                    doc.RootNode.Annotations.Add(new Annotation(doc, "SnapMatchModuleName", parameters.ModuleName));

                    // adds the document to the Hashtable
                    hashtable.Add(counter.ToString(CultureInfo.InvariantCulture), doc);
                    counter++;
                }
                catch(Exception e)
                {
                    // Any failure skips just this file; the loop continues with the rest.
                    tr.WriteError(string.Format(CultureInfo.InvariantCulture,"Couldn't add file {0} to processing list", fileName), e);
                }
            }

            // Partial preparation is logged but still processed.
            if (hashtable.Count < fileNames.Length)
            {
                tr.WriteError(string.Format(CultureInfo.InvariantCulture,"Only {0} of {1} files could be prepared for the processing.", hashtable.Count, fileNames.Length));
            }

            // With nothing prepared, the adaption is neither cleared nor refilled, so its earlier
            // content stays.
            if (hashtable.Count > 0)
            {
                // Clear documentsAdaption
                documentsAdaption.Clear();

                // execute synchronous bacthprocessing for all prepared files
                runtime.RunSync(hashtable);
            }
        }

        // ******************************************************************
        // ***** AdaptDocuments *****
        // gets the documents to work on
        // ******************************************************************

        public void AdaptDocuments(ICollection documents)
        {
            if (documents == null)
            {
                throw new ArgumentNullException("documents");
            }

            // go over the key values of the records with content 
            foreach (object document in documents)
            {
                // get the xml for one document
                DataPool xml = new DataPool((XmlDocument)document);
                // Each element must be an XmlDocument; any other type makes the cast throw.
                // Documents without this annotation add nothing.
                DrabeTix.Data.Xml.Annotation contentNode = xml.RootNode.Annotations["SnapMatchContent"];

                if (contentNode != null)
                {
                    foreach (NameValue nv in contentNode.Attributes)
                    {
                        // Every attribute except "key" contributes its value, so an annotation
                        // with key, title and text adds two entries.
                        if (nv.Name != "key")
                        {
                            documentsAdaption.AddDocument(nv.Value);
                        }
                    }
                }
            }
        }
    }
}
