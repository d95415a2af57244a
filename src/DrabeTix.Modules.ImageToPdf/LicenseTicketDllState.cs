/*
 * Tracks the license ticket DLL state as undefined, existing or not existing.
 */
#region Usings


#endregion

namespace DrabeTix.Modules.ImageToPdf
{
    public enum LicenseTicketDllState
    {
        Undefined,
        Exists,
        Notexists
    }
}
