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
        Developer = Publisher,
        // the validation client's roles: data entry and administration are this version's user and
        // administrator; no role set, the invoice centre's user, the URL launcher, the modeler and the
        // automation specialist are its own
        Data = User,
        Administration = Admin,
        UnattendedServer = Unattended,
        None,
        InvoiceCenter,
        UrlLauncher,
        Modeler,
        AutomationSpecialist,
        // the invoice validation module's offline user
        Offline
    }
}
