using System;
using Lorvidex.Data;
using Lorvidex.Services;
using DrabeTix.Data.Xml;
using DrabeTix.Runtime.ScriptingHost;
using DalmeVia.Common;

namespace Module.Validation.CustomExtension
{
    /// <summary>
    /// Adds the closing, datapool-list, field-activation and key hooks to the base defaults; every
    /// hook here is empty, so a subclass overrides only what it needs.
    /// </summary>
    public class DefaultCustomExtensionImplIc : DefaultCustomExtensionImpl, ICustomExtensionIc, ICustomExtensionKey
    {
        /// <summary>
        /// Starts at -1, a third state next to any value later assigned; this class never reads or
        /// changes it.
        /// </summary>
        public int IsIccUser { get; set; } = -1;

        /// <summary>
        /// Wird aufgerufen, nachdem ein Datapool geschlossen wurde
        /// </summary>
        /// <param name="pool">der Datenpool</param>
        public virtual void DatapoolClosed(DataPool pool)
        {
        }

        /// <summary>
        /// Falls beim Schliessen eines Datapools Änderungen wieder rückgängig gemacht oder bestätigt wurden, kann hier reagiert werden
        /// </summary>
        /// <param name="pool">der Datenpool, der neu in der Anzeige erscheint</param>
        /// <param name="ChangeOrRevert">bestätigt oder geändert</param>
        public virtual void ChangeDatapoolList(DataPool pool, bool ChangeOrRevert)
        {
        }

        /// <summary>
        /// Methode für das Setzen eines Flags, welches bestimmt, ob beim automatischen Setzen der aktivierten Felder ins Skript geprungen wird/soll
        /// </summary>
        public bool ScriptingUpdate { get; set; }

        /// <summary>
        /// Methode für die Unterdrückung der automatischen Weiterschaltung in den Feldern des Dialogs
        /// </summary>
        public bool DisableBELRAVELActivateNextField { get; set; }

        /// <summary>
        /// Fängt das Aktivieren eines Feldes ab.
        /// </summary>
        /// <param name="field">das Feld</param>
        public virtual void FieldActivated(IField field)
        {
        }

        /// <summary>
        /// Diese Methode wird für die Abfrage verwendet, ob das Skripting ausgeführt werden darf oder nicht.
        /// </summary>
        public virtual bool DllScripting()
        {
            // Returns true by default, so scripting may run unless a subclass forbids it.
            return true;
        }
    }
}
