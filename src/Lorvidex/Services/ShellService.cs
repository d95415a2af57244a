/*
 * Abstract base that lets subclasses supply the application's main window.
 */
using Microsoft.Practices.Unity;
using System.Windows;
using DalmeVia.Common;

using Microsoft.Practices.Composite.Logging;

namespace Lorvidex.Services
{
	public abstract class ShellService
	{
		public abstract Window Shell { get; }
	}
}
