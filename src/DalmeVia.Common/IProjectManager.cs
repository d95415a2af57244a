// IProjectManager stands in no folder; written from its caller, the invoice validation module, which
// reads the validation's normaliser through it.
namespace DalmeVia.Common
{
    public interface IProjectManager
    {
        /// <summary>The field rules the validation formats values with; null before a profile is connected.</summary>
        BobFieldRuleTransform BobValidationNormalizer { get; }
    }
}
