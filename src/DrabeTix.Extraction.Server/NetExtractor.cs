/*
 * Runs extraction against a project loaded through one application object shared by the whole
 * process. Setting Project closes the current project and opens the new one, building the project,
 * a Processor and a work carrier that each extraction then uses. The updateProject flag makes an
 * extraction reopen the project whenever the last close was not followed by a successful open.
 * File extraction saves the work item to a result file or returns its XML as bytes. Byte-array
 * extraction writes the image and optional WAF text to temp files, runs the file path and reads
 * the result back. Directives are decrypted to a Tcl script and evaluated, and their failures are
 * dropped.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using DrabeTix.ApplicationEnvironment;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Extraction.Server;
using DrabeTix.IdsKernel;

namespace DrabeTix.Extraction.Server
{
    public class NetExtractor : IExtractionServer
    {
        private static readonly ITrace trace = TraceManager.GetTracer(typeof(NetExtractor));
        /// <summary>
        /// Kept even when empty; extractions reopen from this path while updateProject is true.
        /// </summary>
        private string projectFile = null;
        /// <summary>
        /// Shared by all instances and set once by the static constructor.
        /// </summary>
        private static IApplication application = null;
        /// <summary>
        /// Project, processor and work carrier are built together in OpenProject and released
        /// together, in reverse order, in CloseProject.
        /// </summary>
        private SafeItem<IProject> project = null;
        private SafeItem<IWorkCarrier> workCarrier = null;
        private Processor processor = null;

        /// <summary>
        /// Runs once per process before first use; if getting the application fails, the type
        /// initializer throws, so every later use of NetExtractor fails with
        /// TypeInitializationException.
        /// </summary>
        static NetExtractor()
        {
            ImagePlugin.Load(null);
            try
            {
                application = ApplicationManager.Application;
            }
            catch (Exception exception)
            {
                trace.WriteError(exception.Message, exception);
                throw new Exception(@"Initializing extraction failed. " + exception.Message);
            }
        }

        /// <summary>
        /// Cleared only when OpenProject fully succeeds and set again by every CloseProject.
        /// </summary>
        private bool updateProject = true;
        private bool idsinfo = false;
        /// <summary>
        /// With idsinfo, calls connectInfo on the shared application, matched by disconnectInfo in
        /// Dispose.
        /// </summary>
        public NetExtractor(bool idsinfo)
        {
            this.idsinfo = idsinfo;
            if (idsinfo)
                application.connectInfo();
        }

        /// <summary>
        /// Errors from closing are ignored so that disconnectInfo still runs.
        /// </summary>
        public void Dispose()
        {
            try
            {
                CloseProject();
            }
            catch { }
            if (idsinfo)
                application.disconnectInfo();
        }
        public string Project
        {
            get { return projectFile; }
            // Setting closes the current project and opens the new one right away; a null or empty
            // value leaves no project open.
            set { projectFile = value; SetProject(); }
        }

        private void SetProject()
        {
            CloseProject();
            if (!string.IsNullOrEmpty(projectFile))
                OpenProject(projectFile);
        }

        /// <summary>
        /// Null or empty directives are ignored, and every failure from decrypting or running one
        /// is discarded, so the caller never learns of it.
        /// </summary>
        public void Directive(string directive)
        {
            try
            {
                if (!string.IsNullOrEmpty(directive))
                    Directive2(directive);
            }
            catch { }
        }
        private void Directive2(string directive)
        {
            try
            {
                // A new Tcl engine is made for each directive; destroy is reached only when eval
                // returns normally.
                IScriptEngine engine = application.FactoryDatabase.Create("TclScriptEngine") as IScriptEngine;
                engine.eval(Convert(directive));

                engine.destroy();
            }
            catch (IdsKernel.Exceptions.Exception exception)
            {
                trace.WriteError(exception.Message, exception);
                throw new Exception("TCL script failed. " + exception.Message);
            }
        }

        /// <summary>
        /// Base64-decodes the directive, decrypts it with AES in the provider's default CBC mode
        /// and PKCS7 padding using the fixed key and IV below, and reads the plaintext as UTF-8;
        /// bad base64 or bad padding throws.
        /// </summary>
        private string Convert(string directive)
        {
            // placeholder key and IV for the directive decryption
            byte[] key = new byte[]
            {
                0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00
            };

            byte[] iv = new byte[]
            {
                0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00
            };

            byte[] bytes = System.Convert.FromBase64String(directive);
            using (AesCryptoServiceProvider aes = new AesCryptoServiceProvider())
            {
                aes.Key = key;
                aes.IV = iv;
                using (ICryptoTransform decryptor = aes.CreateDecryptor(aes.Key, aes.IV))
                {
                    bytes = decryptor.TransformFinalBlock(bytes, 0, bytes.Length);
                    return Encoding.UTF8.GetString(bytes);
                }
            }
        }

        public void Extract(string imageFile, string resultFile)
        {
            Extract(imageFile, 0, resultFile);
        }

        public void Extract(string imageFile, int pageNo, string resultFile)
        {
            if (string.IsNullOrEmpty(imageFile))
                throw new ArgumentNullException("imageFile", "Extraction failed, argument 'imageFile' must not be null or empty.");

            if (string.IsNullOrEmpty(resultFile))
                throw new ArgumentNullException("resultFile", "Extraction failed, argument 'resultFile' must not be null or empty.");

            // Paths over 240 characters are rejected before the project is touched.
            if (imageFile.Length > 240)
                throw new Exception(string.Format("Extraction failed, image file path longer then 240 characters is not supported (path=\"{0}\").", imageFile));

            // Reopens from projectFile; if it was never set, OpenProject throws
            // ArgumentNullException.
            if (updateProject)
            {
                CloseProject();
                OpenProject(projectFile);
            }

            // The work item is disposed after saving, even when Save throws.
            using (SafeItem<IWorkItem> workItem = new SafeItem<IWorkItem>(processor.Work(workCarrier.Item, project.Item.Data, imageFile, pageNo)))
            {
                processor.Save(workItem.Item, resultFile);
            }
        }

        public byte[] Extract(string imageFile, int pageNo)
        {
            if (string.IsNullOrEmpty(imageFile))
                throw new ArgumentNullException("imageFile", "Extraction failed, argument 'imageFile' must not be null or empty.");

            if (imageFile.Length > 240)
                throw new Exception(string.Format("Extraction failed, image file path longer then 240 characters is not supported (path=\"{0}\").", imageFile));

            if (updateProject)
            {
                CloseProject();
                OpenProject(projectFile);
            }

            using (SafeItem<IWorkItem> workItem = new SafeItem<IWorkItem>(processor.Work(workCarrier.Item, project.Item.Data, imageFile, pageNo)))
            {
                // Serializes the work item's XML in memory instead of to a file.
                XmlDocument xmlDocument = workItem.Item.ToXml();
                using (MemoryStream stream = new MemoryStream())
                {
                    xmlDocument.Save(stream);

                    return stream.ToArray();
                }
            }
        }

        public byte[] Extract(string imageFile)
        {
            return Extract(imageFile, 0);
        }

        public virtual byte[] Extract(byte[] image, string waf)
        {
            return Extract(image, 0, waf);
        }

        /// <summary>
        /// Sends in-memory images through the file-based Extract: a GUID-named .tif goes in the
        /// temp folder with the .waf beside it under the same base name, and the .res file written
        /// by Save is read back.
        /// </summary>
        public virtual byte[] Extract(byte[] image, int pageNo, string waf)
        {
            string tempPath = SpecialFolders.GetTempPath();

            //create unique (temp) file name
            string name = "tmp_" + Guid.NewGuid().ToString();

            string tifFile = Path.Combine(tempPath, name + ".tif");
            string wafFile = Path.Combine(tempPath, name + ".waf");
            string resFile = Path.Combine(tempPath, name + ".res");

            try
            {
                //write bytes to file
                File.WriteAllBytes(tifFile, image);

                // Without WAF text no .waf file is written.
                if (!string.IsNullOrEmpty(waf))
                    File.WriteAllText(wafFile, waf);

                Extract(tifFile, pageNo, resFile);

                //read results
                byte[] result = File.ReadAllBytes(resFile);
                return result;
            }
            catch
            {
                throw;
            }
            finally
            {
                // Deletes every temp file that exists, whether extraction succeeded or threw.
                if (File.Exists(tifFile))
                    File.Delete(tifFile);

                if (File.Exists(wafFile))
                    File.Delete(wafFile);

                if (File.Exists(resFile))
                    File.Delete(resFile);
            }
        }

        /// <summary>
        /// Loads the project, then builds a Processor from it and a work carrier from its data; if
        /// a later step throws, the parts already built stay assigned until the next CloseProject.
        /// </summary>
        private void OpenProject(string projectFile)
        {
            if (string.IsNullOrEmpty(projectFile))
                throw new ArgumentNullException("projectFile", "Loading extraction project failed, argument 'projectFile' must not be null or empty.");

            try
            {
                project = new SafeItem<IProject>(application.LoadProject(projectFile));
                processor = new Processor(project.Item);
                workCarrier = new SafeItem<IWorkCarrier>(processor.CreateWorkCarrier(project.Item.Data));
                updateProject = false;
            }
            catch (Exception exception)
            {
                trace.WriteError(exception.Message, exception);
                throw new Exception(string.Format("Open extraction project {0} failed. ", projectFile) + exception.Message);
            }
        }

        /// <summary>
        /// Clears RsoApi's shared project pool, then ends and disposes the work carrier, disposes
        /// the processor and closes the project, setting each field to null so a repeated close has
        /// nothing left to release.
        /// </summary>
        private void CloseProject()
        {
            try
            {
                RsoApi.RsoProjectPool.Instance.Clear();

                updateProject = true; //will be set to false in open extraction after successful load ; avoid double open when opening fails

                //close
                if (workCarrier != null)
                {
                    workCarrier.Item.term();
                    workCarrier.Dispose();
                }
                workCarrier = null;

                if (processor != null)
                    processor.Dispose();
                processor = null;

                if (project != null)
                {
                    project.Item.close();
                    project.Dispose();
                }
                project = null;
            }
            catch (Exception exception)
            {
                trace.WriteError(exception.Message, exception);
                throw new Exception("Close extraction failed. " + exception.Message);
            }
        }
    }
}
