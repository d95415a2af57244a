/*
 * Forwards full page recognition calls to a RemoteFprEngine obtained through the Proxy base class,
 * and records every Initialize argument plus the last form type. When the server has been
 * discarded, after an error or after a configured number of pages, the stored settings are
 * replayed on a new server before the next call. Recognize wraps each call in a timer and a retry
 * loop that separates timeouts, crashed server processes and ordinary errors.
 */
using System;

using DrabeTix.Module.Server;
using RecoStar;
using DrabeTix.Diagnostics.Tracing;

namespace DrabeTix.Modules.ImageToPdf
{
    /// <summary>
    /// Implements a full page recognition using RecoStar Fpr in a separate server process.
    /// </summary>
    internal class FprEngineProxy : Proxy<RemoteFprEngine>, IFprEngine, IDisposable
    {
        private static readonly ITrace trace = TraceManager.GetTracer(typeof(FprEngineProxy));

        public void Initialize(string projectPath, string country, FprColumnLayout layout, bool useFontDetection, FprETextProcessingMode eTextProcessingMode)
        {
            // Stored so that EnsureInitialized and InitializeProject can rebuild an identical
            // server; formType is cleared because a new initialization starts without one.
            this.projectPath = projectPath;
            this.country = country;
            this.layout = layout;
            this.useFontDetection = useFontDetection;
            this.eTextProcessingMode = eTextProcessingMode;
            this.formType = null;

            this.GetServer().Initialize(projectPath, country, layout, useFontDetection, eTextProcessingMode);
        }

        public void InitializeProject()
        {
            // In case we need to restart the server we need to be initialized again
            if (!this.HasServer)
            {
                this.GetServer().Initialize(projectPath, country, layout, useFontDetection, eTextProcessingMode);
            }

            this.GetServer().InitializeProject();
        }

        public void TerminateProject()
        {
            if (this.HasServer)
            {
                this.GetServer().TerminateProject();
            }
        }

        public PTagWorkItem Recognize(string imagePath, bool empty)
        {
            // retries + 1 attempts are made, and a negative retries value counts as 0. For
            // example, with retries = 2 the check sees 2, 1 and 0, so there are three attempts,
            // and inside the last one retryCount is -1.
            this.retryCount = this.retries >= 0 ? this.retries : 0;
            while (this.retryCount-- >= 0)
            {
                try
                {
                    this.EnsureInitialized();
                    this.SetTimer(true);
                    PTagWorkItem result = this.GetServer().Recognize(imagePath, empty);
                    this.SetTimer(false);

                    // With resetCycle = 50, the 50th successful page disposes the server and
                    // clears the counter, and the next call's EnsureInitialized starts a fresh
                    // one; a resetCycle of 0 or less disables this.
                    if (resetCycle > 0)
                    {
                        pagesSinceLastReset++;
                        if (pagesSinceLastReset >= resetCycle)
                        {
                            trace.WriteFiner(string.Format("ImageToPdf: Resetting recognition server after {0} pages.", pagesSinceLastReset));
                            this.DisposeServer();
                            pagesSinceLastReset = 0;
                        }
                    }

                    return result;
                }
                catch (Exception ex)
                {
                    // The timeout flag is read before the timer is stopped and the server
                    // discarded; a timeout ends the call at once, without using any remaining
                    // retries.
                    bool isTimeout = this.timeoutOccured;
                    this.SetTimer(false);
                    this.DisposeServer();

                    if (isTimeout)
                    {
                        Exception timeException = new TimeoutException(
                            string.Format("ImageToPdf: recognition failed, timeout ({0}) occured.", this.Timeout.ToString()),
                            ex
                            );
                        trace.WriteError(timeException.Message, timeException);

                        throw timeException;
                    }
                    else if (ex is System.Runtime.Remoting.RemotingException && serverProcess != null && serverProcess.HasExited)
                    {
                        // A RemotingException from a server process that has exited is also not
                        // retried.
                        Exception crashException = new Exception("ImageToPdf: recognition process crashed.", ex);
                        trace.WriteError(crashException.Message, ex);

                        throw crashException;
                    }
                    else if (this.retryCount < 0)
                    {
                        // On the last attempt the original exception is rethrown; earlier failures
                        // are only logged as warnings, and the loop tries again.
                        trace.WriteError(ex.Message, ex);
                        throw;
                    }
                    else
                    {
                        trace.WriteWarning(ex.Message, ex);
                    }
                }
            }

            throw new Exception("ImageToPdf: recognition failed, unexpected return.");
        }

        public void SetFormType(string formType)
        {
            // Remembered so that EnsureInitialized can apply it again to a new server.
            this.formType = formType;
            this.GetServer().SetFormType(formType);
        }

        #region private methods

        private void EnsureInitialized()
        {
            if (!this.HasServer)
            {
                this.GetServer().Initialize(projectPath, country, layout, useFontDetection, eTextProcessingMode);
                this.GetServer().InitializeProject();

                // Runs after InitializeProject, so the form type is set on a server whose project
                // is already initialized.
                if (!string.IsNullOrEmpty(formType))
                {
                    this.SetFormType(formType);
                }
            }
        }

        #endregion

        #region private properties

        private string projectPath;
        private string country;
        private FprColumnLayout layout;
        private bool useFontDetection;
        private FprETextProcessingMode eTextProcessingMode;
        private string formType;

        #endregion
    }
}
