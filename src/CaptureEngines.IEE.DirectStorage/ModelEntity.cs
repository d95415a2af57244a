/*
 * Row of the model table: one model's data bytes and their length under subscription, profile and
 * model id, with tick-based created and last_accessed times and a usage count.
 */
namespace CaptureEngines.IEE.DirectStorage
{
    public class ModelEntity
    {
        public string subscription_id { get; set; }

        public string profile_id { get; set; }

        public string model_id { get; set; }

        public byte[] model_data { get; set; }

        public int model_size { get; set; }

        public long created { get; set; }

        public long last_accessed { get; set; }

        public long usage_count { get; set; }
    }
}
