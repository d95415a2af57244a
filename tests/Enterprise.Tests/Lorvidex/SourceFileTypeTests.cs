using Lorvidex.Services;
using Microsoft.Practices.Unity;
using Xunit;

namespace Enterprise.Tests
{
	public class SourceFileTypeTests
	{
		[Fact]
		public void ASourceDirectoryTypedInTheDialogIsOfferedNextTime()
		{
			// As the shell registers it: one application configuration for the client.
			IUnityContainer services = new UnityContainer();
			services.RegisterType<ApplicationConfiguration, ApplicationConfiguration>(new ContainerControlledLifetimeManager());

			// The select-files dialog's OK writes the row's path as the type's previous value.
			new SourceFileType(services).PreviousValue = "/data/scans/in";

			SourceFileType next = new SourceFileType(services);
			Assert.Equal("/data/scans/in", next.InitialDirectory);
			Assert.Equal("/data/scans/in", next.PreviousValue);
		}
	}
}
