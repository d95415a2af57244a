/*
 * Abstract base for selectable view models owned by an AspectManager. An aspect does not store its
 * own selection state: IsSelected reads and writes a shared ISelectionScope resolved from the
 * container under the name "AspectSelectionScope". Setting IsSelected updates that scope, raises
 * property changes on the aspect and on the manager's SelectedAspect, and fires SelectionChanged
 * only when the value actually flipped. Construction and teardown are handed to
 * ConstructionStrategy. The manager starts an aspect through Run, which dispatches to the
 * overridable OnRunning.
 */
using System;
using Lorvidex.Data;
using Microsoft.Practices.Composite.Logging;
using Microsoft.Practices.Composite.Presentation.Commands;
using Microsoft.Practices.Unity;

namespace Lorvidex.Aspects
{
	/// <seealso cref="Lorvidex.Data.ViewModel">
	/// </seealso>
	/// <seealso cref="Lorvidex.Data.ISelectable">
	/// </seealso>
	public abstract class Aspect : ViewModel, ISelectable
	{
		#region ViewModel-Properties/////////////////////////////////////////////////////////////////

		#region Virtuals/////////////////////////////////////////////////////////////////////////////

		public abstract bool IsAccessible
		{
			get;
		}

		public virtual int Order
		{
			get
			{
				// Aspects that do not override this report the largest possible int, so any
				// ascending ordering by this value places them after those that do.
				return int.MaxValue;
			}
		}

		public virtual string IconPath
		{
			get
			{
				return "pack://application:,,,/Lorvidex.DalmeVia.Advanced.Infrastructure.ResourceCabinet;component/48/aspect_default.png";
			}
		}

		#endregion

		#region Abstracts////////////////////////////////////////////////////////////////////////////

		public abstract string Caption
		{
			get;
		}

		#endregion

		#region Directs//////////////////////////////////////////////////////////////////////////////

		public AspectManager Manager
		{
			get
			{
				// The constructor hands the manager to the base as parent, so this normally
				// returns it; it yields null if Parent is anything other than an AspectManager.
				return this.Parent as AspectManager;
			}
		}

		#endregion

		#endregion

		#region Initialize///////////////////////////////////////////////////////////////////////////

		public Aspect(IUnityContainer services, AspectManager manager)
			: base(services, manager)
		{
			
			// Runs after the base constructor, so Services and Parent are already set when the
			// strategy sees this aspect.
			this.ConstructionStrategy.DoConstruction(this);
		}

		#endregion

		#region Virtuals/////////////////////////////////////////////////////////////////////////////

		public virtual void OnRunning()
		{
		}

		#endregion

		#region Overrides////////////////////////////////////////////////////////////////////////////

		protected override void OnTerminating()
		{
			// Releases the selection in the shared scope before base termination and strategy
			// teardown; going through the setter also refreshes the manager's SelectedAspect.
			if (this.IsSelected)
			{
				this.IsSelected = false;
			}

			base.OnTerminating();

			this.ConstructionStrategy.DoTerminating(this);
		}

		#endregion

		#region Events///////////////////////////////////////////////////////////////////////////////

		public event EventHandler<EventArgs> SelectionChanged;
		
		/// <summary>
		/// Invoked only from the IsSelected setter, and only when the before and after values
		/// differ.
		/// </summary>
		protected virtual void OnSelectionChanged()
		{
			// only fire, if there is a delegate
			if (SelectionChanged != null)
				SelectionChanged(this, EventArgs.Empty);
		}

		#endregion

		#region ISelectable//////////////////////////////////////////////////////////////////////////

		public Lorvidex.Data.ISelectionScope SelectionScope
		{
			get
			{
				// AspectManager registers this name with ContainerControlledLifetimeManager, so
				// every aspect and the manager resolve one and the same scope instance.
				return this.Services.Resolve<ISelectionScope>("AspectSelectionScope");
			}
		}

		public bool IsSelected
		{
			get
			{
				// The scope decides selection; a null scope makes both getter and setter throw
				// NotSupportedException.
				ISelectionScope scope = this.SelectionScope;
				if (scope == null)
					throw new NotSupportedException();

				return scope.IsSelectedItem(this);
			}
			set
			{
				// The old value is captured first so a real transition can be detected; for
				// example, setting true on an aspect that is already selected leaves oldValue and
				// the new value both true, so no SelectionChanged event fires.
				bool oldValue = this.IsSelected;

				ISelectionScope scope = this.SelectionScope;
				if (scope == null)
					throw new NotSupportedException();

				// SelectItem and DeselectItem report whether the scope changed, and IsSelected is
				// announced only in that case.
				if (value ? scope.SelectItem(this) : scope.DeselectItem(this))
					this.SendPropertyChanged("IsSelected");

				//
				// update global switch...
				//
				this.Manager.SendPropertyChanged("SelectedAspect");

				if (oldValue != this.IsSelected)
					this.OnSelectionChanged();
			}
		}

		#endregion

		#region AspectManager-Methods/////////////////////////////////////////////////////////////////////

		internal void Run()
		{
			// Internal, so only code in this assembly, such as AspectManager.Startup, triggers
			// OnRunning.
			this.OnRunning();
		}

		#endregion
	}
}
