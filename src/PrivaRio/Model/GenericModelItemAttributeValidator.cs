using System;
using System.IO;	// for FileInfo

namespace AlraVia.Cafe.Model
{
	/// <summary>
	/// This validator check generic attribute validation.
	/// 1. Mandatory.
	/// 2. RegularExpression.
	/// 3. MaxLength.
	/// 4. File.
	/// </summary>
	public class GenericModelItemAttributeValidator : IModelItemAttributeValidator
	{
		private String checkMandatoryMessage;
		private bool checkMandatoryAsWarning = false;
		private bool checkFilePathName = false;
		private bool checkLength = false;
		private bool checkRegularExpression = false;
		private String regularExpression;
		private String regularExpressionMessage;
		private bool checkMandatory = true;
		private int maxLength = 80;
		private System.Text.RegularExpressions.Regex regex = null;

		public GenericModelItemAttributeValidator()
		{
		}

		#region IModelItemAttributeValidator Members

		/// <summary>
		/// The checks run in a fixed order and stop at the first failure: mandatory, file, length,
		/// pattern. Only one message is ever returned, and null means the value passed.
		/// </summary>
		virtual public ValidateError Validate(IModelItemAttribute modelItemAttribute, Object value, ValidateHint validateHint)
		{
			ValidateError error = null;

			ValidateErrorType errorType = ValidateErrorType.User;		// A typical error condition
			string errorDescription = null;
			

			// Check Mandatory first.
			if (this.CheckMandatory && modelItemAttribute.IsMandatory && modelItemAttribute.Type == typeof(string) && String.IsNullOrEmpty((string)value))
			{
				if (this.CheckMandatoryMessage != null)
				{
					errorDescription = this.CheckMandatoryMessage;
				}
				else if (this.CheckMandatoryAsWarning)
				{
					errorDescription = IXCafe.GetString("GenericModelItemAttributeValidator.MandatoryWarning");
				}
				else
				{
					errorDescription = IXCafe.GetString("GenericModelItemAttributeValidator.Mandatory");
				}

				// The custom message takes precedence over both built-in texts, but the warning
				// severity applies whichever message was chosen.
				if (this.CheckMandatoryAsWarning)
				{
					errorType = ValidateErrorType.Warning;
				}
			}

			// Check if a file/path name.
			if (string.IsNullOrEmpty(errorDescription) && this.CheckFilePathName)
			{
				string path = value as String;
				// An empty path fails the file check, even on an attribute that is not mandatory.
				if (String.IsNullOrEmpty(path) || !File.Exists(path))
				{
					errorDescription = IXCafe.GetString("GenericModelItemAttributeValidator.FilePathNameNotFound");
				}
			}

			// Check Max length.
			if (string.IsNullOrEmpty(errorDescription) && this.CheckLength)
			{
				string stringVal = value as String;

				// Empty or non-string values are never counted as too long.
				if (!String.IsNullOrEmpty(stringVal))
				{
					if (this.MaxLength < stringVal.Length)
					{
						errorDescription = IXCafe.FormatString("GenericModelItemAttributeValidator.MaxLengthExceeded",
							modelItemAttribute.Name,
							this.MaxLength.ToString(),
							stringVal,
							modelItemAttribute.ParentItem.DisplayIdentifier);
					}
				}
			}
			
			// Check Regular Expression.
			if (string.IsNullOrEmpty(errorDescription) && this.CheckRegularExpression)
			{
				// A non-null non-string value becomes null through the cast, and Match then throws
				// on it.
				if (value != null && this.Regex != null && (!this.Regex.Match(value as String).Success))
				{
					errorDescription = this.RegularExpressionMessage;
					if (errorDescription == null)
					{
						errorDescription = IXCafe.GetString("GenericModelItemAttributeValidator.RegularExpressionFailed");
					}
				}
			}

			if (!String.IsNullOrEmpty(errorDescription))
			{
				error = new ValidateError(errorType, modelItemAttribute.Name, errorDescription);
			}

			return error;
		}

		#endregion

		/// <summary>
		/// Gets and sets if it should check Mandatory. The default value is true.
		/// </summary>
		public bool CheckMandatory
		{
			get
			{
				return this.checkMandatory;
			}
			set
			{
				this.checkMandatory = value;
			}
		}

		/// <summary>
		/// Gets and sets if validation failure should be reported by warning. The default value is false.
		/// </summary>
		public bool CheckMandatoryAsWarning
		{
			get
			{
				return this.checkMandatoryAsWarning;
			}
			set
			{
				this.checkMandatoryAsWarning = value;
			}
		}

		/// <summary>
		/// Gets and sets text to display if mandatory failure occurs.
		/// </summary>
		public string CheckMandatoryMessage
		{
			get
			{
				return this.checkMandatoryMessage;
			}
			set
			{
				this.checkMandatoryMessage = value;
			}
		}

		/// <summary>
		/// Gets and sets if it should check if a file path name.
		/// </summary>
		public bool CheckFilePathName
		{
			get
			{
				return this.checkFilePathName;
			}
			set
			{
				this.checkFilePathName = value;
			}
		}

		/// <summary>
		/// Gets and sets if it should check for Max length.
		/// </summary>
		public bool CheckLength
		{
			get
			{
				return this.checkLength;
			}
			set
			{
				this.checkLength = value;
			}
		}

		/// <summary>
		/// Gets and sets if it should check for Regular expression.
		/// </summary>
		public bool CheckRegularExpression
		{
			get
			{
				return this.checkRegularExpression;
			}
			set
			{
				this.checkRegularExpression = value;
			}
		}

		/// <summary>
		/// The Max length of input allowed.
		/// </summary>
		public int MaxLength
		{
			get
			{
				return this.maxLength;
			}
			set
			{
				this.maxLength = value;
				// Any value other than -1 turns length checking on; -1 leaves the flag as it was
				// and never turns it off.
				if (-1 != value)
				{
					this.CheckLength = true;
				}
			}
		}

		/// <summary>
		/// The regular expression to check if non emplty.
		/// </summary>
		public string RegularExpression
		{
			get
			{
				return this.regularExpression;
			}
			set
			{
				this.regularExpression = value;
				// Clearing the cached Regex makes the next access rebuild it from the new pattern;
				// a null pattern also turns the check off.
				this.Regex = null;	// Make Regex for the regular expression in the Regex function.
				this.CheckRegularExpression = (value != null);
			}
		}

		/// <summary>
		/// Text to display while RegularExpression is not met.
		/// </summary>
		public string RegularExpressionMessage
		{
			get
			{
				return this.regularExpressionMessage;
			}
			set
			{
				this.regularExpressionMessage = value;
			}
		}

		private System.Text.RegularExpressions.Regex Regex
		{
			get
			{
				// The compiled Regex is built once, on first use, and then reused until the
				// pattern changes.
				if (this.regex == null && !string.IsNullOrEmpty(this.RegularExpression))
				{
                    this.regex = new System.Text.RegularExpressions.Regex(this.RegularExpression, System.Text.RegularExpressions.RegexOptions.Compiled);
				}
				return this.regex;
			}
			set
			{
				this.regex = value;
			}
		}
	}
}
