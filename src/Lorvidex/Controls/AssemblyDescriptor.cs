namespace Lorvidex.Controls
{
    /// <summary>
    /// One loaded assembly as the error dialog lists it (written from its caller, ExceptionDetails,
    /// beside ModuleDescriptor): its file name, path and full name. An assembly built in memory
    /// has no file; its name stands for the file name and the path is empty.
    /// </summary>
    class AssemblyDescriptor
    {
        private readonly System.Reflection.Assembly assembly;

        public string FileName
        {
            get { return this.assembly.IsDynamic ? this.assembly.GetName().Name : System.IO.Path.GetFileName(this.assembly.Location); }
        }

        public string Path
        {
            get { return this.assembly.IsDynamic ? string.Empty : this.assembly.Location; }
        }

        public string Description
        {
            get { return this.assembly.FullName; }
        }

        public AssemblyDescriptor(System.Reflection.Assembly assembly)
        {
            this.assembly = assembly;
        }
    }
}
