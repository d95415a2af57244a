/*
 * Fronts an inner NetExtractor, created on first use, and carries every public call onto the
 * thread of an optional ISynchronizeInvoke before it reaches that extractor, so all inner work
 * runs on one thread when a synchronizer is given. Each marshaling method calls itself, or its
 * synchronized counterpart, through Invoke when InvokeRequired is true, and goes on directly
 * otherwise. File extraction briefly renames the image and its .xml, .waf and .cache siblings to a
 * GUID name when the path has non-ASCII or '%' characters. It then moves them back and puts the
 * original .waf path into the result XML. Disposal releases the inner extractor and raises
 * Disposed.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Xml;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Extraction.Server;

namespace DrabeTix.Extraction.Server
{
    /// <summary>
    /// DrabeTix 6 Extraction-Server
    /// </summary>
    public class Extractor : MarshalByRefObject, IExtractionServer, IDisposable, IServer
    {
        private static readonly ITrace trace = TraceManager.GetTracer(typeof(Extractor));

        /// <summary>
        /// Raised from DisposeSynchronized after the inner extractor is released; when Dispose is
        /// queued to the synchronizer, handlers run on that thread.
        /// </summary>
        public event EventHandler Disposed;

        /// <summary>
        /// Invokes synchronous to window thread. Null implies direct invocation.
        /// </summary>
        private ISynchronizeInvoke synchronizer = null;
        /// <summary>
        /// Created lazily by GetInnerExtractor and set back to null on disposal, so a later call
        /// builds a fresh one.
        /// </summary>
        private NetExtractor innerExtractor = null;
        /// <summary>
        /// Handed to every NetExtractor this object creates.
        /// </summary>
        private bool idsinfo = false;

        public Extractor(ISynchronizeInvoke synchronizer, bool idsinfo)
        {
            this.synchronizer = synchronizer;
            this.idsinfo = idsinfo;
            trace.WriteFine(string.Format("Extractor initialized: idsinfo={0}.", idsinfo));
        }

        private delegate void DirectiveDelegate(string value);
        /// <summary>
        /// Calls itself again on the synchronizer thread; Invoke blocks until that call finishes,
        /// and the return keeps the directive from running a second time here.
        /// </summary>
        public void Directive(string value)
        {
            if (synchronizer != null && synchronizer.InvokeRequired == true)
            {
                synchronizer.Invoke(new DirectiveDelegate(Directive), new object[] { value });
                return;
            }

            GetInnerExtractor().Directive(value);
        }

        private delegate string GetProjectDelegate();
        private delegate void SetProjectDelegate(string value);
        public string Project 
        { 
            get => getProject();
            set => setProject(value); 
        }

        /// <summary>
        /// Marshals the read through a delegate to itself and casts the boxed result of Invoke back
        /// to string.
        /// </summary>
        private string getProject()
        {
            if (synchronizer != null && synchronizer.InvokeRequired == true)
                return (string)synchronizer.Invoke(new GetProjectDelegate(getProject), (object[])null);

            return GetInnerExtractor().Project;
        }

        private void setProject(string value)
        {
            if (synchronizer != null && synchronizer.InvokeRequired == true)
            {
                synchronizer.Invoke(new SetProjectDelegate(setProject), new object[] { value });
                return;
            }

            GetInnerExtractor().Project = value;
        }

        private delegate void ExtractFileDelegate(string imageFile, int pageNo, string resultFile);
        /// <summary>
        /// Defaults to page 0.
        /// </summary>
        public void Extract(string imageFile, string resultFile)
        {
            Extract(imageFile, 0, resultFile);
        }

        /// <summary>
        /// After marshaling, checks both paths and writes the XML bytes from ExtractSynchronized to
        /// resultFile, overwriting any file already there.
        /// </summary>
        public void Extract(string imageFile, int pageNo, string resultFile)
        {
            if (synchronizer != null && synchronizer.InvokeRequired == true)
            {
                synchronizer.Invoke(new ExtractFileDelegate(Extract), new object[] { imageFile, pageNo, resultFile });
                return;
            }

            // An empty string is rejected with the same exception type as null.
            if (string.IsNullOrEmpty(imageFile))
                throw new ArgumentNullException(nameof(imageFile));

            if (string.IsNullOrEmpty(resultFile))
                throw new ArgumentNullException(nameof(resultFile));

            // Calls ExtractSynchronized directly because this point already runs on the right
            // thread, so InvokeRequired is not checked again.
            var result = ExtractSynchronized(imageFile, pageNo);

            File.WriteAllBytes(resultFile, result);
        }

        /// <summary>
        /// Like public byte[] Extract(string imageFile, int pageNo); but without marshaling to the synchronizer thread.
        /// </summary>
        /// <exception cref="ArgumentNullException"></exception>
        /// <exception cref="Exception"></exception>
        public byte[] ExtractSynchronized(string imageFile, int pageNo)
        {
            // Stays null if the inner extraction throws, which tells the finally block to skip
            // rewriting the result.
            byte[] result = null;

            if (string.IsNullOrEmpty(imageFile))
                throw new ArgumentNullException(nameof(imageFile));

            trace.WriteFine(string.Format("Extract({0})", imageFile));

            // Sibling XML path, e.g. C:\scan\a.tif gives C:\scan\a.xml; it is moved with the image
            // and named in error messages.
            string xmlFile = Path.ChangeExtension(imageFile, ".xml");

            bool nameAccepted = NameAccepted(imageFile);

            // For a rejected name this is a GUID name with the same extension in the same folder,
            // e.g. C:\scan\ä.tif becomes C:\scan\<guid>.tif; for an accepted name every temp path
            // equals its original and nothing is moved.
            string tempImageFile = nameAccepted ? imageFile : Path.Combine(Path.GetDirectoryName(imageFile), Guid.NewGuid().ToString() + Path.GetExtension(imageFile));
            string tempXmlFile = nameAccepted ? xmlFile : Path.ChangeExtension(tempImageFile, ".xml");
            string wafFile = Path.ChangeExtension(imageFile, ".waf");
            string tempWafFile = Path.ChangeExtension(tempImageFile, ".waf");
            string cacheFile = Path.ChangeExtension(imageFile, ".cache");
            string tempCacheFile = Path.ChangeExtension(tempImageFile, ".cache");

            try
            {
                // The image is moved first, and each sibling only if it exists, so the siblings
                // keep the same base name as the renamed image.
                if (!nameAccepted)
                {
                    File.Move(imageFile, tempImageFile);
                    if (File.Exists(xmlFile))
                        File.Move(xmlFile, tempXmlFile);
                    if (File.Exists(wafFile))
                        File.Move(wafFile, tempWafFile);
                    if (File.Exists(cacheFile))
                        File.Move(cacheFile, tempCacheFile);
                }

                trace.WriteFiner(string.Format("Extract({0},{1},{2})", tempImageFile, pageNo, tempXmlFile));

                // Only the temp image path reaches the inner extractor, which returns the result
                // XML as bytes.
                result = GetInnerExtractor().Extract(tempImageFile, pageNo);
            }
            catch (Exception exception)
            {
                // Logs the original paths and rethrows a plain Exception with only the message, so
                // callers see neither the inner type nor its stack trace.
                trace.WriteError(string.Format("Extract({0}, {1}, {2}) failed.", imageFile, pageNo, xmlFile), exception);
                throw new Exception(exception.Message);
            }
            finally
            {
                // Runs after success or failure, so renamed files are moved back even when
                // extraction throws.
                if (!nameAccepted)
                {
                    // restore original files
                    try
                    {
                        // Each move back depends on the temp file existing, so siblings that never
                        // existed are skipped.
                        if (File.Exists(tempImageFile))
                            File.Move(tempImageFile, imageFile);
                        if (File.Exists(tempXmlFile))
                            File.Move(tempXmlFile, xmlFile);
                        if (File.Exists(tempWafFile))
                            File.Move(tempWafFile, wafFile);
                        if (File.Exists(tempCacheFile))
                            File.Move(tempCacheFile, cacheFile);

                        // the image contains the temp image name and needs to be corrected also
                        if (result != null)
                        {
                            // Parses the result, replaces the attribute file name with the
                            // original .waf path, and serializes again; when the node is missing
                            // the document is saved back unchanged.
                            XmlDocument resultDocument = new XmlDocument();
                            using (MemoryStream stream = new MemoryStream(result))
                            {
                                resultDocument.Load(stream);
                            }

                            XmlElement node = (XmlElement)resultDocument.SelectSingleNode("/drabetix/result/attributefile/name");
                            if (node != null)
                                node.InnerText = wafFile;

                            using (MemoryStream stream = new MemoryStream())
                            {
                                resultDocument.Save(stream);
                                result = stream.ToArray();
                            }
                        }
                    }
                    catch (Exception exception)
                    {
                        // Cleanup errors are only logged, so the result, or the exception raised
                        // in the try block, still reaches the caller.
                        trace.WriteError(string.Format("Cleaning up extract({0}, {1}, {2}) failed.", imageFile, pageNo, xmlFile), exception);
                    }
                }
            }

            return result;
        }

        private delegate byte[] ExtractByteArrayDelegate(string imageFile, int pageNo);
        /// <summary>
        /// Marshals straight to ExtractSynchronized rather than to itself, so no second
        /// InvokeRequired check runs on the synchronizer thread.
        /// </summary>
        public byte[] Extract(string imageFile, int pageNo)
        {
            if (synchronizer != null && synchronizer.InvokeRequired == true)
                return (byte[])synchronizer.Invoke(new ExtractByteArrayDelegate(ExtractSynchronized), new object[] { imageFile, pageNo });

            return ExtractSynchronized(imageFile, pageNo);
        }

        public byte[] Extract(string imageFile)
        {
            return Extract(imageFile, 0);
        }

        public byte[] Extract(byte[] image, string waf)
        {
            return Extract(image, 0, waf);
        }

        private delegate byte[] ExtractBytesDelegate(byte[] image, int pageNo, string waf);
        /// <summary>
        /// The delegate type selects the private three-argument ExtractSynchronized overload for
        /// the in-memory image.
        /// </summary>
        public byte[] Extract(byte[] image, int pageNo, string waf)
        {
            if (synchronizer != null && synchronizer.InvokeRequired == true)
                return (byte[])synchronizer.Invoke(new ExtractBytesDelegate(ExtractSynchronized), new object[] { image, pageNo, waf });

            return ExtractSynchronized(image, pageNo, waf);
        }

        /// <summary>
        /// Adds tracing around the inner byte-array extraction and turns any failure into a plain
        /// Exception with the same message.
        /// </summary>
        private byte[] ExtractSynchronized(byte[] image, int pageNo, string waf)
        {
            try
            {
                trace.WriteFine(string.Format("Extract(image, {0}, {1})", pageNo, waf));

                return GetInnerExtractor().Extract(image, pageNo, waf);
            }
            catch (Exception exception)
            {
                trace.WriteError(string.Format("Extract(image, {0}, {1}) failed.", pageNo, waf), exception);
                throw new Exception(exception.Message);
            }
        }

        /// <summary>
        /// Public and not marshaled: callers on any thread reach the inner extractor directly,
        /// through its two-argument byte overload.
        /// </summary>
        public byte[] ExtractSynchronized(byte[] image, string waf)
        {
            try
            {
                trace.WriteFine(string.Format("Extract(image, {0})", waf));
                
                return GetInnerExtractor().Extract(image, waf);
            }
            catch (Exception exception)
            {
                trace.WriteError(string.Format("Extract(image, {0}) failed.", waf), exception);
                throw new Exception(exception.Message);
            }
        }

        private delegate void DisposeDelegate();
        /// <summary>
        /// Unlike the other calls, disposal is queued with BeginInvoke and not awaited, so Dispose
        /// may return before the inner extractor is released.
        /// </summary>
        public void Dispose()
        {
            if (synchronizer != null && synchronizer.InvokeRequired == true)
                synchronizer.BeginInvoke(new DisposeDelegate(DisposeSynchronized), null);
            else
                DisposeSynchronized();
        }

        /// <summary>
        /// Releases and forgets the inner extractor, then raises Disposed; a later call makes a new
        /// inner extractor through GetInnerExtractor. A failure is logged and rethrown as a new
        /// Exception that carries only the message.
        /// </summary>
        public void DisposeSynchronized()
        {
            try
            {
                if (innerExtractor != null)
                    innerExtractor.Dispose();

                innerExtractor = null;

                trace.WriteFine("Extractor disposed successfully.");
                OnDisposed();
                
                trace.WriteFine("After extractor disposed.");
            }
            catch (Exception exception)
            {
                Exception error = new Exception(exception.Message);
                trace.WriteError(@"Disposing extractor failed.", error);
                throw error;
            }
        }

        private void OnDisposed()
        {
            // Handlers run at once on the current thread, before the following trace line.
            if (Disposed != null)
                Disposed(this, new EventArgs());
        }

        /// <summary>
        /// The created instance is reused until DisposeSynchronized clears the field.
        /// </summary>
        private IExtractionServer GetInnerExtractor()
        {
            if (innerExtractor == null)
            {
                innerExtractor = new NetExtractor(idsinfo);
            }

            return innerExtractor;
        }

        /// <summary>
        /// Returning null gives this remoted object an unlimited lease, so the remoting lifetime
        /// service does not release it while clients hold proxies.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        /// <summary>
        /// E.g. 'scan 01.tif' is accepted, while 'scan%01.tif' and 'ä.tif' are rejected.
        /// </summary>
        private bool NameAccepted(string filename)
        {
            // check for utf-8 character
            if (!IsAscii(filename))
                return false;

            // reject '%' characters
            foreach (char c in filename)
            {
                if (c == '%')
                    return false;
            }
            return true;
        }

        private bool IsAscii(string s)
        {
            // Each ASCII char takes one UTF-8 byte and every other char two or more, so the counts
            // match only for pure ASCII; e.g. 'ä' has length 1 and byte count 2.
            return System.Text.Encoding.UTF8.GetByteCount(s) == s.Length;
        }
    }
}
