using System.Reflection;

// The training client's information dialog shows this assembly's copyright.
[assembly: AssemblyCopyright("Copyright © 2002-2018 AlraVia. All rights reserved.")]
