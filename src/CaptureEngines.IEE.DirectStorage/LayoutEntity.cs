/*
 * A row of the layout table, keyed by subscription, profile and layout id, plus its class.
 */
namespace CaptureEngines.IEE.DirectStorage
{
    public class LayoutEntity
    {
        public string subscription_id { get; set; }
        public string profile_id { get; set; }
        public string layout_id { get; set; }
        public string layout_class { get; set; }
    }
}
