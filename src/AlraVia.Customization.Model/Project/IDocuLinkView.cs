using AlraVia.Cafe.Model;

namespace AlraVia.Customization.Model.Project
{
    /// <summary>
    /// A view of a DocuLink connector: the root of its folders.
    /// </summary>
    public interface IDocuLinkView : IDocuLinkNode
    {
    }
}
