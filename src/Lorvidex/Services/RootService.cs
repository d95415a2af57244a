/*
 * Gives WPF elements a way to find a container. An attached property can hold one on any element.
 * FindServices walks up the visual tree to the nearest element holding one, and falls back to the
 * static Instance.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;

using Microsoft.Practices.Unity;
using Microsoft.Practices.Composite.Logging;

namespace Lorvidex.Services
{
	public static class RootService
	{
		public static IUnityContainer Instance { get; set; }

		public static readonly DependencyProperty ServicesProperty = DependencyProperty.RegisterAttached("Services", typeof(IUnityContainer), typeof(RootService), new UIPropertyMetadata(null));

		public static IUnityContainer GetServices(DependencyObject obj)
		{
			return (IUnityContainer)obj.GetValue(ServicesProperty);
		}

		public static void SetServices(DependencyObject obj, IUnityContainer value)
		{
			obj.SetValue(ServicesProperty, value);
		}

		public static IUnityContainer FindServices(DependencyObject obj)
		{
			if (obj == null)
			{
				return Instance;
			}

			IUnityContainer services = GetServices(obj);
			if (services != null)
			{
				return services;
			}

			// Objects outside the visual tree (not Visual or Visual3D) have no visual parent to
			// climb to, so they fall back to Instance. Reaching the root gives a null parent,
			// which the recursion also maps to Instance.
			if (!(obj is Visual) && !(obj is Visual3D))
			{
				return Instance;
			}

			return FindServices(VisualTreeHelper.GetParent(obj));
		}
	}
}
