/*
 * Declares a public class with no members except an empty parameterless constructor.
 */
using System.Runtime.CompilerServices;

namespace XImagingDiag {
    public class EnvironmentFeatures

    {
        public EnvironmentFeatures() {
        }
    }
}
