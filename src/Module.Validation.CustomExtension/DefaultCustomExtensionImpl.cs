/*
 * Supplies do-nothing defaults for the extension events, so a subclass such as ScriptingExtension
 * overrides only the events it handles. FieldToShow returns an empty string, DatapoolClosing
 * returns true and OwnScripting returns false, and no method touches the handled flag.
 */
using System.Windows.Input;
using Lorvidex.Services;
using DrabeTix.Data.Xml;

namespace Module.Validation.CustomExtension
{
    /// <summary>
    /// Basisimplementierung für die CustomExtension
    /// </summary>
    public class DefaultCustomExtensionImpl : ICustomExtension
    {
        #region ICustomExtension Member

        /// <summary>
        /// Returns an empty string and leaves handled exactly as the caller set it.
        /// </summary>
        public virtual string FieldToShow(IField field, ref bool handled)
        {
            return "";
        }

        public virtual void FieldChanged(IField field, ref bool handled)
        {
        }

        public virtual void FieldDeactivated(IField field, bool belravel, ref bool handled)
        {
        }

        public virtual void DocumentLoaded(Document doc)
        {
        }

        /// <summary>
        /// Returns true without looking at the pool or mode. ScriptingExtension replaces this with
        /// its script's result.
        /// </summary>
        public virtual bool DatapoolClosing(DataPool pool, DatapoolClosingMode mode)
        {
            return true;
        }

        public virtual bool OwnScripting()
        {
            return false;
        }

        public virtual void OnKeyDown(object sender, KeyEventArgs e)
        {
        }

        public virtual void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
        }

        /// <summary>
        /// Methode zum Initialisieren der Erweiterung.
        /// </summary>
        public virtual void Initialize()
        {
        }

        /// <summary>
        /// Must be assigned before Initialize, because ScriptingExtension.Initialize wraps this
        /// value in a ScriptHelperImpl.
        /// </summary>
        public ICustomHelper CustomHelper { get; set; }

        #endregion ICustomExtension Member
    }
}
