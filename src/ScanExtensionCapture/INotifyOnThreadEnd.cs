/*
 * Single-method callback contract; PingServerForm implements it to receive connection
 * notifications.
 */
namespace Nordaza.Scan.Extension.Capture
{
    public interface INotifyOnThreadEnd
    {
        void Notify();
    }
}
