// Members that the files of this library call and that the first commit does not hold.
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Xml;
using Lannevia.Version;
using Microsoft.Win32;
using BELRAVEL.Data.Crypt;
using BELRAVEL.Features;

namespace BELRAVEL.Exceptions
{
	public partial class ExecutionAccessException
	{
		public ExecutionAccessException(StackTrace stackTrace)
			: base(string.Format(Crypter.LoadResourceString("Errors.InvalidAssemblyCall"), stackTrace))
		{
			m_StackTrace = stackTrace;
		}
	}

	public partial class FeatureCheckException
	{
		public FeatureCheckException(string featureSetName, string activeFeatureSet, object expectedValue, object gotValue)
		{
			m_FeatureSetName = featureSetName;
			m_ActiveFeatureSet = activeFeatureSet;
			m_ExpectedValue = expectedValue;
			m_GotValue = gotValue;
		}

		public override string Message => Details;
	}

	public partial class FeatureSetCheckException
	{
		public FeatureSetCheckException(string featureSetFromActivationKey, string activeFeatureSetName)
		{
			m_FeatureSetFromActivationKey = featureSetFromActivationKey;
			m_ActiveFeatureSetName = activeFeatureSetName;
		}

		public override string Message => Details;
	}
}

namespace BELRAVEL.Security
{
	public sealed partial class ActivationKey
	{
		/// <summary>The feature set carried in the key as a document; null when the key only names a set.</summary>
		public XmlDocument FeatureSetXml
		{
			get
			{
				string data = PlainFeatureSet;
				if (string.IsNullOrEmpty(data) || data[0] != '<')
					return null;
				XmlDocument document = new XmlDocument();
				document.LoadXml(data);
				return document;
			}
		}
	}
}

namespace BELRAVEL.Features
{
	public sealed partial class FeaturesManager
	{
		/// <summary>Adds the feature set of a definition file (*.fd).</summary>
		internal FeatureSet AddFeatureSet(string file)
		{
			XmlDocument document = new XmlDocument();
			document.Load(file);
			return AddFeatureSet(document);
		}
	}

	internal sealed partial class FeatureSetLoader
	{
		/// <summary>
		/// True when this library runs from the bin folder of the installation that the setup wrote
		/// to the registry, as BELRAVEL.Runtime.Platform decides it.
		/// </summary>
		private static bool IsAssemblyFromProduct
		{
			get
			{
				try
				{
					using (RegistryKey key = Registry.LocalMachine.OpenSubKey(string.Format("{0}Directories", Product.RegistrySDKPath)))
					{
						string installDir = key?.GetValue("InstallationPath") as string;
						if (string.IsNullOrEmpty(installDir) || !Directory.Exists(Path.Combine(installDir, "bin")))
							return false;
						return new Uri(Path.GetDirectoryName(typeof(FeatureSetLoader).Assembly.Location)) == new Uri(Path.Combine(installDir, "bin"));
					}
				}
				catch
				{
					return false;
				}
			}
		}
	}
}

namespace BELRAVEL.Setup
{
	public sealed partial class SetupAction
	{
		/// <summary>The install actions of the setup.</summary>
		private void Install()
		{
			MoveActivationKey();
		}
	}
}
