/*
 * Logs progress reports as timestamped lines to the writer given at construction. Cancellation
 * comes from a protected flag that is false until a subclass sets it.
 */
namespace ContSelfAdapt
{
    using System;
    using System.IO;

    public class ProjectProcessStatus : IProjectProcessStatus
    {
        protected bool isCancelled;

        protected StreamWriter logWriter;

        // -------------------------------------------------------
        // Konstruktor
        // -------------------------------------------------------
        public ProjectProcessStatus(StreamWriter sw)
        {
            logWriter = sw;
        }

        // -------------------------------------------------------
        // Aufruf von IProcessStatus Funktionen
        // -------------------------------------------------------
        public bool IsCancelled()
        {
            return isCancelled;
        }

        public bool ReportProcessStatus(double progress, string message)
        {
            // Progress is truncated to a whole percent, so 0.456 logs as "45% ". The method
            // returns true, meaning continue, for as long as the flag is not set.
            logWriter.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " : " + (int)(progress * 100) + "% " + message);
            return !IsCancelled();
        }
    }
}
