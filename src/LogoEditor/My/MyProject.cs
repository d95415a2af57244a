// The My.MyProject object of the logo editor (the application's information that its code reads
// through My.MyProject.Application.Info), which the compiler of its original language generated
// and which is not in the first commit.
namespace LogoEditor.My
{
	internal static class MyProject
	{
		internal static Microsoft.VisualBasic.ApplicationServices.ApplicationBase Application { get; } = new Microsoft.VisualBasic.ApplicationServices.ApplicationBase();
	}
}
