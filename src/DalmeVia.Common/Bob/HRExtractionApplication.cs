namespace Bob
{
    /// <summary>
    /// Extracts basic employee fields and two dates from HR documents.
    /// </summary>
    public class HRExtractionApplication : BobApplication
    {
        #region Public members

        /// <summary>
        /// Default constructor, using all-language capable format interpretator
        /// </summary>
        public HRExtractionApplication()
          : this(IXRARIX.Base.MemberParams.formatInterpretationList)
        {}

        /// <summary>
        /// Constructor using dedicated languages
        /// </summary>
        /// <param name="cultures">list of cultures to be used</param>
        public HRExtractionApplication(string[] cultures)
          : base(cultures)
        {
            // The date fields use NormFieldManager, so their normalisation follows the cultures
            // passed to the constructor.
            this.BobFunctions = new BobFunction[]
            {
                new UserPlainFieldFunction("FirstName"),
                new UserPlainFieldFunction("LastName"),
                new UserPlainFieldFunction("EmployeeID"),
                new DateFunction(NormFieldManager, "DocumentDate"),
                new DateFunction(NormFieldManager, "DateOfBirth")
            };
        }
        #endregion
    }
}
