// Stand-in for the native C API of the DrabeTix extraction server (dscf_*). The engine is not
// rebuilt: the server keeps its state (initialized, created, loaded project) and checks the
// order of the calls as the engine does, and classifying an image writes an empty, crypted
// result document (no fields found). Return codes: 0 is success.
using System.IO;
using System.Text;

namespace BELRAVEL.Data.Provider.Converter.DrabeTix.Interop
{
	public static class API
	{
		private const int ErrorNotInitialized = 1, ErrorNoServer = 2, ErrorNoProject = 3, ErrorFileNotFound = 4;

		private static bool initialized;
		private static bool serverCreated;
		private static string project = string.Empty;
		private static int lastError;

		private static int Result(int rc) => lastError = rc;

		public static bool dscf_isInitialized() => initialized;

		public static int dscf_init(string registryKey, string binPath)
		{
			initialized = true;
			return Result(0);
		}

		public static int dscf_rpcCreateServer(string host, string port)
		{
			if (!initialized)
				return Result(ErrorNotInitialized);
			serverCreated = true;
			return Result(0);
		}

		public static int dscf_rpcDestroyServer()
		{
			if (!serverCreated)
				return Result(ErrorNoServer);
			serverCreated = false;
			project = string.Empty;
			return Result(0);
		}

		public static int dscf_loadProject(string projectFile, string tempDirectory)
		{
			if (!serverCreated)
				return Result(ErrorNoServer);
			if (!File.Exists(projectFile))
				return Result(ErrorFileNotFound);
			project = projectFile;
			return Result(0);
		}

		public static int dscf_unloadProject()
		{
			if (string.IsNullOrEmpty(project))
				return Result(ErrorNoProject);
			project = string.Empty;
			return Result(0);
		}

		public static int dscf_getProject(StringBuilder buffer, int capacity)
		{
			buffer.Clear();
			buffer.Append(project.Length < capacity ? project : project.Substring(0, capacity - 1));
			return Result(0);
		}

		/// <summary>Classifies the image file into the result file: an empty result document.</summary>
		public static int dscf_classifyXML(string imageFile, string resultFile)
		{
			if (!serverCreated)
				return Result(ErrorNoServer);
			if (string.IsNullOrEmpty(project))
				return Result(ErrorNoProject);
			if (!File.Exists(imageFile))
				return Result(ErrorFileNotFound);
			// The engine writes its results crypted, as the converter reads them.
			byte[] result = new UTF8Encoding(false).GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?><drabetix />");
			uint length = (uint)result.Length;
			File.WriteAllBytes(resultFile, BELRAVEL.Data.Crypt.Crypter.Crypt(new MemoryStream(result), ref length).ToArray());
			return Result(0);
		}

		public static void dscf_infoConnect(bool connect)
		{
		}

		public static void dscf_getErrorMessage(StringBuilder buffer, int capacity)
		{
			string[] messages = { "No error", "Extraction server not initialized", "No extraction server created", "No project loaded", "File not found" };
			buffer.Clear();
			buffer.Append(lastError >= 0 && lastError < messages.Length ? messages[lastError] : "Unknown error");
		}
	}
}
