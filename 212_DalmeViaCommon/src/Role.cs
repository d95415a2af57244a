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
        Monitor
    }
}
