using BELRAVEL.Data.Xml.Configuration;
using System.Runtime.InteropServices;

namespace BELRAVEL
{
    /// <summary>
    /// Custom EventArgs for Configuration modification triggered events.
    /// </summary>
	[ComVisible(true)]
	[Guid("366B4CD7-D45F-4a6a-A26C-C0D1D9C98C90")]
	[ClassInterface(ClassInterfaceType.None)]
	public class ConfigurationTransactionEventArgs : IConfigurationTransactionEventArgs
	{
        /// <summary>
        /// Creates a new custom ConfigurationTransaction EventArgs with:
        /// - link on the Configuration being modified
        /// - an empty string as hint.
        /// </summary>
        /// <param name="c">Configuration being modified</param>
		public ConfigurationTransactionEventArgs(IConfiguration c) : this(c, string.Empty) {}
        
        /// <summary>
        /// Creates a new custom ConfigurationTransaction EventArgs with:
        /// - link on the Configuration being modified
        /// - a non-NULL string as hint.
        /// </summary>
        /// <param name="c">Configuration being modified</param>
        /// <param name="h">Hint</param>
		public ConfigurationTransactionEventArgs(IConfiguration c, string h)
		{
			// The configuration is stored as given; a null is accepted and passed on to handlers.
			Configuration = c;
			// Hint is empty for the one-argument constructor, but this constructor does not check
			// h, so a caller passing null makes Hint null.
			hint = h;
		}

        /// <summary>
        /// Configuration being modified
        /// </summary>
		public IConfiguration Configuration { get; }

        /// <summary>
        /// Extra details added when a configuration save failed. Like a hint providing the user
        /// with a way to fix the problem faster.
        /// </summary>
		public string Hint {
			get {
				return hint;
			}
		}
		readonly string hint;
	}
}
