/*
 * Extends the key-handling extension with field activation, notifications for a closed or changed
 * data pool, scripting flags and an IsIccUser integer. It also adds FieldToShow, which returns a
 * string and sets a ref handled flag. Implementers must cover all three extension interfaces.
 */
using System.Windows;
using DrabeTix.Data.Xml;

namespace Lorvidex.Services
{
    public interface ICustomExtensionIc : ICustomExtensionKey
    {
        #region Properties and Methods
        void FieldActivated(IField field);
        void DatapoolClosed(DataPool pool);
        void ChangeDatapoolList(DataPool pool, bool ChangeOrRevert);
        bool ScriptingUpdate    { get;set;}
        bool DisableBELRAVELActivateNextField { get;set;}
        bool DllScripting();
        int IsIccUser           { get;set;}
        string FieldToShow(IField field, ref bool handled);
        #endregion 
    }
}
