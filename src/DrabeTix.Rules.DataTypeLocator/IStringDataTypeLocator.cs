/*
 * Contract for a named locator that finds text locations in a plain string.
 */
namespace DrabeTix.Rules.DataTypeLocator
{
  public interface IStringDataTypeLocator
  {
    string Name { get; set; }
    TextLocation[] Locate(string content);
  }
}
