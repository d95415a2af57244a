/*
 * Wraps a PdfEngine in a RemoteSynchronizedModule and exposes it through IPdfEngine. Each method
 * traces the call. When a synchronizer exists and reports InvokeRequired, the method re-invokes
 * itself through synchronizer.Invoke with a matching delegate and returns. Otherwise it calls the
 * inner PdfEngine from GetInnerModule. The interface's documented order of Initialize,
 * InitializePdfWriter, WritePDF and TerminatePdfWriter passes through unchanged.
 */
#region Usings

using System;
using System.Collections.Generic;
using DrabeTix.Data.Xml;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Module.Server;
using RecoStar;

#endregion

namespace DrabeTix.Modules.ImageToPdf
{
    internal class RemotePdfEngine : RemoteSynchronizedModule<PdfEngine>, IPdfEngine
    {
        private static readonly ITrace trace = TraceManager.GetTracer(typeof(RemotePdfEngine));

        #region IPDFEngine Members

        public void Initialize(PdfParameters pdfParameters)
        {
            RemotePdfEngine.trace.WriteFinest("RemoteImageToPdfEngine.Initialize: ");

            // Returning right after Invoke keeps the inner module from being called twice, once on
            // the synchronizer's side and once here.
            if (synchronizer != null && synchronizer.InvokeRequired)
            {
                synchronizer.Invoke(new Args1Delegate<PdfParameters>(Initialize), new object[] { pdfParameters });
                return;
            }

            GetInnerModule().Initialize(pdfParameters);
        }

        public void InitializePdfWriter(string pdfPath, string[] metadata, List<Source> attachments)
        {
            RemotePdfEngine.trace.WriteFinest("RemoteImageToPdfEngine.InitializePdfWriter: ");

            if (synchronizer != null && synchronizer.InvokeRequired)
            {
                // The object array must match the Args3Delegate type order of path, metadata and
                // attachments, or the delegate call fails.
                synchronizer.Invoke(new Args3Delegate<string, string[], List<Source>>(InitializePdfWriter), new object[] { pdfPath, metadata, attachments });
                return;
            }

            GetInnerModule().InitializePdfWriter(pdfPath, metadata, attachments);
        }

        public void TerminatePdfWriter()
        {
            RemotePdfEngine.trace.WriteFinest("RemoteImageToPdfEngine.TerminatePdfWriter: ");

            if (synchronizer != null && synchronizer.InvokeRequired)
            {
                synchronizer.Invoke(new NoArgsDelegate(TerminatePdfWriter), new object[] { });
                return;
            }

            GetInnerModule().TerminatePdfWriter();
        }

        public void WritePDF(PTagWorkItem recognitionResult)
        {
            RemotePdfEngine.trace.WriteFinest("RemoteImageToPdfEngine.WritePDF: ");

            if (synchronizer != null && synchronizer.InvokeRequired)
            {
                synchronizer.Invoke(new Args1Delegate<PTagWorkItem>(WritePDF), new object[] { recognitionResult });
                return;
            }

            GetInnerModule().WritePDF(recognitionResult);
        }

        #endregion
        #region IDisposable Members

        /// <summary>
        /// Disposing through IPdfEngine or IDisposable forwards to the base module's Dispose.
        /// </summary>
        void IDisposable.Dispose()
        {
            Dispose();
        }

        #endregion
    }
}
