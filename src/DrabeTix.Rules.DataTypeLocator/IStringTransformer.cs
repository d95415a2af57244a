/*
 * Contract for a step that transforms a TransformString; Transform returns nothing.
 */
namespace DrabeTix.Rules.DataTypeLocator
{
  public interface IStringTransformer
  {
    void Transform(TransformString transformString);
  }
}
