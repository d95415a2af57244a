// IProjectManagerModel stands in no folder; written from its one caller, ProjectManagerModel,
// which implements it. Nothing calls through the interface, so it declares no members.
namespace Lorvidex.Data
{
    /// <summary>
    /// The validation client's project manager view model, as the shell's modules know it.
    /// </summary>
    public interface IProjectManagerModel
    {
    }
}
