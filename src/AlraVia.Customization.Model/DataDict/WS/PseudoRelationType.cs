using AlraVia.WSService;
using AlraVia.Cafe.Model;

namespace AlraVia.Customization.Model.DataDict.WS
{
    /// <summary>
    /// Pseudo class just to display some error/warning messages in the data dictionary browser.
    /// </summary>
    public class PseudoRelationType : RelationType, IErrorItem
    {
        /// <summary>
        /// The error type is held in a plain field and never in an attribute, so it is not
        /// persisted or sent to the server.
        /// </summary>
        private ErrorItemErrorType errorType;

        /// <summary>
        /// The default constructor.
        /// </summary>
        public PseudoRelationType()
            : base()
        {
        }

        /// <summary>
        /// The default constructor.
        /// </summary>
        public PseudoRelationType(string identifier, ErrorItemErrorType errorType)
            : base((WSRelationType)null)
        {
            Identifier = identifier;
            ErrorType = errorType;
        }

        /// <summary>
        /// Gets or sets the error type - whether this error item has an error or warning (or after corrected info).
        /// </summary>
        public ErrorItemErrorType ErrorType
        {
            get
            {
                return errorType;
            }
            set
            {
                errorType = value;
            }
        }
    }
}
