using System;
using DrabeTix.IdsKernel;
using Xunit;

namespace Enterprise.Tests
{
	public class IdsKernelTests
	{
		[Fact]
		public void KernelApplicationCreatesOperatorsThatTakeParametersAndWorkAsTheLogoEditorRunsThem()
		{
			// The logo editor's start: the kernel application, its operator library, a work item,
			// a result node and an operator made by the factory, then its parameters set and run.
			IApplication application = ApplicationManager.Application;
			application.ResourceDatabase.loadLibrary("DrabeTix.Extraction.Operator.ImagingAS");
			var input = (IImageWorkItem)application.FactoryDatabase.Create("ImageWorkItem");
			var results = (INode)application.FactoryDatabase.Create("Node");
			var despeckle = (IOperator)application.FactoryDatabase.Create("DespecleOperator");
			despeckle.init();

			((IInt)despeckle.Params["Width"]).Value = 2;
			((IInt)despeckle.Params["Height"]).Value = 3;
			input.ImgLibHandle = new IntPtr(4711);
			var output = (IImageWorkItem)despeckle.work(input, results);

			Assert.Equal(2, ((IInt)despeckle.Params["Width"]).Value);
			Assert.Equal(3, ((IInt)despeckle.Params["Height"]).Value);
			Assert.Equal(new IntPtr(4711), output.ImgLibHandle);
			Assert.Equal(1, despeckle.ParamCallCounter);
			Assert.Same(output, results.Children.At(output.Luid));
			output.Destroy();
			Assert.False(results.HasChildren);
			// A class that no loaded library registers is refused (the kernel application is one per
			// process, and the logo editor's test loads the logo library into it).
			Assert.Throws<DrabeTix.IdsKernel.Exceptions.Exception>(() => application.FactoryDatabase.Create("NoSuchOperator"));
		}
	}
}
