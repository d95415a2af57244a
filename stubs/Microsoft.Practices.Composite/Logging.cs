// Stand-in for Microsoft.Practices.Composite.Logging: the logger facade the client writes to.
namespace Microsoft.Practices.Composite.Logging
{
    public enum Category
    {
        Debug,
        Exception,
        Info,
        Warn
    }

    public enum Priority
    {
        None,
        High,
        Medium,
        Low
    }

    public interface ILoggerFacade
    {
        void Log(string message, Category category, Priority priority);
    }
}
