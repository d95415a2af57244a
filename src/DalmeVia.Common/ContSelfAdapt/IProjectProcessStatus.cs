namespace ContSelfAdapt
{
    public interface IProjectProcessStatus
    {
        /// <summary>
        ///     Meldung der aktuellen Bearbeitungsprozent
        /// </summary>
        /// <param name="progress">Prozend der bisher erledigten Arbeit. 0-1</param>
        /// <param name="message">Meldung</param>
        /// <returns></returns>
        bool ReportProcessStatus(double progress, string message);

        bool IsCancelled();
    }
}
