/*
 * Wraps an FprEngine in a RemoteSynchronizedModule and exposes it through IFprEngine. Each method
 * writes a finest trace line and then checks the synchronizer. If a synchronizer exists and
 * reports InvokeRequired, the method passes itself as a delegate to synchronizer.Invoke and
 * returns. The re-entered call then reaches GetInnerModule and the real FprEngine. When there is
 * no synchronizer, the inner module is called directly on the current thread.
 */
#region Usings

using System;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Module.Server;
using RecoStar;

#endregion

namespace DrabeTix.Modules.ImageToPdf
{
    internal class RemoteFprEngine : RemoteSynchronizedModule<FprEngine>, IFprEngine
    {
        private static readonly ITrace trace = TraceManager.GetTracer(typeof(RemoteFprEngine));


        #region IFprEngine Members

        public void Initialize(string projectPath, string country, FprColumnLayout layout, bool useFontDetection, FprETextProcessingMode eTextProcessingMode)
        {
            RemoteFprEngine.trace.WriteFinest("RemoteImageToPdfEngine.Initialize: ");

            // The delegate points back to this same method, so the marshalled call runs this check
            // again. The arguments must match the Args5Delegate type parameters in order.
            if (synchronizer != null && synchronizer.InvokeRequired)
            {
                synchronizer.Invoke(new Args5Delegate<string, string, FprColumnLayout, bool, FprETextProcessingMode>(Initialize),
                    new object[] { projectPath, country, layout, useFontDetection, eTextProcessingMode });
                return;
            }

            GetInnerModule().Initialize(projectPath, country, layout, useFontDetection, eTextProcessingMode);
        }

        public void InitializeProject()
        {
            RemoteFprEngine.trace.WriteFinest("RemoteImageToPdfEngine.InitializeProject: ");

            if (synchronizer != null && synchronizer.InvokeRequired)
            {
                synchronizer.Invoke(new NoArgsDelegate(InitializeProject), new object[] { });
                return;
            }

            GetInnerModule().InitializeProject();
        }

        public void TerminateProject()
        {
            RemoteFprEngine.trace.WriteFinest("RemoteImageToPdfEngine.TerminateProject: ");

            if (synchronizer != null && synchronizer.InvokeRequired)
            {
                synchronizer.Invoke(new NoArgsDelegate(TerminateProject), new object[] { });
                return;
            }

            GetInnerModule().TerminateProject();
        }

        public PTagWorkItem Recognize(string imagePath, bool empty)
        {
            RemoteFprEngine.trace.WriteFinest("RemoteImageToPdfEngine.Recognize: ");

            if (synchronizer != null && synchronizer.InvokeRequired)
            {
                // Invoke returns an object, so the cast recovers the PTagWorkItem that the
                // re-entered call got from the inner module.
                return (PTagWorkItem)synchronizer.Invoke(new RetArgs2Delegate<PTagWorkItem, string, bool>(Recognize),
                    new object[] { imagePath, empty });
            }

            return GetInnerModule().Recognize(imagePath, empty);
        }

        public void SetFormType(string formType)
        {
            RemoteFprEngine.trace.WriteFinest("RemoteImageToPdfEngine.SetFormType: ");

            if (synchronizer != null && synchronizer.InvokeRequired)
            {
                synchronizer.Invoke(new Args1Delegate<string>(SetFormType), new object[] { formType });
                return;
            }

            GetInnerModule().SetFormType(formType);
        }
        #endregion

        #region IDisposable Members

        /// <summary>
        /// The explicit IDisposable implementation forwards to the base Dispose, so disposing
        /// through the interface reaches the module's own cleanup.
        /// </summary>
        void IDisposable.Dispose()
        {
            Dispose();
        }

        #endregion
    }
}
