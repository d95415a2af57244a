/*
 * Read-only version details as strings: product, version, build, service pack, release, home path
 * and imaging.
 */
using System;

namespace Lorvidex.Services
{
    public interface IVersionMeta
    {
        string Product          { get;}
        string Version          { get; }
        string Build            { get; }
        string ServicePack      { get; }
        string Release          { get;}
        string HomePath         { get; }
        string Imaging          { get;}
    }
}
