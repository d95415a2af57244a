/*
 * Hooks for custom code: initialization, field change and deactivation with a ref handled flag,
 * document load, and data pool closing with a DatapoolClosingMode.
 */
using DrabeTix.Data.Xml;

namespace Lorvidex.Services
{
    public interface ICustomExtension
    {
        void Initialize();
        void FieldChanged(IField field, ref bool handled);
        void FieldDeactivated(IField field, bool belravel, ref bool handled);
        void DocumentLoaded(Document doc);
        bool DatapoolClosing(DataPool pool, DatapoolClosingMode mode);
        ICustomHelper CustomHelper { set;}

    }
}
