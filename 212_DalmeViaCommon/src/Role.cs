namespace DalmeVia.Common
{
    /// <summary>
    /// User roles; the order fixes each member's underlying value.
    /// </summary>
    public enum Role
    {
        User,
        Admin,
        Unattended,
        Monitor,
        // the validation client's roles: the SAP document worker and the publisher of trained projects
        DocWorker,
        Publisher,
        Administrator = Admin,
        // the project models' name for the publisher, who imports a configuration without setting up its environment
        Developer = Publisher
    }
}
