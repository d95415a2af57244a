// Stand-in for the model repository library's repository interface (Repository.dll, not in the
// suite's folders): what the extraction applications hand a document to learn from and read from.
namespace Repository
{
    public interface IRepo
    {
    }
}
