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
        // the validation client's roles: no role set, the invoice centre's user, the URL launcher, the
        // modeler and the automation specialist
        None,
        InvoiceCenter,
        UrlLauncher,
        Modeler,
        AutomationSpecialist,
        // the invoice validation module's offline user
        Offline
    }
}
