using System;
using System.Collections;
using System.Configuration;

namespace  AlraVia.Customization.Model.Util
{
    /// <summary>
    /// Class LongServerNameParser
    /// </summary>
	public class LongServerNameParser
	{
		private const string ConfigKeyForPort = "DefaultServerPort";
		private string serverName = "";
		private string protocolName = "http";
		private int portNumber = -1;
		/// <summary>
		/// -1 means not yet loaded; DefaultPortNumber replaces it on first access and reuses it
		/// after that.
		/// </summary>
		private int defaultPortNumber = -1;
		private string url;
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="longServerName"></param>
		public LongServerNameParser(string longServerName)
		{
			string longServerNameWithoutProtocol;
			// ToLower only affects the prefix test; the host is cut from the original string, so
			// it keeps its case.
			if (longServerName.ToLower().StartsWith("http://"))
			{
                longServerNameWithoutProtocol = longServerName.Substring("http://".Length);
				string[] nameParts = longServerNameWithoutProtocol.Split(':');
                serverName = (nameParts.Length > 0) ? nameParts[0] : string.Empty;
                // Convert.ToInt32 throws on non-numeric port text, and any text after a second
                // colon is dropped.
                portNumber = (nameParts.Length > 1) ? Convert.ToInt32(nameParts[1]) : DefaultPortNumber;
				url = "http://" + serverName + ":" + portNumber;
			}
			else if (longServerName.ToLower().StartsWith("https://"))
			{
				protocolName = "https";
				longServerNameWithoutProtocol = longServerName.Substring("https://".Length);
				string[] nameParts = longServerNameWithoutProtocol.Split(':');
                serverName = (nameParts.Length > 0) ? nameParts[0] : string.Empty;
                portNumber = (nameParts.Length > 1) ? Convert.ToInt32(nameParts[1]) : DefaultPortNumber + 10;  
				url = "https://" + serverName + ":" + portNumber;
			}
			else
			{
				// Without a scheme the whole string is parsed as host[:port], and the URL gets the
				// http scheme.
				longServerNameWithoutProtocol = longServerName;
				string[] nameParts = longServerNameWithoutProtocol.Split(':');
                serverName = (nameParts.Length > 0) ? nameParts[0] : string.Empty;
                portNumber = (nameParts.Length > 1) ? Convert.ToInt32(nameParts[1]) : DefaultPortNumber;
				url = "http://" + serverName + ":" + portNumber;
			}
		}

        /// <summary>
        /// Gets the server name
        /// </summary>
		public string ServerName
		{
			get
			{
				return serverName;
			}
		}

        /// <summary>
        /// Gets the port number
        /// </summary>
		public int PortNumber
		{
			get
			{
				return portNumber;
			}
		}

        /// <summary>
        /// Gets the protocol name
        /// </summary>
		public string ProtocolName
		{
			get
			{
				return protocolName;
			}
		}

        /// <summary>
        /// Gets the Url
        /// </summary>
		public string Url
		{
			get
			{
				return url;
			}
		}

        /// <summary>
        /// Get the default port number from configuration file
        /// </summary>
        private int DefaultPortNumber
        {
            get
            {
                if (-1 == defaultPortNumber)
                {
                    try
                    {
                        IDictionary configDictionary = (IDictionary)ConfigurationManager.GetSection("ServerParam");
                        if (null != configDictionary &&
                            configDictionary.Contains(ConfigKeyForPort))
                        {
                            // If the value is missing or not numeric, the parse throws, and the
                            // catch below falls back to 38080.
                            defaultPortNumber = int.Parse(configDictionary[ConfigKeyForPort] as string);
                        }
                        else
                        {
                            defaultPortNumber = 38080; // default port number
                        }
                    }
                    catch
                    {
                        defaultPortNumber = 38080; // default port number
                    }
                }

                return defaultPortNumber;
            }
        }
	}
}
