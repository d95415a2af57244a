using AlraVia.Cafe.Model;

namespace AlraVia.Customization.Model.DataDict
{
    /// <summary>
    /// IAuditRecordEvents
    /// </summary>
	public interface IAuditRecordEvents : IModelItem
    {
        /// <summary>
        /// ContextEvents
        /// </summary>
        long ContextEvents { get; set; }

        /// <summary>
        /// PDMSEvents
        /// </summary>
        long PDMSEvents { get; set; }

        /// <summary>
        /// LinkedEntityTypeId
        /// </summary>
        string LinkedEntityTypeId { get; set; }
    }
}
