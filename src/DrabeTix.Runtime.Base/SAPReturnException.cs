using System;

namespace DrabeTix.Runtime.Base
{
    /// <summary>
    /// Exception bei Fehlern die vom SAP erzeugt wurden
    /// </summary>
    public class SAPReturnException : Exception
    {

        /// <summary>Initialisiert eine neue Instanz der <see cref="SAPReturnException" />-Klasse.</summary>
        public SAPReturnException()
        {
        }
        /// <summary>
        /// Initialisiert eine neue Instanz der <see cref="SAPReturnException" />-Klasse.
        /// </summary>
        public SAPReturnException(string msg) : base(msg)
        {
        }

        /// <summary>
        /// Initialisiert eine neue Instanz der <see cref="SAPReturnException" />-Klasse.
        /// </summary>
        public SAPReturnException(string msg, Exception innerex) : base(msg, innerex)
        {
        }

    }
}
