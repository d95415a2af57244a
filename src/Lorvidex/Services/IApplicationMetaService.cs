/*
 * Application metadata: title, icon, name and an IVersionMeta version. Title and ApplicationTitle
 * are read-only.
 */
using System;

namespace Lorvidex.Services
{
    public interface IApplicationMetaService
    {
        string Title { get;}
        string Icon { get;set;}
        string ApplicationTitle { get; }
        string ApplicationName { get;set;}
        IVersionMeta Version { get;set;}
    }
}
