/*
 * Caches engine projects under a SHA-1 hash of the XML-serialized field description, so requests
 * with identical settings reuse one PProject. GetOrCreateProject empties the cache whenever the
 * country changes. On a miss it builds a project through the creator type named by the
 * description's RsoProjectCreatorTypeAttribute, checks the license and the engine's requirements,
 * and stores the project. On a hit it reapplies runtime parameters to the cached project. The
 * single shared pool is reached through Instance and registers a handler that disposes it and
 * shuts the engine down when the process or app domain ends.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Serialization;
using DrabeTix.Diagnostics.Tracing;
using RecoStar;
using RecoStar.Runtime;

namespace RsoApi
{
	/// <summary>
	/// </summary>
	public class RsoProjectPool : IRsoProjectPool, IDisposable
	{
		#region Fields

		private static readonly ITrace trace = TraceManager.GetTracer(typeof(RsoProjectPool));

		/// <summary>
		/// Country of the projects currently in the pool. It starts empty, so the first request
		/// with a non-empty country clears the still-empty pool and records that country.
		/// </summary>
		private static string currentCountry = string.Empty;

		/// <summary>
		/// Timer for the most recent project creation; it is replaced on each creation and paused
		/// while the license loads.
		/// </summary>
		private static Stopwatch stopWatch = new Stopwatch();

		private static RsoProjectPool instance = null;

		private RsoProjectDictionary pool = new RsoProjectDictionary();

		#endregion Fields

		#region Constructors

		/// <summary>
		/// </summary>
		private RsoProjectPool()
		{
			// ProcessExit is used in the default app domain and DomainUnload in any other, so the
			// handler runs when the domain hosting the pool ends.
			if (AppDomain.CurrentDomain.IsDefaultAppDomain())
				AppDomain.CurrentDomain.ProcessExit += new EventHandler(RecostarTerminationHandler);
			else
				AppDomain.CurrentDomain.DomainUnload += new EventHandler(RecostarTerminationHandler);
		}

		#endregion Constructors

		#region Properties

		#region IRsoProjectPool Members

		/// <summary>
		/// </summary>
		public int MaxCount
		{
			get { return pool.MaxCount; }
			set { pool.MaxCount = value; }
		}

		/// <summary>
		/// </summary>
		public int Count
		{
			get { return pool.Count; }
		}

		/// <summary>
		/// </summary>
		public int CreatedCount
		{
			get { return pool.CreatedCount; }
		}

		/// <summary>
		/// </summary>
		public int DeletedCount
		{
			get { return pool.DeletedCount; }
		}

		#endregion IRsoProjectPool Members

		/// <summary>
		/// </summary>
		public Strategy Strategy
		{
			get { return pool.Strategy; }
			set { pool.Strategy = value; }
		}

		/// <summary>
		/// </summary>
		public static RsoProjectPool Instance
		{
			get
			{
				// Created lazily on first access; every later access returns the same pool.
				if (instance == null)
					instance = new RsoProjectPool();
				return instance;
			}
		}

		#endregion Properties

		#region Methods

		#region IRsoProjectPool Members

		/// <summary>
		/// </summary>
		/// <param name="fieldDescription"></param>
		/// <returns></returns>
		public RsoProjectInfo GetOrCreateProject(RsoFieldDescription fieldDescription)
		{
			return GetOrCreateProject(fieldDescription, true);
		}

		/// <summary>
		/// </summary>
		/// <param name="fieldDescription"></param>
		/// <param name="withInitialize"></param>
		/// <returns></returns>
		public RsoProjectInfo GetOrCreateProject(RsoFieldDescription fieldDescription, bool withInitialize)
		{
			// Projects keep the country that was set when they were built, so a change of country
			// drops every cached project before the lookup.
			if (currentCountry != fieldDescription.Country)
			{
				Clear();
				currentCountry = fieldDescription.Country;
			}

			RsoProjectInfo projectInfo = null;
			// Any difference in a serialized property gives a different key, and therefore a
			// separate project.
			string hash = CreateHash(fieldDescription);
			if (!pool.TryGetValue(hash, out projectInfo))
			{
				projectInfo = CreateProjectAndCheckRequirements(fieldDescription);
				// withInitialize only matters on this creation path; a cache hit ignores it.
				pool.AddProject(projectInfo, hash, withInitialize);
			}
			else
			{
				// A reused project first gets the current description's runtime settings from its
				// creator. Only then are its usage count and last-use time updated and the project
				// returned.
				SetRuntimeParameter(fieldDescription, projectInfo.Project);
				projectInfo.Use();

				trace.WriteFine("Using project: " + TraceProjectInfo(projectInfo));
			}

			return projectInfo;
		}

		/// <summary>
		/// </summary>
		public void Dispose()
		{
			Clear();
		}

		/// <summary>
		/// </summary>
		public void Clear()
		{
			// Shrinking the pool to a limit of zero entries removes every project.
			pool.ReduceProjectPool(0);
		}

		/// <summary>
		/// </summary>
		/// <param name="fieldDescription"></param>
		public void Remove(RsoFieldDescription fieldDescription)
		{
			string hash = CreateHash(fieldDescription);
			pool.RemoveProject(hash);
		}

		#endregion IRsoProjectPool Members

		/// <summary>
		/// </summary>
		/// <param name="projectInfo"></param>
		/// <returns></returns>
		internal static string TraceProjectInfo(RsoProjectInfo projectInfo)
		{
			return string.Format(
				"\nprojectinfo:\n  id={0} \n  type={1}\n  usage={2}\n  createdAt={3}\n  lastUsedAt={4}\n  creationTime={5}\n  totalWorkTime={6}\n  lastWorkTime={7}",
				projectInfo.Id,
				projectInfo.FieldDescriptionType.Name,
				projectInfo.Usage,
				projectInfo.CreatedAt,
				projectInfo.LastUsedAt,
				projectInfo.CreationTime,
				projectInfo.TotalWorkTime,
				projectInfo.LastWorkTime);
		}

		/// <summary>
		/// </summary>
		/// <returns></returns>
		internal static string TraceProjectPoolCounters()
		{
			RsoProjectPool projectPool = RsoProjectPool.Instance;
			return string.Format(
				"\nprojectPool:\n  maxsize={0}\n  entries={1}\n  created={2}\n  deleted={3}",
				projectPool.MaxCount,
				projectPool.Count,
				projectPool.CreatedCount,
				projectPool.DeletedCount);
		}

		/// <summary>
		/// </summary>
		/// <param name="fieldDescription"></param>
		/// <returns></returns>
		private static RsoProjectInfo CreateProjectAndCheckRequirements(RsoFieldDescription fieldDescription)
		{
			// License loading is not timed: CheckRequirements stops this watch around the load, so
			// CreationTime covers only building the project and checking its requirements.
			stopWatch = new Stopwatch();
			stopWatch.Start();

			RsoProjectInfo projectInfo = CreateProject(fieldDescription);
			try
			{
				CheckRequirements(projectInfo.Project, stopWatch);
			}
			catch
			{
				// The failed project is terminated and released and never reaches the pool; the
				// original exception propagates unchanged.
				projectInfo.Dispose();
				throw;
			}

			stopWatch.Stop();
			projectInfo.CreationTime = stopWatch.Elapsed;

			return projectInfo;
		}

		/// <summary>
		/// </summary>
		/// <param name="fieldDescription"></param>
		/// <returns></returns>
		private static RsoProjectInfo CreateProject(RsoFieldDescription fieldDescription)
		{
			RsoProjectCreatorTypeAttribute attrib
				= GetAttribute(fieldDescription.GetType(), typeof(RsoProjectCreatorTypeAttribute)) as RsoProjectCreatorTypeAttribute;
			if (attrib == null)
				throw new Exception("Creating PProject failed, RsoFieldDescription does not specify a RsoProjectCreatorTypeAttribute.");

			// A new creator is instantiated for each call through its parameterless constructor.
			// For RsoTextFieldDescription, the attribute names RsoTextProjectCreator.
			IRsoProjectCreator rsoProjectCreator = (IRsoProjectCreator)Activator.CreateInstance(attrib.Type, null);

			PProject project = rsoProjectCreator.CreateProject(fieldDescription);

			return new RsoProjectInfo(project, fieldDescription.GetType());
		}

		/// <summary>
		/// </summary>
		/// <param name="project"></param>
		/// <param name="stopWatch"></param>
		private static void CheckRequirements(PProject project, Stopwatch stopWatch)
		{
			// The license is loaded only when it is not already loaded, from a file in the
			// assembly's directory. A failed load throws with the engine's last error message
			// appended.
			if (!RSOLicense.IsLoaded)
			{
				stopWatch.Stop();

				if (!RSOLicense.LoadFromFile(Path.Combine(RsoHelper.GetAssemblyDir(), "str408.txt")))
					throw new Exception("Initialising RsoEngine failed: License is invalid. " + RsoMessageHandler.Instance.LastErrorMessage);

				stopWatch.Start();
			}

			// When a project's requirements fail, the engine's last error message becomes the
			// exception text.
			if (!project.CheckRequirements())
				throw new Exception(RsoMessageHandler.Instance.LastErrorMessage);
		}

		/// <summary>
		/// </summary>
		/// <param name="fieldDescription"></param>
		/// <param name="project"></param>
		private static void SetRuntimeParameter(RsoFieldDescription fieldDescription, PProject project)
		{
			RsoProjectCreatorTypeAttribute attrib
				= GetAttribute(fieldDescription.GetType(), typeof(RsoProjectCreatorTypeAttribute)) as RsoProjectCreatorTypeAttribute;
			if (attrib == null)
				throw new Exception("Creating PProject failed, RsoFieldDescription does not specify a RsoProjectCreatorTypeAttribute.");

			IRsoProjectCreator rsoProjectCreator = (IRsoProjectCreator)Activator.CreateInstance(attrib.Type, null);
			rsoProjectCreator.SetRuntimeParameter(fieldDescription, project);
		}

		/// <summary>
		/// </summary>
		/// <param name="objectType"></param>
		/// <param name="attributeType"></param>
		/// <returns></returns>
		private static Attribute GetAttribute(Type objectType, Type attributeType)
		{
			// Inherited attributes count, so a description subclass without its own attribute uses
			// its base class's creator. Only an exact type match is returned, and null when there
			// is none.
			Attribute[] customAttribs = (Attribute[])objectType.GetCustomAttributes(attributeType, true);
			foreach (Attribute attrib in customAttribs)
			{
				if (attrib.GetType() == attributeType)
					return attrib;
			}

			return null;
		}

		/// <summary>
		/// </summary>
		/// <param name="fieldDescription"></param>
		/// <returns></returns>
		private static string CreateHash(RsoFieldDescription fieldDescription)
		{
			string serializedFieldDescription = SerializeFieldDescription(fieldDescription);
			string hash = string.Empty;

			using (SHA1 sha1 = new SHA1CryptoServiceProvider())
			{
				// SHA-1 yields 20 bytes. BitConverter renders them as 20 two-digit hex groups
				// joined by dashes (59 characters), and removing the dashes leaves a 40-character
				// key.
				byte[] inputBytes = System.Text.Encoding.Default.GetBytes(serializedFieldDescription);
				hash = BitConverter.ToString(sha1.ComputeHash(inputBytes)).Replace("-", string.Empty);
			}

			return hash;
		}

		/// <summary>
		/// </summary>
		/// <param name="fieldDescription"></param>
		/// <returns></returns>
		private static string SerializeFieldDescription(RsoFieldDescription fieldDescription)
		{
			// Serializing with the runtime type puts the properties of derived descriptions into
			// the key, not just those of the base class.
			XmlSerializer serializer = new XmlSerializer(fieldDescription.GetType());
			using (StringWriter writer = new StringWriter())
			{
				serializer.Serialize(writer, fieldDescription);
				return writer.ToString();
			}
		}

		/// <summary>
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private static void RecostarTerminationHandler(object sender, EventArgs e)
		{
			// Disposes the pool, which terminates every cached project, before
			// GlobalFunctions.Shutdown is called.
			instance.Dispose();
			GlobalFunctions.Shutdown();
		}

		#endregion Methods
	}
}
