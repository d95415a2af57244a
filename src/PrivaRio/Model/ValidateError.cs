/*
 * Holds one validation finding: a severity type, the attribute it concerns, an optional error
 * code, a description, an optional wrapped CafeException and a mode. The exception constructor
 * always sets the type to Internal. After construction, only Description and ValidateMode can
 * change. The static helpers rank severities so callers can pick the worst finding from several:
 * CompareValidateErrorTypes defines the order, and MaxValidateErrorType builds on it.
 */
using System;

namespace AlraVia.Cafe.Model
{
    /// <summary>
    /// One validation finding, with its severity, the attribute it concerns and a description, or a
    /// wrapped internal exception.
    /// </summary>
    public class ValidateError
    {
        /// <summary>
        /// The empty-string defaults are replaced by whatever the constructors receive, so
        /// AttributeName can still be null.
        /// </summary>
        private string attributeName = "";
        private ValidateErrorType validateErrorType;
        private String description = "";
        /// <summary>
        /// Stays null unless the exception constructor is used, so callers can test it to tell
        /// internal failures from ordinary findings.
        /// </summary>
        private Exceptions.CafeException exception = null;
        /// <summary>
        /// Only the four-argument constructor sets this, so the other constructors leave it at the
        /// enum's default value.
        /// </summary>
        private ValidateErrorCode validateErrorCode;
        /// <summary>
        /// No constructor sets this; it holds the enum default until the property setter assigns
        /// it.
        /// </summary>
        private ValidateMode validateMode;

        public ValidateError(ValidateErrorType validateErrorType, String attributeName, String description)
        {
            this.validateErrorType = validateErrorType;
            this.attributeName = attributeName;
            this.description = description;
        }

        public ValidateError(ValidateErrorType validateErrorType, String attributeName, ValidateErrorCode validateErrorCode, String description)
        {
            this.validateErrorType = validateErrorType; 
            this.attributeName = attributeName;
            this.validateErrorCode = validateErrorCode;
            this.description = description;
        }

        public ValidateError(Exceptions.CafeException exception)
        {
            // Errors built from an exception are always Internal and take the exception message as
            // their description.
            this.validateErrorType = ValidateErrorType.Internal;
            this.exception = exception;
            this.description = exception.Message;
        }

        public ValidateErrorType ValidateErrorType
        {
            get
            {
                return validateErrorType;
            }
        }

        public String AttributeName
        {
            get
            {
                return attributeName;
            }
        }

        public ValidateErrorCode ValidateErrorCode
        {
            get
            {
                return validateErrorCode;
            }
        }

        public String Description
        {
            get
            {
                return description;
            }
            set
            {
                description = value;
            }
        }

        public Exceptions.CafeException Exception
        {
            get
            {
                return exception;
            }
        }

        public ValidateMode ValidateMode
        {
            get
            {
                return validateMode;
            }
            set
            {
                validateMode = value;
            }
        }

        /// <summary>
        /// Returns the more severe type; on a tie the first argument is returned.
        /// </summary>
        public static ValidateErrorType MaxValidateErrorType(ValidateErrorType validateErrorType1, ValidateErrorType validateErrorType2)
        {
            // The second argument is kept only when it ranks strictly higher. For example,
            // (Warning, Invalid) compares as 1 and returns Invalid, while (Invalid, Warning)
            // compares as -1 and returns the first.
            ValidateErrorType maxValidateErrorType = validateErrorType2;

            if (1 != CompareValidateErrorTypes(validateErrorType1, validateErrorType2))
            {
                maxValidateErrorType = validateErrorType1;
            }

            return maxValidateErrorType;
        }

        /// <summary>
        /// Invalid ranks most severe, then Warning, then every other type; -1 means the first is
        /// more severe, 1 the second, and 0 equal or equally ranked.
        /// </summary>
        public static int CompareValidateErrorTypes(ValidateErrorType validateErrorType1, ValidateErrorType validateErrorType2)
        {
            int compare = 0;

            // Invalid is tested on both sides before Warning is tested on either. So Warning
            // against Invalid reaches the second test and gives 1, not -1.
            if (validateErrorType1 != validateErrorType2)
            {
                if (ValidateErrorType.Invalid == validateErrorType1)
                {
                    compare = -1;
                }
                else if (ValidateErrorType.Invalid == validateErrorType2)
                {
                    compare = 1;
                }
                else if (ValidateErrorType.Warning == validateErrorType1)
                {
                    compare = -1;
                }
                else if (ValidateErrorType.Warning == validateErrorType2)
                {
                    compare = 1;
                }
            }

            // Two different types that are neither Invalid nor Warning skip every branch and
            // return 0.
            return compare;
        }
    }
}
