namespace Dalmemex.Client.CSharp
{
    /// <summary>
    /// The credential a ticket was issued on (ITicket.Credential).
    /// </summary>
    public class DalmemexCredential
    {
    }
}
