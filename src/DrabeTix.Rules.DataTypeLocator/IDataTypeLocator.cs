/*
 * Contract for finding where a data type occurs in fulltext data.
 */
namespace DrabeTix.Rules.DataTypeLocator
{
    public interface IDataTypeLocator
    {
        Location[] Locate(FulltextData fulltextData);
    }
}
