/*
 * Unzips a project archive into a root folder, or into a subfolder named after the archive, and
 * returns that folder. For example, C:\in\Shop.zip with root C:\p and createProjectFolder true
 * extracts into C:\p\Shop; a missing archive throws FileNotFoundException.
 */
using System.IO;


namespace DrabeTix.Runtime.Deployment
{
	public class ManageDspProjects
	{
		#region Public Methods

    public string ImportProject(string file, string projectRoot, bool createProjectFolder)
    {
      if (!File.Exists(file))
      {
        throw new FileNotFoundException(file);
      }

      var projectFileWithoutExtension = Path.GetFileNameWithoutExtension(file);

      var destDirectory = projectRoot;

      if (createProjectFolder)
      {
        destDirectory = Path.Combine(destDirectory, projectFileWithoutExtension);
      }

      if (!Directory.Exists(destDirectory))
      {
        Directory.CreateDirectory(destDirectory);
      }

      Zipper zipper = new Zipper();
      zipper.UnzipToDirectory(file, destDirectory);

      return destDirectory;
    }
    #endregion
  }
}
