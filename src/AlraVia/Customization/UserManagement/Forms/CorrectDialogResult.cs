/*
 * Names three dialog outcomes; no member is zero, so default(CorrectDialogResult) is unnamed.
 */
namespace AlraVia.Customization.UserManagement.Forms
{
    public enum CorrectDialogResult
    {
        OK = 0x1,
        Cancel = 0x2,
        Remove = 0x3,
    }
}
