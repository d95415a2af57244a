/*
 * Finds the types in a folder's DLLs that carry a given attribute by loading each assembly
 * reflection-only, and supplies the file-name lists that decide which DLLs are skipped.
 * GetTypesFromLocation lists the DLLs, drops those with third-party name prefixes or on the
 * caller's ignore list, and passes each remaining path to GetTypesFromDLL. GetTypesFromDLL loads
 * that path reflection-only and hands the assembly to GetAttributes. GetAttributes hooks the
 * AppDomain's reflection-only resolve event while it reads types and attribute data, then unhooks
 * it, so the handler is attached only during one scan. Failures while loading or inspecting a
 * single assembly are swallowed, so a bad DLL adds nothing to the result instead of stopping the
 * scan. The guidance and module ignore lists each start from a fresh copy of the global list and
 * take their own group of DLLs back out of it so that group gets scanned.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using DrabeTix.Diagnostics.Tracing;

namespace DrabeTix.Runtime
{
    /// <summary>
    /// Holds no instance state; the only shared state it touches is the AppDomain-wide resolve
    /// event, which GetAttributes subscribes and unsubscribes around each assembly.
    /// </summary>
    public class AttributesManager
    {
        /// <summary>
        /// One tracer for the whole class, shared by all instances and used to log each DLL path
        /// before it is inspected.
        /// </summary>
        private static readonly ITrace trace = TraceManager.GetTracer(typeof(AttributesManager));

        /// <summary>
        /// Nothing to initialise, so any instance behaves the same as any other.
        /// </summary>
        public AttributesManager()
        {
        }

        /// <summary>
        /// This Method get all types out of the dlls in the given folder
        /// </summary>
        /// <param name="folder">The folder containing the dlls</param>
        /// <param name="attribute">The attribute the types are searching for</param>
        /// <param name="ignoreList">The file names of dlls that are not inspected</param>
        /// <returns>a typecollection containing AttributeItems</returns>
        public ArrayList GetTypesFromLocation(string folder, Type attribute, List<string> ignoreList)
        {
            // File names starting with any of these prefixes are skipped before the ignore list is
            // checked. The match is case-sensitive, so "System.Data.dll" and "TestService.dll" are
            // dropped, but a lowercase name such as "microsoft.sqlserver.smo.dll" passes this
            // filter and is only excluded if the ignore list names it.
            string[] thirdPartyProducts =
                {
                    "Microsoft",
                    "System",
                    "Google",
                    "Infragistics",
                    "Newtonsoft",
                    "PerpetuumSoft",
                    "Rebex",
                    "Bridge",
                    "Test"
                };

            // Takes only the top level of the folder; subfolders are not searched. The filename
            // prefix filter runs first, then the exact, case-sensitive file-name check against
            // ignoreList, so both filters compare the bare file name and never the full path. A
            // null ignoreList fails as soon as a file survives the prefix filter.
            string[] tet = Directory.GetFiles(folder, "*.dll");
            // exclude alle files that are not from drabeTix
            tet = tet.Where(x => !thirdPartyProducts.Any(y => Path.GetFileName(x).StartsWith(y))).ToArray();

            // exclude all files on the ignore list
            tet = tet.Where(x => !ignoreList.Contains(Path.GetFileName(x))).ToArray();


            // Untyped list that collects AttributeItem objects from every inspected DLL, in the
            // order the files were listed and then the order of their types.
            ArrayList typeCollection = new ArrayList();
            // Each surviving DLL is inspected independently; a DLL that fails to load only adds
            // nothing, because GetTypesFromDLL never throws for load or inspection errors.
            foreach (string item in tet)
            {
                // Logs the path before loading, so the last line in the trace identifies the DLL
                // being read if loading stalls.
                trace.WriteFinest(string.Format("Inspecting DLL {0} for attributes", item));
                // GetTypesFromDLL returns an empty list rather than null on failure, so AddRange
                // is always safe here.
                typeCollection.AddRange(GetTypesFromDLL(item, attribute));
            }

            // An empty folder, or one where every DLL is filtered out or carries no matching
            // attribute, gives an empty list rather than null.
            return typeCollection;
        }

        /// <summary>
        /// This Method get all types out of given Dll
        /// </summary>
        /// <param name="dll">The path and name of the dll</param>
        /// <param name="attribute">The attribute the types are searching for</param>
        /// <returns>a typecollection containing AttributeItems</returns>
        public ArrayList GetTypesFromDLL(string dll, Type attribute)
        {
            // AssemblyLoader may know a different location for this DLL; any result other than the
            // empty string, null included, replaces the path that was passed in.
            string resolvedAssemblyLocation = AssemblyLoader.Instance.FindAssembly(dll);
            // The empty string is the only value that keeps the original path.
            if (resolvedAssemblyLocation != string.Empty)
            {
                dll = resolvedAssemblyLocation;
            }

            // Stays empty if loading or inspection fails, which is how callers see a DLL that
            // could not be read.
            ArrayList attributes = new ArrayList();

            // The catch below swallows every exception, including a missing or non-.NET file, so
            // one bad DLL cannot stop a folder scan.
            try
            {
                // Reflection-only loading lets the metadata be read without running any of the
                // assembly's code; types from this context cannot be instantiated, which is why
                // GetAttributes reads attribute data instead of attribute objects.
                Assembly _assembely = Assembly.ReflectionOnlyLoadFrom(dll);
                // GetAttributes catches its own errors, so anything reaching the catch here comes
                // from the load step.
                attributes.AddRange(GetAttributes(_assembely, attribute));
            }
            catch
            {
            }

            // Returns the same list whether the load succeeded or not; only its contents differ.
            return attributes;
        }

        /// <summary>
        /// Returns one AttributeItem for each application of the requested attribute on each
        /// loadable type, so a type that carries the attribute twice yields two items. Only types
        /// are examined, not their members. Errors after some matches were found return those
        /// matches rather than an empty list.
        /// </summary>
        public ArrayList GetAttributes(Assembly assembly, Type attribute)
        {
            // Filled progressively, so the catch block can return whatever was collected before a
            // failure.
            ArrayList attributes = new ArrayList();

            // Outer try exists so the finally block always removes the resolve handler, even when
            // reading attribute data throws.
            try
            {
                // The reflection-only context does not resolve referenced assemblies by itself;
                // without this handler, loading types whose base types or attributes live in
                // another assembly would fail. It is attached before GetTypes because both
                // GetTypes and GetCustomAttributes can trigger resolution.
                AppDomain.CurrentDomain.ReflectionOnlyAssemblyResolve += CurrentDomain_ReflectionOnlyAssemblyResolve;

                // get all types of the assembly
                // suppress execution if a exception occurs
                Type[] types = null;
                // GetTypes throws when some types cannot be loaded, typically because a dependency
                // is missing; the inner catch keeps the types that did load.
                try
                {
                    // Returns every type defined in the assembly, nested and non-public types
                    // included.
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException tle)
                {
                    // In this exception's Types array, types that failed to load appear as null
                    // entries next to the ones that loaded, which is why the loop skips nulls.
                    types = tle.Types;
                }

                // Types may be an empty array for an assembly with no types, in which case the
                // list is returned empty.
                foreach (Type type in types)
                {
                    // Null entries come only from the ReflectionTypeLoadException path above;
                    // touching them would throw.
                    if (type == null)
                    {
                        continue;
                    }

                    // now we get all customAttributes of the given type and see if its as the one
                    // and given as Parameter
                    foreach (CustomAttributeData data in CustomAttributeData.GetCustomAttributes(type))
                    {
                        // Compares full type names as strings because the caller's attribute Type
                        // comes from the normal load context while data describes a
                        // reflection-only type, and the two Type objects would never be equal. As
                        // a result only the exact attribute type matches: an attribute derived
                        // from it has a different full name and is not reported, while an
                        // attribute with the same full name from another assembly is. For example,
                        // a type marked twice with an attribute allowing multiples gives two
                        // matches here.
                        if (attribute.FullName == data.Constructor.ReflectedType.FullName)
                        {
                            // attribute found
                            attributes.Add(new AttributeItem(type, data, data.Constructor.ReflectedType));
                        }
                    }
                }

                // Normal exit; the finally block still runs and detaches the handler.
                return attributes;
            }
            catch (Exception)
            {
                // Any failure while reading attribute data ends the scan of this assembly but
                // keeps the items already found.
                return attributes;
            }
            finally
            {
                // Detaching here keeps handlers from piling up on the AppDomain event across
                // calls, since each call attaches a fresh delegate to the same method.
                AppDomain.CurrentDomain.ReflectionOnlyAssemblyResolve -= CurrentDomain_ReflectionOnlyAssemblyResolve;
            }
        }

        /// <summary>
        /// <para>Resolve requests for assemblies in ReflectionOnlyContexts</para>
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        private Assembly CurrentDomain_ReflectionOnlyAssemblyResolve(object sender, ResolveEventArgs args)
        {
            // Runs for every dependency the reflection-only context cannot find while
            // GetAttributes is active.
            try
            {
                // The requested assembly's display name, which is all this handler uses; the
                // scanned folder is not consulted.
                string assemblyName = args.Name;
                // Loads the dependency reflection-only by name, so it is found only where the
                // runtime's normal name-based lookup would find it.
                return Assembly.ReflectionOnlyLoad(assemblyName);
            }
            catch
            {
                // Returning null tells the runtime the dependency is unresolved; the load failure
                // then surfaces in GetAttributes, which keeps whatever types did load.
                return null;
            }
        }

        /// <summary>
        /// For callers that want only the prefix filter; a new list is built on each read, so the
        /// caller may change it freely.
        /// </summary>
        public static List<string> EmptyIgnoreListe
        {
            get
            {
                // An empty list makes the ignore-list check in GetTypesFromLocation exclude
                // nothing.
                List<string> result = new List<string>();
                return result;
            }
        }

        /// <summary>
        /// Everything on the global list stays ignored except the guidance DLLs removed below, so a
        /// scan with this list reaches those guidance assemblies plus any DLL the global list never
        /// named.
        /// </summary>
        public static List<string> GuidanceIgnoreListe
        {
            get
            {
                // GlobalIgnoreList builds a new list on each read, so the removals below do not
                // affect other ignore lists or later reads.
                List<string> result = GlobalIgnoreList;

                // Each removal takes the name off the list so that DLL is scanned.
                // "DrabeTix.Runtime.Design.Guidance.FormExtraction.dll", the base Guidance,
                // GuidanceIF and Training DLLs are not removed and stay ignored.
                RemoveFromList(result, "DrabeTix.Runtime.Design.Guidance.Classification.dll");
                RemoveFromList(result, "DrabeTix.Runtime.Design.Guidance.Exception.dll");
                RemoveFromList(result, "DrabeTix.Runtime.Design.Guidance.FormularExtraction.dll");
                RemoveFromList(result, "DrabeTix.Runtime.Design.Guidance.Output.dll");
                RemoveFromList(result, "DrabeTix.Runtime.Design.Guidance.Separation.dll");
                RemoveFromList(result, "DrabeTix.Runtime.Design.Guidance.Empty.dll");
                // Removing a name the list does not contain has no effect, so this sequence is
                // safe to extend.
                RemoveFromList(result, "DrabeTix.Runtime.Design.Guidance.RDA.dll");

                // The list no longer holds the seven guidance names removed above.
                return result;
            }
        }

        /// <summary>
        /// List.Remove deletes only the first match, so the loop repeats until no copy remains,
        /// covering names that were added more than once.
        /// </summary>
        private static void RemoveFromList(List<string> list, string s)
        {
            // Exact, case-sensitive comparison, matching how GetTypesFromLocation checks file
            // names.
            while (list.Contains(s))
            {
                list.Remove(s);
            }
        }

        /// <summary>
        /// Same scheme as GuidanceIgnoreListe, but for module DLLs: the nineteen names below are
        /// removed from a fresh global list so those modules are scanned. Module DLLs on the global
        /// list but not removed here, such as the Design assemblies, Samples.OfficeTransformer and
        /// Separation, stay ignored.
        /// </summary>
        public static List<string> ModulesIgnoreListe
        {
            get
            {
                // A fresh global list on each read, so these removals never leak into
                // GuidanceIgnoreListe.
                List<string> result = GlobalIgnoreList;

                // Each name here appears once on the global list; removing it lets the scan
                // inspect that module.
                RemoveFromList(result, "DrabeTix.Modules.Act.dll");
                RemoveFromList(result, "DrabeTix.Modules.Act.SelfLearner.dll");
                RemoveFromList(result, "DrabeTix.Modules.Art.dll");
                RemoveFromList(result, "DrabeTix.Modules.Art.SelfLearner.dll");
                RemoveFromList(result, "DrabeTix.Modules.Base.dll");
                RemoveFromList(result, "DrabeTix.Modules.DataSet.dll");
                RemoveFromList(result, "DrabeTix.Modules.Error.dll");
                RemoveFromList(result, "DrabeTix.Modules.FileWriter.dll");
                RemoveFromList(result, "DrabeTix.Modules.PdfA.dll");
                RemoveFromList(result, "DrabeTix.Modules.RecoStar.dll");
                RemoveFromList(result, "DrabeTix.Modules.Reporting.dll");
                RemoveFromList(result, "DrabeTix.Modules.SampleModules.dll");
                RemoveFromList(result, "DrabeTix.Modules.SharepointWriter.dll");
                RemoveFromList(result, "DrabeTix.Modules.SnapMatch.dll");
                RemoveFromList(result, "DrabeTix.Modules.TifXmlWriter.dll");

                ////// new
                RemoveFromList(result, "DrabeTix.Modules.AlchemyWriter.dll");
                // Removal order does not matter; each call removes one independent name.
                RemoveFromList(result, "DrabeTix.Modules.RDA_ClassDispatcher.dll");
                RemoveFromList(result, "DrabeTix.Modules.DispatchWriter.dll");
                RemoveFromList(result, "DrabeTix.Modules.DispatchImporter.dll");
                
                // The returned list still contains every non-module entry of the global list.
                return result;
            }
        }

        /// <summary>
        /// Private base list of exact file names to skip; callers reach it only through the
        /// guidance and module lists, each of which takes its own group back out. It is rebuilt on
        /// every read, which lets those callers edit their copy without affecting each other.
        /// </summary>
        private static List<string> GlobalIgnoreList
        {
            get
            {
                // Names are matched against Path.GetFileName with a case-sensitive comparison, so
                // each entry must match the file's casing exactly.
                List<string> result = new List<string>();

                // Entries whose names also start with one of the prefixes in GetTypesFromLocation,
                // such as the Microsoft.Practices or PerpetuumSoft DLLs, are already skipped by
                // the prefix filter; listing them here only matters if this list is used
                // elsewhere.
                result.Add("AxInterop.SHDocVw.dll");
                result.Add("Lorvidex.DalmeVia.Advanced.DataProvider.Files.dll");
                result.Add("Lorvidex.DalmeVia.Advanced.DataProvider.Flow.dll");
                result.Add("Lorvidex.DalmeVia.Advanced.HotSpotBridge.dll");
                result.Add("Lorvidex.DalmeVia.Advanced.Infrastructure.dll");
                result.Add("Lorvidex.DalmeVia.Advanced.Infrastructure.Project.dll");
                result.Add("Lorvidex.DalmeVia.Advanced.Infrastructure.Resources.dll");
                result.Add("Lorvidex.DalmeVia.Advanced.Infrastructure.BELRAVEL.dll");
                result.Add("Lorvidex.DalmeVia.Advanced.Infrastructure.UserManagement.dll");
                result.Add("Lorvidex.DalmeVia.Advanced.Module.Analyse.dll");
                result.Add("Lorvidex.DalmeVia.Advanced.Module.Jobs.dll");
                result.Add("Lorvidex.DalmeVia.Advanced.Module.Monitoring.dll");
                result.Add("Lorvidex.DalmeVia.Advanced.Module.ProjectSetup.dll");
                result.Add("Lorvidex.DalmeVia.Advanced.Module.Reporting.dll");
                result.Add("Lorvidex.DalmeVia.Advanced.Module.Shell.dll");
                result.Add("Lorvidex.DalmeVia.Advanced.Module.StartPage.dll");
                result.Add("Lorvidex.DalmeVia.Advanced.Module.Tracing.dll");
                result.Add("Lorvidex.DalmeVia.Advanced.Module.UserManagment.dll");
                result.Add("Lorvidex.DalmeVia.Advanced.Module.Validation.dll");
                result.Add("Lorvidex.DalmeVia.Advanced.Module.Validation.NUnit.dll");
                result.Add("Lorvidex.DalmeVia.Advanced.BELRAVEL.dll");
                result.Add("CSXUtil.dll");
                result.Add("dataset370u.dll");
                result.Add("DevAge.Core.dll");
                result.Add("DevAge.Windows.Forms.dll");
                result.Add("diim370u.dll");
                result.Add("DrabeTix.ArtClient.dll");
                result.Add("DrabeTix.Cluster.dll");
                result.Add("DrabeTix.Cluster.Dummy.dll");
                result.Add("DrabeTix.Cluster.Extraction.dll");
                result.Add("DrabeTix.Cluster.Gui.dll");
                result.Add("DrabeTix.Cluster.LoadManaging.dll");
                result.Add("DrabeTix.Cluster.Tests.dll");
                result.Add("DrabeTix.Collections.dll");
                result.Add("DrabeTix.Common.AlchemyInterOp.dll");
                result.Add("DrabeTix.Common.Configuration.UI.dll");
                result.Add("DrabeTix.Common.Database.dll");
                result.Add("DrabeTix.Common.SqlConnect.dll");
                result.Add("DrabeTix.Data.Xml.DataSchemaConvert.dll");
                result.Add("DrabeTix.Data.Xml.Design.dll");
                result.Add("DrabeTix.Data.Xml.dll");
                result.Add("DrabeTix.Data.Xml.Examples.dll");
                result.Add("DrabeTix.Data.Xml.Norm.Design.dll");
                result.Add("DrabeTix.Data.Xml.Norm.dll");
                result.Add("DrabeTix.Data.Xml.Schema.Design.dll");
                result.Add("DrabeTix.Data.Xml.Tests.dll");
                result.Add("DrabeTix.Flow.CleanUpService.dll");
                result.Add("DrabeTix.Flow.Client.Admin.dll");
                result.Add("DrabeTix.Flow.Client.Designer.dll");
                result.Add("DrabeTix.Flow.Client.dll");
                result.Add("DrabeTix.Flow.Common.dll");
                result.Add("DrabeTix.Flow.Configuration.dll");
                result.Add("DrabeTix.Flow.ControlledServices.dll");
                result.Add("DrabeTix.Flow.Core.dll");
                result.Add("DrabeTix.Flow.DataPoolImporter.dll");
                result.Add("DrabeTix.Flow.DcsSolution.dll");
                result.Add("DrabeTix.Flow.FlowDesigner.dll");
                result.Add("DrabeTix.Flow.FlowService.dll");
                result.Add("DrabeTix.Flow.Installer.ConfigFiles.dll");
                result.Add("DrabeTix.Flow.Installer.dll");
                result.Add("DrabeTix.Flow.Installer.FlowDB.dll");
                result.Add("DrabeTix.Flow.Management.Defrag.dll");
                result.Add("DrabeTix.Flow.Management.dll");
                result.Add("DrabeTix.Flow.Net.dll");
                result.Add("DrabeTix.Flow.SchedulerService.dll");
                result.Add("DrabeTix.Flow.SchemaDesigner.dll");
                result.Add("DrabeTix.Flow.ServiceShell.dll");
                result.Add("DrabeTix.Ide.Broker.dll");
                result.Add("DrabeTix.Ide.Community.dll");
                result.Add("DrabeTix.Ide.dll");
                result.Add("DrabeTix.Ide.ExplorerBar.dll");
                result.Add("DrabeTix.Ide.Plugins.dll");
                result.Add("DrabeTix.Ide.WizardControl.dll");
                result.Add("DrabeTix.Ide.Workspace.dll");
                result.Add("DrabeTix.Ime.dll");
                result.Add("DrabeTix.Ime.Services.dll");
                result.Add("DrabeTix.LicenseProvider.dll");
                result.Add("DrabeTix.Licensing.dll");
                result.Add("DrabeTix.Measurement.dll");
                result.Add("DrabeTix.Measurement.IView.dll");
                result.Add("DrabeTix.Measurement.XYGraph.dll");
                result.Add("DrabeTix.Modules.Act.Design.dll");
                result.Add("DrabeTix.Modules.Act.dll");
                result.Add("DrabeTix.Modules.Act.SelfLearner.dll");
                result.Add("DrabeTix.Modules.AlchemyWriter.dll");
                result.Add("DrabeTix.Modules.Art.dll");
                result.Add("DrabeTix.Modules.Art.SelfLearner.dll");
                result.Add("DrabeTix.Modules.ArtClient.Design.dll");
                result.Add("DrabeTix.Modules.Base.dll");
                result.Add("DrabeTix.Modules.DataSet.dll");
                result.Add("DrabeTix.Modules.DispatchImporter.dll");
                result.Add("DrabeTix.Modules.DispatchWriter.dll");
                result.Add("DrabeTix.Modules.FileWriter.dll");
                result.Add("DrabeTix.Modules.PdfA.dll");
                result.Add("DrabeTix.Modules.RDA_ClassDispatcher.dll");
                result.Add("DrabeTix.Modules.Reporting.dll");
                result.Add("DrabeTix.Modules.SharepointWriter.dll");
                result.Add("DrabeTix.Modules.SnapMatch.Design.dll");
                result.Add("DrabeTix.Modules.SnapMatch.dll");
                result.Add("DrabeTix.Rules.DataTypeLocator.dll");
                result.Add("DrabeTix.Rules.OcrNorm.dll");
                result.Add("DrabeTix.Runtime.COM.dll");
                result.Add("DrabeTix.Runtime.Configuration.dll");
                result.Add("DrabeTix.Runtime.DataUnitAdapter.dll");
                result.Add("DrabeTix.Runtime.Deployment.dll");
                result.Add("DrabeTix.Runtime.Design.Cluster.dll");
                result.Add("DrabeTix.Runtime.Design.Common.dll");
                result.Add("DrabeTix.Runtime.Design.Diagnostics.dll");
                result.Add("DrabeTix.Runtime.Design.dll");
                result.Add("DrabeTix.Runtime.Design.Guidance.Classification.dll");
                result.Add("DrabeTix.Runtime.Design.Guidance.dll");
                result.Add("DrabeTix.Runtime.Design.Guidance.Empty.dll");
                result.Add("DrabeTix.Runtime.Design.Guidance.Exception.dll");
                result.Add("DrabeTix.Runtime.Design.Guidance.FormExtraction.dll");
                result.Add("DrabeTix.Runtime.Design.Guidance.FormularExtraction.dll");
                result.Add("DrabeTix.Runtime.Design.Guidance.GuidanceIF.dll");
                result.Add("DrabeTix.Runtime.Design.Guidance.Output.dll");
                result.Add("DrabeTix.Runtime.Design.Guidance.RDA.dll");
                result.Add("DrabeTix.Runtime.Design.Guidance.Separation.dll");
                result.Add("DrabeTix.Runtime.Design.Guidance.Training.dll");
                result.Add("DrabeTix.Runtime.Design.Ipx.dll");
                result.Add("DrabeTix.Runtime.Design.ModuleManagerPlugin.dll");
                result.Add("DrabeTix.Runtime.Design.PatchCode.dll");
                result.Add("DrabeTix.Runtime.Design.SitemapEditorGo.dll");
                result.Add("DrabeTix.Runtime.Design.ValidationViewer.dll");
                result.Add("DrabeTix.Runtime.Design.Wizard.dll");
                result.Add("DrabeTix.Runtime.DispatchAdapter.dll");
                result.Add("DrabeTix.Runtime.DispatchAdapter2.dll");
                result.Add("DrabeTix.Runtime.dll");
                result.Add("DrabeTix.Runtime.HotFolders.Common.dll");
                result.Add("DrabeTix.Runtime.HotFolders.Connectors.Filesystem.dll");
                result.Add("DrabeTix.Runtime.HotFolders.Connectors.FTP.dll");
                result.Add("DrabeTix.Runtime.HotFolders.Connectors.FtpProvider.dll");
                result.Add("DrabeTix.Runtime.HotFolders.Connectors.Mail.dll");
                result.Add("DrabeTix.Runtime.HotFolders.Connectors.MailProvider.dll");
                result.Add("DrabeTix.Runtime.HotFolders.Connectors.RightFax.dll");
                result.Add("DrabeTix.Runtime.HotFolders.Connectors.RightFaxProvider.dll");
                result.Add("DrabeTix.Runtime.HotFolders.Connectors.SharePoint.dll");
                result.Add("DrabeTix.Runtime.HotFolders.Connectors.SharePoint.XmlSerializers.dll");
                result.Add("DrabeTix.Runtime.HotFolders.DspRunner.dll");
                result.Add("DrabeTix.Runtime.HotFolders.Engine.dll");
                result.Add("DrabeTix.Runtime.HotFolders.Gui.dll");
                result.Add("DrabeTix.Runtime.HotFolders.Library.dll");
                result.Add("DrabeTix.Runtime.HotFolders.Statistics.dll");
                result.Add("DrabeTix.Runtime.Management.dll");
                result.Add("DrabeTix.Runtime.Server.dll");
                result.Add("DrabeTix.Runtime.TestSuite.Base.dll");
                result.Add("DrabeTix.Runtime.TestSuite.Comparer.dll");
                result.Add("DrabeTix.Runtime.TestSuite.dll");
                result.Add("DrabeTix.Runtime.TestSuite.DSPWorker.dll");
                result.Add("DrabeTix.Runtime.TestSuite.NUNIT.dll");
                result.Add("DrabeTix.Services.ControlledService.dll");
                result.Add("DrabeTix.Services.dll");
                result.Add("DrabeTix.Sharepoint.Adapter.dll");
                result.Add("DrabeTix.SnapMatch.Core.dll");
                result.Add("DrabeTix.SnapMatch.Design.dll");
                result.Add("DrabeTix.SnapMatch.Engine.dll");
                result.Add("DrabeTix.Stats.Api.dll");
                result.Add("DrabeTix.Stats.Classes.dll");
                result.Add("DrabeTix.Stats.Collectors.ProfessionalStandardReports.dll");
                result.Add("DrabeTix.Stats.Common.dll");
                result.Add("DrabeTix.Stats.Completeness.dll");
                result.Add("DrabeTix.Stats.Configuration.dll");
                result.Add("DrabeTix.Stats.CreateDatabase.dll");
                result.Add("DrabeTix.Stats.DatabaseDefinition.dll");
                result.Add("DrabeTix.Stats.Engine.dll");
                result.Add("DrabeTix.Stats.Gui.dll");
                result.Add("DrabeTix.Stats.Helper.dll");
                result.Add("DrabeTix.Stats.Measurement.dll");
                result.Add("DrabeTix.Stats.PlugInApi.dll");
                result.Add("DrabeTix.Stats.Viewer.dll");
                result.Add("DrabeTix.Stats.ViewerPlugin.ClientProductivity.dll");
                result.Add("DrabeTix.Stats.ViewerPlugin.Completeness.dll");
                result.Add("DrabeTix.Stats.ViewerPlugin.Hotfolder.dll");
                result.Add("DrabeTix.Stats.ViewerPlugin.Measurement.dll");
                result.Add("DrabeTix.Stats.ViewerPlugin.ProfessionalStandardReports.dll");
                result.Add("DrabeTix.Stats.ViewerPlugin.Recognition.dll");
                result.Add("DrabeTix.Stats.ViewerPlugin.TestCases.dll");
                result.Add("DrabeTix.Validation.ClientAdapter.dll");
                result.Add("DrabeTix.Validation.DataUnitAdapter.dll");
                result.Add("DrabeTix.Validation.SpinningValidation.dll");
                result.Add("dscf.dll");
                result.Add("dsnet370u.dll");
                result.Add("dsnetdipex370u.dll");
                result.Add("dsnetsrv370u.dll");
                result.Add("ICSharpCode.SharpZipLib.dll");
                result.Add("idskernel370u.dll");
                result.Add("Infragistics2.Documents.v7.3.dll");
                result.Add("Infragistics2.Excel.v7.3.dll");
                result.Add("Infragistics2.Shared.v7.3.dll");
                result.Add("Infragistics2.Win.AppStylistSupport.v7.3.dll");
                result.Add("Infragistics2.Win.Misc.v7.3.dll");
                result.Add("Infragistics2.Win.SupportDialogs.v7.3.dll");
                result.Add("Infragistics2.Win.UltraChart.v7.3.Design.dll");
                result.Add("Infragistics2.Win.UltraGauge.v7.3.Design.dll");
                result.Add("Infragistics2.Win.UltraWinCalcManager.v7.3.dll");
                result.Add("Infragistics2.Win.UltraWinCalcManager.v7.3.FormulaBuilder.dll");
                result.Add("Infragistics2.Win.UltraWinChart.v7.3.dll");
                result.Add("Infragistics2.Win.UltraWinDataSource.v7.3.dll");
                result.Add("Infragistics2.Win.UltraWinDock.v7.3.dll");
                result.Add("Infragistics2.Win.UltraWinEditors.v7.3.dll");
                result.Add("Infragistics2.Win.UltraWinExplorerBar.v7.3.dll");
                result.Add("Infragistics2.Win.UltraWinGauge.v7.3.dll");
                result.Add("Infragistics2.Win.UltraWinGrid.DocumentExport.v7.3.dll");
                result.Add("Infragistics2.Win.UltraWinGrid.ExcelExport.v7.3.dll");
                result.Add("Infragistics2.Win.UltraWinGrid.v7.3.dll");
                result.Add("Infragistics2.Win.UltraWinInkProvider.Ink17.v7.3.dll");
                result.Add("Infragistics2.Win.UltraWinInkProvider.v7.3.dll");
                result.Add("Infragistics2.Win.UltraWinListBar.v7.3.dll");
                result.Add("Infragistics2.Win.UltraWinListView.v7.3.dll");
                result.Add("Infragistics2.Win.UltraWinMaskedEdit.v7.3.dll");
                result.Add("Infragistics2.Win.UltraWinPrintPreviewDialog.v7.3.dll");
                result.Add("Infragistics2.Win.UltraWinSchedule.v7.3.dll");
                result.Add("Infragistics2.Win.UltraWinSpellChecker.v7.3.dll");
                result.Add("Infragistics2.Win.UltraWinStatusBar.v7.3.dll");
                result.Add("Infragistics2.Win.UltraWinTabbedMdi.v7.3.dll");
                result.Add("Infragistics2.Win.UltraWinTabControl.v7.3.dll");
                result.Add("Infragistics2.Win.UltraWinToolbars.v7.3.dll");
                result.Add("Infragistics2.Win.UltraWinTree.v7.3.dll");
                result.Add("Infragistics2.Win.v7.3.Design.dll");
                result.Add("Infragistics2.Win.v7.3.dll");
                result.Add("Interop.SHDocVw.dll");
                result.Add("Interop.VBA.dll");
                result.Add("log4net.dll");
                result.Add("microsoft.exceptionmessagebox.dll");
                result.Add("Microsoft.Practices.Composite.dll");
                result.Add("Microsoft.Practices.Composite.UnityExtensions.dll");
                result.Add("Microsoft.Practices.Composite.Wpf.dll");
                result.Add("Microsoft.Practices.ObjectBuilder2.dll");
                result.Add("Microsoft.Practices.Unity.Configuration.dll");
                result.Add("Microsoft.Practices.Unity.dll");
                result.Add("Microsoft.Practices.Unity.StaticFactory.dll");
                result.Add("microsoft.sqlserver.connectioninfo.dll");
                result.Add("microsoft.sqlserver.regsvrenum.dll");
                result.Add("microsoft.sqlserver.replication.dll");
                result.Add("microsoft.sqlserver.rmo.dll");
                result.Add("microsoft.sqlserver.servicebrokerenum.dll");
                result.Add("microsoft.sqlserver.smo.dll");
                result.Add("microsoft.sqlserver.smoenum.dll");
                result.Add("microsoft.sqlserver.sqlenum.dll");
                result.Add("microsoft.sqlserver.sstring.dll");
                result.Add("microsoft.sqlserver.wmienum.dll");
                result.Add("MSVBDPCA.dll");
                result.Add("msvcp71.dll");
                // The uppercase ".DLL" extension matters: this entry only excludes a file whose
                // name uses exactly that casing.
                result.Add("Northwoods.Go.DLL");
                result.Add("nunit.core.dll");
                result.Add("nunit.framework.dll");
                result.Add("NUnitActSelfLearn.dll");
                result.Add("NUnitArtSelfLearn.dll");
                result.Add("NUnitFunctionBase.dll");
                result.Add("NUnitFunctionTests.dll");
                result.Add("OcrFormat.dll");
                result.Add("pdflib_dotnet.dll");
                result.Add("PerpetuumSoft.Charts.dll");
                result.Add("PerpetuumSoft.Framework.Connectivity.dll");
                result.Add("PerpetuumSoft.Framework.dll");
                result.Add("PerpetuumSoft.Framework.Export.dll");
                result.Add("PerpetuumSoft.Framework.Model.dll");
                result.Add("PerpetuumSoft.Instrumentation.dll");
                result.Add("PerpetuumSoft.Olap.dll");
                result.Add("PerpetuumSoft.Reporting.dll");
                result.Add("PerpetuumSoft.Reporting.Export.Csv.dll");
                result.Add("PerpetuumSoft.Reporting.Export.Excel.dll");
                result.Add("PerpetuumSoft.Reporting.Export.ExcelXml.dll");
                result.Add("PerpetuumSoft.Reporting.Export.Html.dll");
                result.Add("PerpetuumSoft.Reporting.Export.Pdf.dll");
                result.Add("PerpetuumSoft.Reporting.Export.Rtf.dll");
                result.Add("PerpetuumSoft.Writers.Excel.dll");
                result.Add("PerpetuumSoft.Writers.Flash.dll");
                result.Add("PerpetuumSoft.Writers.Pdf.dll");
                result.Add("PerpetuumSoft.Writers.Svg.dll");
                result.Add("ProjectBase.dll");
                result.Add("Rebex.Mail.dll");
                result.Add("Rebex.Net.Ftp.dll");
                result.Add("Rebex.Net.Imap.dll");
                result.Add("Rebex.Net.Pop3.dll");
                result.Add("Rebex.Net.ProxySocket.dll");
                result.Add("Rebex.Net.SecureSocket.dll");
                result.Add("Rebex.Net.Smtp.dll");
                result.Add("Rebex.Security.dll");
                result.Add("SampleValidationClient.dll");
                result.Add("SampleValidationClient2.dll");
                result.Add("SampleValidationClient3.dll");
                result.Add("SourceGrid.dll");
                result.Add("SourceGrid.Extensions.dll");
                result.Add("TestService.dll");
                result.Add("XmlDiffPatch.dll");
                result.Add("XmlDiffPatch.View.dll");
                result.Add("cmbr13.dll");
                result.Add("cmct13.dll");
                result.Add("cmdw13.dll");
                result.Add("cmll13.dll");
                result.Add("cmll13sx.dll");
                result.Add("cmll13xl.dll");
                result.Add("cmls13.dll");
                result.Add("cmmx02.dll");
                result.Add("cmpr13.dll");
                result.Add("cmut13.dll");
                result.Add("CoreLab.Data.dll");
                result.Add("CoreLab.Oracle.dll");
                result.Add("CoreLab.UniDirect.dll");
                result.Add("cubr13.dll");
                result.Add("cuct13.dll");
                result.Add("cudw13.dll");
                result.Add("cull13.dll");
                result.Add("culs13.dll");
                result.Add("cupr13.dll");
                result.Add("cuut13.dll");
                result.Add("DrabeTix.Act.Core.dll");
                result.Add("DrabeTix.Act.Design.dll");
                result.Add("DrabeTix.Act.Engine.dll");
                result.Add("DrabeTix.Art.Engine.dll");
                result.Add("DrabeTix.Art.Engine.Interface.dll");
                result.Add("DrabeTix.Art.Kernel.dll");
                result.Add("DrabeTix.Art.Plugin.dll");
                result.Add("DrabeTix.Art.Repository.Conversion.dll");
                result.Add("DrabeTix.Art.Repository.dll");
                result.Add("DrabeTix.Art.Repository.Gui.dll");
                result.Add("DrabeTix.Art.TrainingAddIn.dll");
                result.Add("DrabeTix.Demo.Model.dll");
                result.Add("DrabeTix.Demo.Provider.Professional.dll");
                result.Add("DrabeTix.Demo.Validation.Automation.dll");
                result.Add("DrabeTix.Demo.Validation.dll");
                result.Add("DrabeTix.Demo.Workspace.dll");
                result.Add("DrabeTix.Diagnostics.Gatherer.dll");
                result.Add("DrabeTix.Diagnostics.Gatherer.FileAction.dll");
                result.Add("DrabeTix.Diagnostics.Gatherer.Licensing.dll");
                result.Add("DrabeTix.Diagnostics.Gatherer.Registry.dll");
                result.Add("DrabeTix.Diagnostics.Gatherer.SQLServerActions.dll");
                result.Add("DrabeTix.Diagnostics.Gatherer.ZipActions.dll");
                result.Add("DrabeTix.Diagnostics.GathererUI.dll");
                result.Add("DrabeTix.Diagnostics.Tracing.COM.dll");
                result.Add("DrabeTix.Diagnostics.Tracing.dll");
                result.Add("DrabeTix.Diagnostics.Tracing.Tests.dll");
                result.Add("DrabeTix.Extraction.Proxy.dll");
                result.Add("DrabeTix.Extraction.Result.dll");
                result.Add("DrabeTix.Extraction.Server.dll");
                result.Add("DrabeTix.Extraction.Server.Interface.dll");
                result.Add("DrabeTix.Modules.Error.dll");
                result.Add("DrabeTix.Modules.RecoStar.dll");
                result.Add("DrabeTix.Modules.SampleModules.dll");
                result.Add("DrabeTix.Modules.Samples.OfficeTransformer.dll");
                result.Add("DrabeTix.Modules.Separation.dll");
                result.Add("DrabeTix.Modules.TifXmlWriter.dll");
                result.Add("DrabeTix.Runtime.Configuration.Test.dll");
                result.Add("DrabeTix.Runtime.HotFolders.Connectors.InvoiceService.dll");
                result.Add("DrabeTix.Runtime.HotFolders.Connectors.PdfService.dll");
                result.Add("DrabeTix.Runtime.Server.Test.dll");
                result.Add("DrabeTix.Runtime.Test.dll");
                result.Add("DrabeTix.Validation.Infrastructure.Interface.dll");
                result.Add("DrabeTix.Validation.Infrastructure.Library.dll");
                result.Add("DrabeTix.Validation.Infrastructure.Presentation.dll");
                result.Add("DrabeTix.Validation.Model.dll");
                result.Add("DrabeTix.Validation.Model.Xml.dll");
                result.Add("DrabeTix.Validation.Repository.dll");
                result.Add("DrabeTix.Validation.Validators.dll");
                result.Add("DrabeTix.Validation.View.dll");
                result.Add("DrabeTix.Validation.View.Xml.dll");
                result.Add("DrabeTix.Validation.ViewModel.dll");
                result.Add("DrabeTix.Validation.ViewModel.Xml.dll");
                result.Add("img.dll");
                result.Add("Interop.Alchemy.dll");
                result.Add("Interop.CGKIMAGINGLib.dll");
                result.Add("Interop.DrabeTixDataset.dll");
                result.Add("Interop.DrabeTixValidation.dll");
                result.Add("Interop.DrabeTixValidationServices.dll");
                result.Add("Interop.LICMANLib.dll");
                result.Add("Interop.MSXML.dll");
                result.Add("Interop.MSXML2.dll");
                result.Add("Interop.NetFwTypeLib.dll");
                result.Add("Interop.RENRELORUniConv.dll");
                result.Add("ListLabel13JNI.dll");
                result.Add("listlabel13unicodeVS2005.dll");
                result.Add("ListLabel13VS2005.dll");
                result.Add("LMnsiproxy.dll");
                result.Add("Microsoft.Practices.CompositeUI.dll");
                result.Add("Microsoft.Practices.EnterpriseLibrary.Common.dll");
                result.Add("Microsoft.Practices.EnterpriseLibrary.ExceptionHandling.dll");
                result.Add("Microsoft.Practices.EnterpriseLibrary.ExceptionHandling.Logging.dll");
                result.Add("Microsoft.Practices.EnterpriseLibrary.Logging.dll");
                result.Add("Microsoft.Practices.EnterpriseLibrary.Validation.dll");
                result.Add("Microsoft.Practices.ObjectBuilder.dll");
                result.Add("RENRELORUniConv.dll");
                result.Add("rfwin32.dll");
                result.Add("BELRAVEL.Core.dll");
                result.Add("BELRAVEL.Data.Crypt.dll");
                result.Add("BELRAVEL.dll");
                result.Add("BELRAVEL.Imaging.dll");
                result.Add("BELRAVEL.Provider.dll");
                result.Add("BELRAVEL.Xml.dll");
                result.Add("SCSFContrib.CompositeUI.WPF.dll");
                result.Add("WPFToolkit.dll");

                ////------ Smoke
                result.Add("Bricks.dll");
                // This group is excluded like every other entry; none of these names is removed by
                // the guidance or module lists.
                result.Add("Bricks.RuntimeFramework.dll");
                result.Add("Castle.Core.dll");
                result.Add("Castle.DynamicProxy2.dll");
                result.Add("Core.dll");
                result.Add("OccTestNUnitBase.dll");
                result.Add("OccWhiteTests.dll");
                result.Add("White.NUnit.dll");
                result.Add("TestOccNUnit.dll");

                // These test-suite worker DLLs stay ignored in both derived lists as well.
                result.Add("DrabeTix.Runtime.TestSuite.IccWorker.dll");
                result.Add("DrabeTix.Runtime.TestSuite.OccWorker.dll");

                // Each read returns a new, independent list, so callers can remove entries without
                // changing what the next read returns.
                return result;
            }
        }
    }
}
