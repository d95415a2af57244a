/*
 * A named, described predicate that decides for each BusinessField whether it is active.
 */
using Lorvidex.Data;

namespace Lorvidex.Services
{
    public interface IFieldFilter
    {
        string Name { get; }

        string Description { get; }

        bool IsFieldActive(BusinessField field);
    }
}
