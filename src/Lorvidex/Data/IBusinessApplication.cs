// IBusinessApplication stands in no folder; written from its callers: the business application
// registers itself under it, and the business root resolves it to reach the application's data root.
namespace Lorvidex.Data
{
    public interface IBusinessApplication
    {
        BusinessRoot DataRoot { get; }
    }
}
