namespace AlraVia.Customization.Model.Project.Xml.QualifierTypes
{
    /// <summary>
    /// Project objects may support writability to a different format 
    /// in case they support a non-XML representation other than XML. 
    /// </summary>
    /// A file may be unfavorable from an auditing and versioning perspective - however
    /// a database is a favorite candidate for this application.
    public interface IWritableProjectObject
    {
        /// <summary>
        /// Writes to the non-XML store that the object supports.
        /// </summary>
        void Write();
    }
}
