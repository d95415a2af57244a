using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

// General Information about an assembly is controlled through the following 
// set of attributes. Change these attribute values to modify the information
// associated with an assembly.
[assembly: AssemblyTitle("StatisticsInfo")]
[assembly: AssemblyDescription("Enterprise Scan statistics module using xml data format")]
[assembly: AssemblyConfiguration("")]
[assembly: AssemblyTrademark("")]
[assembly: AssemblyCulture("")]

[assembly: AssemblyCompany("AlraVia Corporation")]
[assembly: AssemblyProduct("Scan Statistics Info")]
[assembly: AssemblyCopyright("Copyright © 2002-2018 AlraVia. All rights reserved.")]
[assembly: AssemblyVersion("22.2.0.0")]
[assembly: AssemblyFileVersion("22.1.0.0")]


//
// In order to sign your assembly you must specify a key to use. Refer to the 
// Microsoft .NET Framework documentation for more information on assembly signing.
//
// Use the attributes below to control which key is used for signing. 
//
// Notes: 
//   (*) If no key is specified, the assembly is not signed.
//   (*) Usually, KeyName refers to a key stored in the CryptoAPI key repository.
//       Use the CryptoAPI (CAPICOM) Key and Certificate Management Spy if you 
//       need to create a new key or import an existing one to your 
//       key repositories.
//   (*) Alternately, the key can be stored in the file AssemblyKey.snk. 
//       Generate this file using the utility sn.exe 
//   (*) KeyName will take precedence over KeyFile.

[assembly: AssemblyDelaySign(false)]
[assembly: AssemblyKeyFile("")]
[assembly: AssemblyKeyName("")]
