namespace DrabeTix.Diagnostics.Tracing
{
    /// <summary>
    /// Interface for objects that need to perform setup or 
    /// initialisation before their option fields are used.
    /// </summary>
    /// <remarks>
    /// Interface for objects that need to perform setup or initialisation before their option fields are used.
    /// 
    /// An option handler is an object that uses a set of properties
    /// to actively configure some part of the system. Option
    /// handlers will typically be components in the logging system.
    /// Their active behaviour will effect other parts of the
    /// system, for example setup instances or call methods on other
    /// objects.
    ///
    /// This interface allows the container to initialize instances once their
    /// properties are configured. This allows the option handler to validate
    /// that its configuration is correct before interacting with the rest of the
    /// system.
    ///
    /// This interface is used by custom configurators.
    /// </remarks>
    public interface IOptionHandler
    {
        /// <summary>
        /// Activate the options that were previously set with calls to properties.
        /// </summary>
        /// <remarks>
        /// <para>
        /// This allows an option handler to perform any setup or configuration 
        /// using previously set properties.
        /// </para>
        /// </remarks>
        void ActivateOptions( );
    }
}
