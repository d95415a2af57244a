using System.Reflection;

// The visual designer's information dialog shows this assembly's copyright.
[assembly: AssemblyCopyright("Copyright © 2002-2018 AlraVia. All rights reserved.")]
