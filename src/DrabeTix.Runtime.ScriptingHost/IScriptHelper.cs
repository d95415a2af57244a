using DrabeTix.Data.Xml;

namespace DrabeTix.Runtime.ScriptingHost
{
    /// <summary>
    /// Helper for scripts
    /// </summary>
    public interface IScriptHelper
    {
        /// <summary>
        /// Sets error
        /// </summary>
        void SetError(IField field, string message);

        /// <summary>
        /// Clears error
        /// </summary>
        void ClearError(IField field);

        /// <summary>
        /// Gets if field has error
        /// </summary>
        bool HasError(IField field);

        /// <summary>
        /// Gets error message
        /// </summary>
        string GetErrorText(IField field);

        /// <summary>
        /// Sets confirmed
        /// </summary>
        void SetConfirmed(IField field, bool confirmed);

        /// <summary>
        /// Sets visibility
        /// </summary>
        void SetVisible(IField field, bool visible);
    }
}
