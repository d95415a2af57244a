using AlraVia.Cafe.Model;

namespace AlraVia.Customization.Model.Project
{        
    /// <summary>
    /// Interface of the Project class filter.
    /// </summary>
    public interface IDocuLinkContextFilter : IDocuLinkFilter
    {
        /// <summary>
        /// Returns the docu link context property.
        /// </summary>
        string ContextProperty { get; set; }
    }
}
