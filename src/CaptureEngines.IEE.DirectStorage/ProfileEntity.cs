/*
 * Row of the profile table: opaque profile bytes keyed by subscription and profile id.
 */
namespace CaptureEngines.IEE.DirectStorage
{
    public class ProfileEntity
    {
        public string subscription_id { get; set; }
        public string profile_id { get; set; }

        public byte[] profile_data { get; set; }
    }
}
