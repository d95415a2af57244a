/*
 * Pairs a time-zone converter with a date/time serialization style for writing values; the
 * constructor rejects a null converter, and two static presets are built on first access and
 * cached, both using ServerTimeZoneConverter.DummyConverter and differing only in style.
 */
namespace AlraVia.Imaging.LLAPI.Base
{
    public class SerializationParameters
    {
        public readonly ServerTimeZoneConverter TimeZoneConverter;
        public readonly DateTimeSerializationStyle DateTimeSerialization;

        public SerializationParameters(ServerTimeZoneConverter timeZoneConverter, DateTimeSerializationStyle dateTimeSerialization)
        {
            if (null == timeZoneConverter)
                throw new System.ArgumentNullException("timeZoneConverter");
            TimeZoneConverter = timeZoneConverter;
            DateTimeSerialization = dateTimeSerialization;
        }

        /// <summary>
        /// Each cached preset is shared by every caller; because its fields are readonly, no caller
        /// can swap the converter or style of the shared instance.
        /// </summary>
        private static SerializationParameters m_roundTrippingParameters;
        public static SerializationParameters RoundTrippingParameters
        {
            get
            {
                return m_roundTrippingParameters ?? (m_roundTrippingParameters = new SerializationParameters(ServerTimeZoneConverter.DummyConverter, DateTimeSerializationStyle.RoundTripping));
            }
        }

        private static SerializationParameters m_printingParameters;
        public static SerializationParameters PrintingParameters
        {
            get
            {
                return m_printingParameters ?? (m_printingParameters = new SerializationParameters(ServerTimeZoneConverter.DummyConverter, DateTimeSerializationStyle.DateOnlyJustDate));
            }
        }
    }
}
