using AlraVia.WSService;
using AlraVia.Cafe.Model;

namespace AlraVia.Customization.Model.DataDict.WS
{
    /// <summary>
    /// Pseudo class just to display some error/warning messages in the data dictionary browser.
    /// </summary>
    public class PseudoPrimitiveType : PrimitiveType, IErrorItem
    {
        /// <summary>
        /// The error type is held in a plain field and never in an attribute, so it is not
        /// persisted or sent to the server.
        /// </summary>
        private ErrorItemErrorType errorType;

        /// <summary>
        /// The default constructor.
        /// </summary>
        public PseudoPrimitiveType()
            : base()
        {
        }

        /// <summary>
        /// The default constructor.
        /// </summary>
        public PseudoPrimitiveType(string identifier, IEntityType superEntityType)
            : base((WSPrimitiveType)null)
        {
            Identifier = identifier;
            // SuperEntityType is set through SetAttributeValue, so an ErrorType is never assigned
            // and it keeps its default value.
            SetAttributeValue("SuperEntityType", superEntityType);
        }

        /// <summary>
        /// Parameter constructor.
        /// </summary>
        /// <param name="identifier">the identifier, meaning where is this error item</param>
        /// <param name="errorType">the error type</param>
        public PseudoPrimitiveType(string identifier, ErrorItemErrorType errorType)
            : base((WSPrimitiveType)null)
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
