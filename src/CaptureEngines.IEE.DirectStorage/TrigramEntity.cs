/*
 * Row of a layout's trigram data: one trigram1 value with layout_id, layout_class and
 * total_trigrams, under subscription and profile.
 */
namespace CaptureEngines.IEE.DirectStorage
{
    public class TrigramEntity
    {
        public string subscription_id { get; set; }
        public string profile_id { get; set; }
        public string layout_id { get; set; }

        public long trigram1 { get; set; }

        public string layout_class { get; set; }

        public int total_trigrams { get; set; }
    }
}
