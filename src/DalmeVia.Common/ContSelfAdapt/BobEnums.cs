namespace ContSelfAdapt
{
    /// <summary>
    /// Delegates report their outcome as a FilterResult and return the value through the out
    /// parameter.
    /// </summary>
    public delegate FilterResult FilterDelegate(System.Xml.XmlNode fulltextDetails, int pageNumber, out CompactField ocf);
    public delegate FilterResult PageFilterDelegate(string relation, int OneBasedPageNumber, System.Xml.XmlDocument InDoc, out System.Xml.XmlNode OutNode);
    public delegate FilterResult DocFilterDelegate(System.Xml.XmlDocument InDoc, out System.Xml.XmlNode OutNode);

    ///<summary>
    /// Trace values for "found"
    ///</summary>
    public enum FilterResult : byte
    {
        ///<summary>
        /// no value found
        ///</summary>
        None = 0,
        /// <summary>
        /// A matching value was found.
        /// </summary>
        Found = 1,
        ///<summary>
        /// no matching value found
        ///</summary>
        NotFound = 2,
        ///<summary>
        /// Indicator that there are still rules to Evaluate
        ///</summary>
        Continue = 0x04,
        ///<summary>
        /// Indicator that no else-rule should be Evaluated
        ///</summary>
        Break = 0x08,
        ///<summary>
        /// The filter had nothing to look at (a page not read, or a line call); nothing found
        ///</summary>
        NoData = 0x10,
        ///<summary>
        /// A value was found through the learned frequencies of the decision tree; holds the Found bit
        ///</summary>
        Freq = Found | 0x20,
        ///<summary>
        /// The filter does not work on this input (the partner filter on a page after the first); nothing found
        ///</summary>
        Error = 0x40,
        ///<summary>
        /// The partner filter ran; its node's State attribute says whether a partner was found. Holds the Found bit
        ///</summary>
        OK_PartnerFound = Found | 0x80,
    }
}
