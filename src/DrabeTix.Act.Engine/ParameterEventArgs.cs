using System;

namespace DrabeTix.Act.Engine
{
    /// <summary>
    /// Tells the receivers of a parameter change which parts of the configuration changed and
    /// whether the engine computed its classifier for them.
    /// </summary>
    public class ParameterEventArgs : EventArgs
    {
        public bool EngineParameterChanged { get; set; }

        public bool ClassNamesChanged { get; set; }

        public bool ThresholdsChanged { get; set; }

        public bool ThresholdsResultSelected { get; set; }

        public bool ClassTreeChanged { get; set; }

        public bool ClassFilterChanged { get; set; }

        public bool ClassifierComputed { get; set; }
    }
}
