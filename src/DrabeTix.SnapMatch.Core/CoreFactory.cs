using DrabeTix.SnapMatch.Core;

namespace DrabeTix.SnapMatch.Core
{
    /// <summary>
    /// Erstellt Objekte zum Aufruf von Funktionen der SnapMatch-Library
    /// </summary>
    public class CoreFactory : ICoreFactory, System.IDisposable
    {
        private SnapMatchEngine snapMatchEngine = new SnapMatchEngine();

        /// <summary>
        /// Instances come only from the Create methods.
        /// </summary>
        private CoreFactory(CoreParameters coreParameters)
        {
            this.snapMatchEngine.CoreParameters = coreParameters;
        }

        private CoreFactory(CoreParameters coreParameters, string connectionString, string applicationName)
        {
            // This replaces the engine created by the field initializer with one built from the
            // connection string and application name.
            this.snapMatchEngine = new SnapMatchEngine(connectionString, applicationName);
            this.snapMatchEngine.CoreParameters = coreParameters;
        }

        public static ICoreFactory Create(CoreParameters coreParameters)
        {
            return new CoreFactory(coreParameters);
        }

        public static ICoreFactory Create(CoreParameters coreParameters, string connectionString, string applicationName)
        {
            return new CoreFactory(coreParameters, connectionString, applicationName);
        }

        /// <summary>
        /// liefert ein Objekt zu Initialisierung einer Instanz, sie kann z.B. trainiert werden
        /// </summary>
        /// <returns>das Objekt zur Trainierung</returns>
        public IInitialization GetInitializationInterface()
        {
            // Returns the engine itself, so initialization, persistence and this factory share one
            // instance.
            return this.snapMatchEngine;
        }

        /// <summary>
        /// liefert ein Objekt zu Ausführung einer Instanz
        /// </summary>
        /// <returns>Objekt zur Ausführung</returns>
        public IRun GetRunInterface()
        {
            // Each call wraps the same engine in a new RunImplementation.
            return new RunImplementation(this.snapMatchEngine);
        }

        public IPersistence GetPersistenceInterface()
        {
            return this.snapMatchEngine;
        }

        /// <summary>
        /// Objekt zum Hinzufügen und Löschen von Datensätzen zur inverted Index-Instanz 
        /// </summary>
        /// <returns>Objekt IDocumentsAdaption</returns>
        public IDocumentsAdaption GetDocumentsAdaptionInterface()
        {
            // The value is read from the engine's current inverted index at the time of the call.
            return this.snapMatchEngine.InvertedIndex.DocumentsAdaption;
        }

        /// <summary>
        /// liefert ein Objekt zur Duplikatserkung
        /// </summary>
        /// <returns>Objekt IDublicateDetection</returns>
        public IDuplicatesDetection GetDuplicatesDetectionInterface()
        {
            return new DuplicateDetection(this.snapMatchEngine);
        }


        #region IDisposable Members

        /// <summary>
        /// Daten freigeben
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Daten freigeben
        /// </summary>
        /// <param name="parameter">true, wenn managed code freigegeben wird; falls der Parameter false ist, dann wird die Destruktor-Anweisung ausgeführt, ansonsten wird der unmanaged code freigegeben </param>
        protected virtual void Dispose(bool parameter)
        {
            // The engine is disposed whatever the argument, and every interface handed out by this
            // factory uses that engine.
            this.snapMatchEngine.Dispose();
        }

        #endregion
    }
}
