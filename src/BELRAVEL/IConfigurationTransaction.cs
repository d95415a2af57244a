/*
 * COM contract for a configuration transaction with Start, Apply and End steps, a notice that
 * saving is no longer possible, and event data carrying the configuration and a hint string.
 */
using System;
using System.Xml;
using System.Runtime.InteropServices;
using BELRAVEL.Data.Xml.Configuration;

namespace BELRAVEL {
    [ComVisible(true)]
    [Guid("4853939E-0C96-4bfc-B9AB-E6AF96D54F7C")]
    public interface IConfigurationTransaction {
	void Start(BELRAVEL.Data.Xml.Configuration.IConfiguration c);
	void Apply(BELRAVEL.Data.Xml.Configuration.IConfiguration c);
	void End(BELRAVEL.Data.Xml.Configuration.IConfiguration c);
	void SaveNotMorePossible(BELRAVEL.Data.Xml.Configuration.IConfiguration c, string h);
    }

    [ComVisible(true)]
    [Guid("A0E46C00-5D3F-43cc-BF13-C4132781BFEC")]
    public interface IConfigurationTransactionEventArgs {
	BELRAVEL.Data.Xml.Configuration.IConfiguration Configuration { get; }
	string Hint { get; }
    }
}
