/*
 * Gives extensions access to training setup: extension loading, a temporary training folder, the
 * base path and a runtime proxy.
 */
using System.Collections;

namespace DrabeTix.Act.Design
{
    public interface IStartTraining
    {
        ArrayList LoadExtensions();
        string TempTrainingFolder { get;}
        DrabeTix.Act.Design.StartTraining.IRuntime runtimeProxy { get; }
        string BasePath { get; }
    }
}
