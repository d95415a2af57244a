/*
 * Wraps one engine PProject held in the project pool, together with bookkeeping: a GUID id per
 * instance, the field description type it was built for, creation and last-use timestamps, a usage
 * counter and timing values. The pool builds it, fills in CreationTime and calls Use on each cache
 * hit. Dispose terminates and releases the wrapped project.
 */
using System;
using System.Security.Cryptography;
using System.Xml.Serialization;
using DrabeTix.Diagnostics.Tracing;
using RecoStar;

namespace RsoApi
{
	/// <summary>
	/// </summary>
	public class RsoProjectInfo : IDisposable
	{
		#region Fields

		private string id;

		private PProject project;

		private Type fieldDescriptionType;

		private TimeSpan creationTime;

		private TimeSpan lastWorkTime;

		private TimeSpan totalWorkTime;

		private DateTime createdAt;

		private DateTime lastUsedAt;

		/// <summary>
		/// Starts at 1 because the constructor counts the creating request as the first use.
		/// </summary>
		private int usage;

		#endregion Fields

		#region Constructors

		/// <summary>
		/// </summary>
		/// <param name="project"></param>
		/// <param name="fieldDescriptionType"></param>
		public RsoProjectInfo(PProject project, Type fieldDescriptionType)
		{
			this.id = Guid.NewGuid().ToString();
			this.project = project;
			this.fieldDescriptionType = fieldDescriptionType;
			this.createdAt = DateTime.Now;
			this.lastUsedAt = this.createdAt;
			this.usage = 1;
		}

		#endregion Constructors

		#region Properties

		/// <summary>
		/// </summary>
		public string Id
		{
			get { return id; }
		}

		/// <summary>
		/// </summary>
		public PProject Project
		{
			get { return project; }
		}

		/// <summary>
		/// </summary>
		public Type FieldDescriptionType
		{
			get { return fieldDescriptionType; }
		}

		/// <summary>
		/// </summary>
		public DateTime CreatedAt
		{
			get { return createdAt; }
		}

		/// <summary>
		/// </summary>
		public DateTime LastUsedAt
		{
			get { return lastUsedAt; }
		}

		/// <summary>
		/// </summary>
		public TimeSpan CreationTime
		{
			get { return creationTime; }
			set { creationTime = value; }
		}

		/// <summary>
		/// </summary>
		public TimeSpan LastWorkTime
		{
			get { return lastWorkTime; }
			set { lastWorkTime = value; }
		}

		/// <summary>
		/// </summary>
		public TimeSpan TotalWorkTime
		{
			get { return totalWorkTime; }
			set { totalWorkTime = value; }
		}

		/// <summary>
		/// </summary>
		public int Usage
		{
			get { return usage; }
		}

		#endregion Properties

		#region Methods

		/// <summary>
		/// </summary>
		public void Use()
		{
			// Stops at int.MaxValue instead of wrapping to a negative count. For example, a
			// project that is created and then fetched twice from the pool reports Usage 3.
			if (usage < int.MaxValue)
				usage++;

			lastUsedAt = DateTime.Now;
		}

		/// <summary>
		/// </summary>
		public void Dispose()
		{
			// A null project is skipped; otherwise Term runs before Dispose, so the engine project
			// is terminated before its resources are released.
			if (project != null)
			{
				project.Term();
				project.Dispose();
			}
		}

		#endregion Methods
	}
}
