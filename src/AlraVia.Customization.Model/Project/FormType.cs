namespace AlraVia.Customization.Model.Project
{
    /// <summary>
    /// Defines the kinds of forms.
    /// </summary>
    public enum FormType
    {
        /// <summary>
        /// NewForm is 0 and is therefore the default; UnknownForm covers unrecognized names.
        /// </summary>
        NewForm = 0,
        EditForm = 1,
        InspectForm = 2,
        QueryForm = 3,
        HitlistForm = 4,
        VersionHistoryForm = 5,
        UnknownForm = 6
    }
}
