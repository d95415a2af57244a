using System;
using Microsoft.Win32;

namespace DalmeVia.Common
{
    #region "Ausnahmebehandlung"

    /// <summary>
    /// 
    /// Die Ausnahme stellt eine Klasse für 
    /// abnormale Systemzustände dar.
    /// 
    /// </summary>
    /// <remarks>
    /// 
    /// Sie kann in try-catch-Blöcken genutzt werden,
    /// eine Mischung aus Error-Exit und Exception-
    /// abfrage ist nicht anzustreben.
    /// 
    /// Es sollen keine Fehlermeldungen an
    /// die Benutzeroberfläche geschickt werden!
    /// 
    /// </remarks>
    public class CancelImport : Exception
    {
        /// <summary>
        /// 
        /// Konstruktor der Klasse
        /// 
        /// </summary>
        public CancelImport()
        {

        }

    }
    #endregion

    #region "MissingPluginException"

    /// <summary>
    /// 
    /// Die MissingPluginException wird bei nicht
    /// vorhandenen Plugins ausgelöst.
    /// 
    /// 
    /// </summary>
    /// <remarks>
    /// 
    /// Sie kann in try-catch-Blöcken genutzt werden,
    /// eine Mischung aus Error-Exit und Exception-
    /// abfrage ist nicht anzustreben.
    /// </remarks>
    public class MissingPlugin : Exception
    {
        /// <summary>
        /// 
        /// Konstruktor der Klasse
        /// 
        /// </summary>
        /// <param name="msg"></param>
        public MissingPlugin(String msg)
            : base(msg)
        {

        }

        /// <summary>
        /// 
        /// Konstruktor der Klasse
        /// 
        /// </summary>
        /// <param name="ex"></param>
        public MissingPlugin(String msg, Exception ex)
            : base(msg, ex)
        {
        }
    }
    #endregion

}
