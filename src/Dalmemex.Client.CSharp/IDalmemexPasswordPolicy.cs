using System.Runtime.InteropServices;

namespace Dalmemex.Client.CSharp
{
	[ComVisible(true)]
	[GuidAttribute("E9599412-31BC-43d7-B96F-B4D59337AD03")]
	public interface IDalmemexPasswordPolicy
	{
		/// <summary>
		/// Setters are exposed so a caller can change a policy read from GetDalmemexPasswordPolicy and
		/// send it back through SetDalmemexPasswordPolicy.
		/// </summary>
		bool ComplexPasswordValidationEnabled { get; set; }
		int DaysBeforeNewPasswordMayBeChanged { get; set; }
		int DaysBeforeOldPasswordMayBeReused { get; set; }
		int MinimumNumberOfCharacters { get; set; }
		int PasswordHistoryMaximumCount { get; set; }
		int PasswordMaximumDuration { get; set; }
		int MinimumNumberOfDigits { get; set; }
		int MinimumNumberOfSymbols { get; set; }
		int MinimumNumberOfUppercase { get; set; }
		int MinimumNumberOfLowercase { get; set; }
		int MinimumChangesToPreviousPassword { get; set; }
		int LockoutFailureCount { get; set; }
		int LockoutDuration { get; set; }
	};
}
