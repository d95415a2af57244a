/*
 * A base for options that exposes its protected fields through virtual read-only properties, with
 * Value the only setter. The constructor sets the id to the concrete type's full name and the
 * source to user settings. It marks the option persistent and available, with no restart needed.
 * Text, Type and the form names stay null until a subclass sets them.
 */
namespace AlraVia.Cafe.Options
{
	using System;

	/// <summary>
	/// An implementation of a read only property type
	/// </summary>
	public abstract class AbstractOption : IOption
	{
		/// <summary>
		/// Incremented in each constructor and decremented in the finalizer, so it counts instances
		/// created and not yet finalized, not live references.
		/// </summary>
		public static int InstanceCount;

		protected string id;

		protected string text;

		protected object optionValue;

		protected OptionSource source;

		protected Type type;

		protected bool persistent;

		protected bool available;

		protected bool restartRequired;

		protected string formClassName;

		protected string formAssemblyName;

		public AbstractOption()
		{
			InstanceCount++;
			// GetType gives the runtime subclass, so an option of class A.B.MyOption gets the id
			// "A.B.MyOption".
			id = GetType().FullName;
			source = OptionSource.UserSettings;
			persistent = true;
			available = true;
			restartRequired = false;
		}

		/// <summary>
		/// Runs only when the garbage collector finalizes the instance, so InstanceCount falls some
		/// time after the last reference is gone.
		/// </summary>
		~AbstractOption()
		{
			InstanceCount--;
		}

		public virtual string Id
		{
			get
			{
				return id;
			}
		}

		public virtual string Text
		{
			get
			{
				return text;
			}
		}

		public virtual object Value
		{
			get
			{
				return optionValue;
			}
			set
			{
				optionValue = value;
			}
		}

		public virtual OptionSource Source
		{
			get
			{
				return source;
			}
		}

		public virtual Type Type
		{
			get
			{
				return type;
			}
		}

		public virtual bool Persistent
		{
			get
			{
				return persistent;
			}
		}

		public virtual bool Available
		{
			get
			{
				return available;
			}
		}

		public virtual bool RestartRequired
		{
			get
			{
				return restartRequired;
			}
		}

		public virtual string FormClassName
		{
			get
			{
				return formClassName;
			}
		}

		public virtual string FormAssemblyName
		{
			get
			{
				return formAssemblyName;
			}
		}
	}
}
