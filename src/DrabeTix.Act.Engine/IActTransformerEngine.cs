/*
 * Transformer contract: configure it with settings, transform a data pool, read the monitor text
 * and dispose it.
 */
using System;
using DrabeTix.Data.Xml;

namespace DrabeTix.Act.Engine
{
    public interface IActTransformerEngine : IDisposable
    {
        void Configure(ParameterSerializer settings);

        void Transform(DataPool pool);

        string MonitorMessage { get; }
    }
}
