/*
 * Callback type that takes a progress percentage; no range is enforced here.
 */
namespace DalmeVia.Common
{
    public delegate void SetProgressDialogPercentage(int percentage);
}
