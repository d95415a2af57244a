namespace AlraVia.Imaging.LLAPI
{
    using System;

    /// <summary>
    /// Zip Status
    /// </summary>
    public struct ZipDownloadStatus
    {
        /// <summary>
        /// Initialize zip
        /// </summary>
        /// <param name="state"></param>
        /// <param name="description"></param>
        /// <param name="percent"></param>
        public ZipDownloadStatus(ZipState state, string description, int percent)
            : this()
        {
            State = state;
            Description = description;
            Percent = percent;
        }

        /// <summary>
        /// Initialization with zip type and its details
        /// </summary>
        /// <param name="stateInt"></param>
        /// <param name="description"></param>
        /// <param name="percent"></param>
        public ZipDownloadStatus(LLInteger stateInt, LLString description, int percent)
            : this()
        {
            // The state is matched by the text form of the integer, so Enum.Parse accepts either a
            // member name or a numeric string; an unmatched name throws ArgumentException, while
            // an undefined number still parses and yields an unnamed ZipState value.
            State = (ZipState)Enum.Parse(typeof(ZipState), stateInt.ToString());
            Description = description.Value;
            Percent = percent;
        }

        /// <summary>
        /// The properties are settable and the struct is a value type, so a copy changed by the
        /// caller does not change the instance it was copied from.
        /// </summary>
        public ZipState State { get; set; }
        public string Description { get; set; }
        public int Percent { get; set; }
    }
}
