namespace Dalmemex.Client.CSharp
{
    /// <summary>
    /// A warning that came with a successful authentication, such as a password about to expire.
    /// </summary>
    public class StatusReturned
    {
        public Severity Severity { get; private set; }
        public Reason Reason { get; private set; }

        public StatusReturned(Severity severity, Reason reason)
        {
            Severity = severity;
            Reason = reason;
        }
    }
}
