/*
 * Wraps a named resolve so that any exception becomes a default value instead of propagating.
 */
using Microsoft.Practices.Composite.Logging;
using Microsoft.Practices.Unity;

namespace Lorvidex.Services
{
    public static class ServicesExtensions
    {
        public static T TryResolve<T>(this IUnityContainer container, string name)
        {
            // Returns default(T), which is null for reference types. The failure is logged at
            // Debug through the container's own logger and the exception is discarded.
            try
            {
                T retVal = container.Resolve<T>(name);
                return retVal;
            }
            catch
            {
                container.Resolve<ILoggerFacade>().Log(string.Format("TryResolve failed for name='{0}' and type='{1}':", name, typeof(T)), Category.Debug, Priority.None);
                return default(T);
            }
        }

        /// <summary>
        /// Same as the overload above, but a failed resolve returns the caller's supplied value.
        /// </summary>
        public static T TryResolve<T>(this IUnityContainer container, string name, T defaultValue)
        {
            try
            {
                T retVal = container.Resolve<T>(name);
                return retVal;
            }
            catch
            {
                container.Resolve<ILoggerFacade>().Log(string.Format("TryResolve failed for name='{0}' and type='{1}':", name, typeof(T)), Category.Debug, Priority.None);
                return defaultValue;
            }
        }
    }
}
