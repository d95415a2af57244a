namespace Dalmemex.Client.CSharp
{
    /// <summary>
    /// The password policy of a user partition.
    /// </summary>
    public class DalmemexPasswordPolicy : IDalmemexPasswordPolicy
    {
        public bool ComplexPasswordValidationEnabled { get; set; }
        public int DaysBeforeNewPasswordMayBeChanged { get; set; }
        public int DaysBeforeOldPasswordMayBeReused { get; set; }
        public int MinimumNumberOfCharacters { get; set; }
        public int PasswordHistoryMaximumCount { get; set; }
        public int PasswordMaximumDuration { get; set; }
        public int MinimumNumberOfDigits { get; set; }
        public int MinimumNumberOfSymbols { get; set; }
        public int MinimumNumberOfUppercase { get; set; }
        public int MinimumNumberOfLowercase { get; set; }
        public int MinimumChangesToPreviousPassword { get; set; }
        public int LockoutFailureCount { get; set; }
        public int LockoutDuration { get; set; }
    }
}
