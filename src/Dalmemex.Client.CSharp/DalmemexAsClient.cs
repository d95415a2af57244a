using System;
using System.Runtime.InteropServices;
using log4net;

namespace Dalmemex.Client.CSharp
{
    /// <summary>
    /// Sample implementation for web service client for DALMEMEX
    /// </summary>
    [ComVisible(false)] 
    public class DalmemexAsClient : DalmemexClientBase 
   
    {

        /// <summary>
        /// No parameter constructor is provided, as this constructor should not happen
        /// </summary>
        /// <exception cref="DalmemexException" />
        public DalmemexAsClient() : base()
        { 
            // The parameterless constructor always throws, so an instance can only be built with a
            // server location.
            throw new DalmemexException("DalmemexAsClient must be constructed with parameters", DalmemexAsGlobals.DALMEMEX_INVALID_PARAMETER);
        }

        /// <summary> 
        /// Creates a client-side  DalmemexAuthenticationServer. Calling this method is ncessary prior
        /// the execution of a client </summary>
        /// <exception cref="Exception"></exception>
        public DalmemexAsClient(string strDALMEMEXAsWebServiceUrl) : base()
        {
            // The base parameterless constructor is used and the location is validated here; an
            // invalid location throws from the constructor.
            Create(strDALMEMEXAsWebServiceUrl);
        }

        /// <summary>
        /// Creates a client-side  DalmemexAuthenticationServer using DALMEMEX admin credentials. Calling this method is ncessary prior
        /// the execution of a client </summary>
        /// <exception cref="Exception"></exception>
        public DalmemexAsClient(string strDALMEMEXAsWebServiceUrl, string adminUserName, string adminPassword)
            : base()
        {
            // Location validation runs before the credentials are stored, so a bad location leaves
            // no credentials on a half-built object.
            Create(strDALMEMEXAsWebServiceUrl, adminUserName, adminPassword);
        }
    }
}
