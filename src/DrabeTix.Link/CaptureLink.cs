using System;

namespace DrabeTix.Link
{
    public class CaptureLink
    {
        private readonly ILinkConfiguration config;

        /// <summary>
        /// A null configuration is rejected at once, so GetLink never passes null on.
        /// </summary>
        public CaptureLink(ILinkConfiguration config)
        {
            if (config == null)
                throw new ArgumentNullException("config");

            this.config = config;
        }

        /// <summary>
        /// Creates an instance of the link type.
        /// </summary>
        /// <typeparam name="T">The link type.</typeparam>
        /// <returns>An instance of the link class.</returns>
        public T GetLink<T>() where T : class
        {
            return GetLink<T>(config);
        }

        /// <summary>
        /// Creates an instance of the link type.
        /// </summary>
        /// <typeparam name="T">The link type.</typeparam>
        /// <param name="config">An instance of Configuration Class</param>
        /// <returns>An instance of the link class.</returns>
        public static T GetLink<T>(ILinkConfiguration config) where T : class
        {
            return LinkFactory.CreateNewLink<T>(config);
        }

        /// <summary>
        /// These static members forward to LinkFactory, so the text written here is what
        /// DeserializeLinkConfiguration expects.
        /// </summary>
        public static string SerializeLinkConfiguration(ILinkConfiguration config)
        {
            return LinkFactory.SerializeLinkConfiguration(config);
        }

        public static ILinkConfiguration DeserializeLinkConfiguration(string serialized)
        {
            return LinkFactory.DeserializeLinkConfiguration(serialized);
        }
    }
}
