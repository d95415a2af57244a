/*
 * Declares the highlighting, NormGuid and PracticeId settings for automation.
 */
namespace DalmeVia.Common
{
    public interface IAutomationProperties
    {
        bool EnableHighlighting { get; set; }

        string NormGuid { get; set; }

        string PracticeId { get; set; }
    }
}
