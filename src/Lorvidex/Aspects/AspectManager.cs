/*
 * Creates and owns the collection of aspects. The constructor registers the manager itself, a
 * shared named selection scope and the container, runs the construction strategy, then resolves
 * every registered Aspect, registers each instance back into the container and collects it.
 * Startup runs the aspects in collection order. SelectedAspect reads from the shared scope and
 * writes through Aspect.IsSelected. Termination stops each aspect before the manager's own
 * teardown.
 */
using System.Collections.ObjectModel;
using Microsoft.Practices.Composite.Logging;
using Microsoft.Practices.Unity;
using Lorvidex.Data;

namespace Lorvidex.Aspects
{
	/// <seealso cref="Lorvidex.Data.ViewModel">
	/// </seealso>
	public class AspectManager : ViewModel
	{
		#region Initialize///////////////////////////////////////////////////////////////////////////

		public AspectManager(IUnityContainer services, ShellApplication parent)
			: base(services, parent)
		{
			this.Logger.Log(string.Format("{0} creating", this.GetType().FullName), Category.Debug, Priority.None);

			//
			// variables...
			//
			this.Aspects = new ObservableCollection<Aspect>();

			//
			// register (singletons and types)...
			//
			this.Services.RegisterInstance<AspectManager>(this);
			// The container-controlled lifetime makes this named scope a singleton for the
			// container. It is registered before any aspect is resolved below.
			this.Services.RegisterType<ISelectionScope, SelectionScope>("AspectSelectionScope", new ContainerControlledLifetimeManager());
			this.Services.RegisterInstance<IUnityContainer>(this.Services);

			//
			// construct and wait for an async construct...
			//
			this.ConstructionStrategy.DoConstruction(this);

			//
			// load all aspects...
			//
			foreach (var aspect in this.Services.ResolveAll<Aspect>())
			{
				// Unity's ResolveAll returns only named registrations. Each resolved aspect is
				// registered again under its concrete type and as a named Aspect keyed by its full
				// type name, so later resolves by either key return this same instance.
				this.Services.RegisterInstance(aspect.GetType(), aspect);
				this.Services.RegisterInstance<Aspect>(aspect.GetType().FullName, aspect);
				this.Aspects.Add(aspect);
			}

			// Constructed is set only after every aspect has been created and collected.
			this.State = ViewModelState.Constructed;

			this.Logger.Log(string.Format("{0} created", this.GetType().FullName), Category.Debug, Priority.None);
		}

		#endregion

		#region ViewModel-Methods////////////////////////////////////////////////////////////////////

		public void Startup()
		{
			// Aspects run in the order they were resolved and added in the constructor.
			foreach (var aspect in this.Aspects)
				aspect.Run();
		}

		#endregion

		#region ViewModel-Properties/////////////////////////////////////////////////////////////////

		public ObservableCollection<Aspect> Aspects
		{
			get;
			private set;
		}

		#endregion

		#region Selection////////////////////////////////////////////////////////////////////////////

		public Lorvidex.Data.ISelectionScope AspectSelectionScope
		{
			get
			{
				return this.Services.Resolve<ISelectionScope>("AspectSelectionScope");
			}
		}

		public Aspect SelectedAspect
		{
			get
			{
				// Returns null when nothing is selected or the selected item is not an Aspect.
				return this.AspectSelectionScope.SelectedItem as Aspect;
			}
			set
			{
				// Assigning null is ignored and does not clear the selection. A non-null value
				// goes through Aspect.IsSelected so the scope and the change notifications stay in
				// step.
				if (value != null)
					value.IsSelected = true;
			}
		}

		#endregion

		#region Overrides////////////////////////////////////////////////////////////////////////////
		
		protected override void OnActivated()
		{
			// Once the manager is ready, base activation is skipped.
			if (this.IsReady)
				return;
			base.OnActivated();
		}

		#endregion

		#region Methods///////////////////////////////////////////////////////////////////////////////

		protected override void OnTerminating()
		{
			//
			// cleanup...
			//

			foreach (var aspect in this.Aspects)
				aspect.Terminate();

			// Aspects are terminated first, and each one deselects itself, before the manager's
			// base and strategy teardown runs.
			this.Logger.Log(string.Format("{0} terminating", this.GetType().FullName), Category.Debug, Priority.None);

			base.OnTerminating();

			this.ConstructionStrategy.DoTerminating(this);

			this.Logger.Log(string.Format("{0} terminated", this.GetType().FullName), Category.Debug, Priority.None);
		}

		#endregion
	}
}
