/*
 * Strategy contract that acts on a single BusinessDocument and returns nothing.
 */
using Microsoft.Practices.Unity;

using Microsoft.Practices.Composite.Events;

namespace Lorvidex.Data
{
    public interface IDocumentTypeChangeStrategy
    {
        void Change(BusinessDocument businessDocument);
    }
}
