/*
 * Sequence of data contexts: check HasMoreData before calling GetNextData. SkipNextData takes a
 * context and returns one.
 */
using DrabeTix.Runtime.Base;
using DrabeTix.Data.Xml;

namespace Lorvidex.Data
{
    public interface IDataProvider
    {
        bool HasMoreData            { get;}
        IDataContext GetNextData();
        IDataContext SkipNextData(IDataContext idc);
    }
}
