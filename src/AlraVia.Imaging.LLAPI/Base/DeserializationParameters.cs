/*
 * Bundles the settings used when reading server values back into objects, here a single time-zone
 * converter; the constructor rejects null, and RoundTrippingParameters supplies one instance,
 * built on first access and cached, that uses ServerTimeZoneConverter.DummyConverter.
 */
namespace AlraVia.Imaging.LLAPI.Base
{
    public class DeserializationParameters
    {
        public readonly ServerTimeZoneConverter TimeZoneConverter;

        public DeserializationParameters(ServerTimeZoneConverter timeZoneConverter)
        {
            if (null == timeZoneConverter)
                throw new System.ArgumentNullException("timeZoneConverter");
            TimeZoneConverter = timeZoneConverter;
        }

        private static DeserializationParameters m_roundTrippingParameters;
        public static DeserializationParameters RoundTrippingParameters
        {
            get
            {
                return m_roundTrippingParameters ?? (m_roundTrippingParameters = new DeserializationParameters(ServerTimeZoneConverter.DummyConverter));
            }
        }
    }
}
