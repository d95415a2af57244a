using AlraVia.WSService;
using AlraVia.Cafe.Model;

namespace AlraVia.Customization.Model.DataDict.WS
{
    /// <summary>
    /// Pseudo class just to display some error/warning messages in the data dictionary browser.
    /// </summary>
    public class PseudoPropertyType : PropertyType, IErrorItem
    {
        /// <summary>
        /// The error type is held in a plain field and never in an attribute, so it is not
        /// persisted or sent to the server.
        /// </summary>
        private ErrorItemErrorType errorType;

        /// <summary>
        /// The default constructor.
        /// </summary>
        public PseudoPropertyType()
            : base()
        {
        }

        /// <summary>
        /// The default constructor.
        /// </summary>
        public PseudoPropertyType(string identifier, IEntityType superEntityType)
            : base((WSEntity)null)
        {
            Identifier = identifier;
            // ErrorType keeps its default value when this constructor is used.
            SetAttributeValue("SuperEntityType", superEntityType);
        }

        /// <summary>
        /// Parameter constructor.
        /// </summary>
        /// <param name="identifier">the identifier, meaning where is this error item</param>
        /// <param name="errorType">the error type</param>
        public PseudoPropertyType(string identifier, ErrorItemErrorType errorType)
            : base((WSEntity)null)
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
