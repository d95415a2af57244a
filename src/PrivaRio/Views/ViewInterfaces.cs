/*
 * Enums for where a view is inserted and when it is initialized, an internal initialization hook
 * and a list-view update delegate.
 */
using System;

namespace AlraVia.Cafe.Views
{
	public enum InsertOrder
	{
		Sorted,
		Top,
		Bottom,
		Index
	}

	public enum InitViewMode
	{
		AfterConstructor,
		OnLoad
	}

	internal interface IViewInternal : IView
	{
		void	OnInitView(InitViewMode initViewMode);
	}

	public delegate void CafeListViewUpdateHandler(object sender, CafeListViewUpdateEventArgs e);
}
