/*
 * Provides profile, model, layout, snapshot, temp-data, import and export operations over a
 * repository, plus document extraction and feedback learning, all through one lazily created
 * engine. Most public methods log and forward to the repository stored for the calling thread. The
 * profile-based methods first read the stored profile blob through get_profile_str, parse it, and
 * build a BobApplication with IESConfiguration. extract runs that application and then builds a
 * list of Content items: the serialized result, the layout id, and optionally fulltexts, image
 * data, rendered pages, ZUGFeRD attachments and PDF signatures. Every operation depends on
 * GetInstance having set the repository on the same thread beforehand.
 */
using System;
using IXRARIX.Base;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Xml;
using System.IO;
using System.Linq;
using System.Globalization;
using Normalization;
using GarviRio;
using Bob;
using System.Text;
using BobResult;
using PdfAccessories;
using DrabeTix.Diagnostics.Tracing;
using System.Web;

namespace IXRARIX.Runtime {
    /// <summary>
    /// Instances are created only through the Lazy field, so the private constructor, and its
    /// AssemblyResolve registration, run at most once per application domain.
    /// </summary>
    public class InformationExtractionEngineLocal : IInformationExtractionEngine {
        
        /// <summary>
        /// One tracer serves all instance and static members; the finest-level calls below are
        /// guarded by IsFinestEnabled so that long XML strings are built only when they will be
        /// written.
        /// </summary>
        private static readonly ITrace trace = TraceManager.GetTracer(typeof(IInformationExtractionEngine));
        
        /// <summary>
        /// Lazy&lt;T&gt; with its default thread-safe mode runs the factory once, even when several
        /// threads ask for the first instance at the same time.
        /// </summary>
        private static readonly Lazy<InformationExtractionEngineLocal> lazy = 
            new Lazy<InformationExtractionEngineLocal>(() => new InformationExtractionEngineLocal());

        /// <summary>
        /// Each thread sees its own value, so a thread that never called GetInstance sees null
        /// here. Operations must run on the thread that passed the repository.
        /// </summary>
        [ThreadStatic]
        private static Repository.IRepo myRepo;

        /// <param name="repo">To restrict to repo for op's the repo must be opend and 
        ///    the caller has to make sure the connection to the repo is closed 
        ///    after the engine operation completed.</param>
        public static InformationExtractionEngineLocal GetInstance(Repository.IRepo repo) {
            // The first access creates the engine and runs the constructor; later accesses return
            // that same object.
            InformationExtractionEngineLocal engine = lazy.Value;
            // The repository is held in a thread-static field and replaced on every call, so all
            // callers share the engine and each operation uses the repository last passed on its
            // own thread. The caller opens the repository before the operation and closes it afterwards.
            myRepo = repo;
            return engine;
        }

        private InformationExtractionEngineLocal() {
            // The handler stays attached for the life of the domain, and because the constructor
            // runs once it is attached only once.
            AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;

        }

        // Resolves assemblies from DSE\bin below the executing assembly's folder. Fallback: pluginsBob
        private static System.Reflection.Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args) {
            string assemblyToResolve = args.Name.Split(',')[0];

            // The base folder is the one holding the executing assembly, not the process working
            // directory.
            string binDir = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);

            string fileToLoad = Path.Combine(binDir, "DSE\\bin\\", assemblyToResolve + ".dll");
            string fileToLoadPluginsBob = Path.Combine(binDir, "pluginsBob\\", assemblyToResolve + ".dll");

            // DSE\bin is probed first, so a file present in both folders is loaded from DSE\bin.
            if (File.Exists(fileToLoad)) {
                return System.Reflection.Assembly.LoadFile(fileToLoad);
            }
            if (File.Exists(fileToLoadPluginsBob)) {
                return System.Reflection.Assembly.LoadFile(fileToLoadPluginsBob);
            }
            // Returning null tells the runtime this handler could not supply the assembly, so
            // loading fails unless another handler resolves it.
            return null;
        }

        public string get_profile_str(string profileID, string requestID) {
            trace.WriteFine("get_profile_str begin");
          
            // An empty blob counts as no profile, and the method then returns null; extract and
            // feedback turn that null into an exception.
            byte[] profile = myRepo.GetProfileBlob(profileID, requestID);
            if (profile.Length > 0) {
                // The bytes are parsed into an XmlDocument and returned as text, which callers
                // parse again with LoadXml.
                string profileStr = BaseHelper.ConvertToXml(profile).OuterXml;
                if (trace.IsFinestEnabled) {
                    trace.WriteFinest("get_profile_str returns: " + profileStr);
                }
                return profileStr;
            }
            return null;
        }

        public string get_profile_data(string profileID, string requestID) {
            trace.WriteFine("get_profile_data begin");
                    
            XmlDocument xmlDoc = new XmlDocument();
            // The result is only the string
            // <return_profile_data><profile_data>...</profile_data></return_profile_data>, so the
            // root element never needs to be attached to the document.
            XmlElement root = xmlDoc.CreateElement("return_profile_data");
            
            XmlNode profileNode = xmlDoc.CreateNode("element", "profile_data", "");
            // Base64 lets the raw blob travel as XML text whatever bytes it holds; an empty blob
            // yields an empty profile_data element.
            profileNode.InnerText = Convert.ToBase64String(myRepo.GetProfileBlob(profileID, requestID));
            root.AppendChild(profileNode);

            string profileNodeStr = root.OuterXml;
            if (trace.IsFinestEnabled) {
                trace.WriteFinest(string.Format("get_profile_data returns: " + profileNodeStr));
            }
            return profileNodeStr;
        }

        public string get_profile_model(string profileID, string requestID, string functionName) {
           
            trace.WriteFine("get_profile_model begin");

            // The application is built from the stored profile before any model cache is loaded.
            var app = GetBobApplication(profileID, requestID);
            string lastCacheDir = "";
            // The cache is loaded in Readonly state because this path only reads a model and saves
            // nothing back.
            myRepo.LoadModelCache(profileID, requestID, Repository.RepoCacheState.Readonly, lastCacheDir);

            string model = app.GetProfileModel(functionName);

            if (trace.IsFinestEnabled) {
                trace.WriteFinest(string.Format("get_profile_model returns: " + model));
            }
            return model;
        }
        
        public void set_profile_model(string profileID, string requestID, string modelData) {
          
            if (trace.IsFinestEnabled) {
                trace.WriteFinest($"set_profile_model profileID '{profileID}', requestID '{requestID}', modelData '{modelData}'");
            }

            BobApplication app = GetBobApplication(profileID, requestID);
            var doc = new XmlDocument();
            // A malformed modelData throws XmlException here, before the repository cache is
            // touched.
            doc.LoadXml(modelData);
            var newModelName = "";
            // The three steps run in this order: load a new cache, set the model into the
            // application, then save the cache under the same name.
            myRepo.LoadModelCache(profileID, requestID, Repository.RepoCacheState.CreateNew, newModelName);
            app.SetProfileModel(doc);
            BobApplication.SaveModelCache(myRepo, profileID, requestID, newModelName);
        }
        
        public void alter_profile(string profileID, string requestID, string profileData) {
            if (trace.IsFinestEnabled) {
                    trace.WriteFinest($"alter_profile profileID '{profileID}', requestID '{requestID}', profileData '{profileData}'");
            }
            // When no profile is stored, the method returns without changing anything and without
            // reporting it.
            var existingProfile = get_profile_str(profileID, requestID);
            if (!String.IsNullOrEmpty(existingProfile)) {
                var existingProfileDoc = new XmlDocument();
                existingProfileDoc.LoadXml(existingProfile);
                // The incoming XML uses alter_profile where a stored profile uses create_profile,
                // so it is renamed to be checked like a new profile. Replace changes every
                // occurrence in the string, including any in text values.
                profileData = profileData.Replace("alter_profile", "create_profile");
                var alteredProfileDoc = new XmlDocument();
                alteredProfileDoc.LoadXml(profileData);
                // scenario_id and scenario_version are taken from the stored profile and appended,
                // so an alteration keeps them. The stored profile must contain both elements,
                // since the first match is imported without a check.
                var scenario_id = alteredProfileDoc.ImportNode(existingProfileDoc.GetElementsByTagName("scenario_id")[0], true);
                var layout_id = alteredProfileDoc.ImportNode(existingProfileDoc.GetElementsByTagName("scenario_version")[0], true);
                alteredProfileDoc.DocumentElement.AppendChild(scenario_id);
                alteredProfileDoc.DocumentElement.AppendChild(layout_id);

                trace.WriteFinest(requestID + " - updating PROFILE " + profileID + " to: " + alteredProfileDoc.OuterXml);

                // Parameters are checked first and the update rules only if that passes; the first
                // non-empty message is thrown and nothing is stored.
                var error = IESConfiguration.CheckProfileParams(alteredProfileDoc);
                if (string.IsNullOrEmpty(error)) {
                    error = IESConfiguration.CheckProfileUpdate(existingProfileDoc, alteredProfileDoc);
                }
                if (string.IsNullOrEmpty(error)) {
                    // The stored blob is the UTF-8 text of the altered document, including the two
                    // copied elements.
                    myRepo.UpdateProfileBlob(profileID, requestID, Encoding.UTF8.GetBytes(alteredProfileDoc.OuterXml));
                    // Models of dropped fields are removed only for Local repositories; other
                    // repository types keep their models after the update.
                    if (myRepo.RepositoryType == Repository.RepositoryTypes.Local) {
                        DeleteRemovedFields(existingProfileDoc, alteredProfileDoc, profileID, requestID);
                    }
                } else {
                    throw new Exception(error);
                }
            }
        }

        public string[] get_all_profile_ids(string requestID) {
            trace.WriteFine("get_all_profile_ids begin");
            return myRepo.GetAllProfileIds(requestID);
        }

        public void reset_model_data(string profileID, string requestID, string[] layoutIDs) {
            trace.WriteFine($"reset_model_data profileID '{profileID}', requestID '{requestID}'");
           
            foreach (var layout in layoutIDs) {
                var modelId = layout;
                trace.WriteInfo("ResetModelsForLayout " + modelId);

                // A 32-character id is tried as a Guid without dashes and rewritten in dashed
                // form; "0123456789abcdef0123456789abcdef" becomes
                // "01234567-89ab-cdef-0123-456789abcdef". Any other length, or 32 characters that
                // do not parse, is passed to ResetLayout unchanged.
                if(modelId.Length == 32) {
                    try {
                        var guid = new Guid(modelId);
                        modelId = guid.ToString("D");
                    } catch (FormatException) {
                        // modelId is no guid - continue
                    }
                }

                myRepo.ResetLayout(profileID, requestID, modelId);
            }
        }

        public void remove_classes(string profileID, string requestID, string fieldName, string[] classesToRemove) {
            trace.WriteFine($"remove_classes profileID '{profileID}', requestID '{requestID}', fieldName '{fieldName}'");

            // An empty list returns before the profile is read; this also keeps classesToRemove[0]
            // in the warnings below in range.
            if(!classesToRemove.Any()) {
                return;
            }

            var profileStr = get_profile_str(profileID, requestID);
            if (!String.IsNullOrEmpty(profileStr)) {
                var doc = new XmlDocument();
                doc.LoadXml(profileStr);
                IESConfiguration config = new IESConfiguration();
                BobApplication app = config.Load(doc, new XmlDocument());

                // Names are compared with ordinal, case-sensitive equality. SingleOrDefault throws
                // InvalidOperationException when more than one function has the name.
                var function = app.BobFunctions.Where(x => x.Name == fieldName).SingleOrDefault();
                if (function == null) {
                    trace.WriteWarning($"Could not delete class {classesToRemove[0]} from function {fieldName}: Function not found");
                    return;
                }

                if (function is not ClassificationFunction classifier) {
                    trace.WriteWarning($"Could not delete class {classesToRemove[0]} from function {fieldName}: Function is not a ClassificationFunction");
                    return;
                }

                // The classes are removed from the classifier of the application loaded just above
                // from the stored profile.
                classifier.RemoveClasses(classesToRemove);       
            }
        }


        /// <summary>
        /// On profile update: removes the models of the fields that were removed from the profile.
        /// </summary>
        public void DeleteRemovedFields(XmlDocument profileDocExist, XmlDocument profileDocUpdate, string profileID, string requestID) {
            Profile profileExist = new();
            profileExist.FromXml(profileDocExist);

            Profile profileUpdate = new();
            profileUpdate.FromXml(profileDocUpdate);

            // Field names become function names: a custom field "Total" maps to "Custom_Total", a
            // standard one stays "Total". The set ignores case, so names differing only in case
            // collapse into one entry.
            HashSet<string> profileFieldIdsToBeRemoved = profileExist
                .GetRemovedFields(profileUpdate, true, false)
                .Select(f => f.Custom ? "Custom_" + f.Name : f.Name)
                .ToHashSet(StringComparer.OrdinalIgnoreCase);

            // The existing document is passed on purpose, because the removed fields and their
            // functions appear only in the old profile.
            RemoveFields(profileDocExist, profileID, requestID, profileFieldIdsToBeRemoved);
        }

        /// <summary>
        /// Remove fields from profile.
        /// </summary>
        /// <param name="profileFieldNames">Profile field names to remove from layout.</param>
        public void RemoveFields(string profileID, string requestID, params string[] profileFieldNames) {
            // The profile is read again from the repository, so this overload works on the stored
            // version.
            string profileStr = get_profile_str(profileID, requestID);
            Profile profile = new();
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(profileStr);
            profile.FromXml(xmlDoc);

            var profileFields = profile.GetAllProfileItems(true, true);
            // Requested names match profile fields ignoring case and are mapped like in
            // DeleteRemovedFields: asking for "total" finds a custom field "Total" and yields
            // "Custom_Total".
            HashSet<string> removedBobFunctions = profileFields
                .Where(f => profileFieldNames.Contains(f.Name, StringComparer.OrdinalIgnoreCase))
                .Select(f => f.Custom ? "Custom_" + f.Name : f.Name)
                .ToHashSet(StringComparer.OrdinalIgnoreCase);

            RemoveFields(xmlDoc, profileID, requestID, removedBobFunctions);
        }

        /// <summary>
        /// Remove fields from profile.
        /// </summary>
        /// <param name="removedBobFunctionNames">Names of the functions whose models are removed.</param>
        public void RemoveFields(XmlDocument profileXmlDoc, string profileID, string requestID, IEnumerable<string> removedBobFunctionNames) {
            IESConfiguration config = new IESConfiguration();
            // Function names are compared ignoring case under the current culture. Each matching
            // function contributes all of its ZENRATOR instance names.
            var removedZENRATORInstanceNames = config
                .Load(profileXmlDoc, new XmlDocument())
                .BobFunctions
                .Where(bf => removedBobFunctionNames.Contains(bf.Name, StringComparer.CurrentCultureIgnoreCase))
                .SelectMany(bf => bf.ZENRATORInstanceNames)
                .ToHashSet();

            // Every model id of the profile is processed, and for each one the cache is loaded,
            // the named models are deleted and the cache is saved under the same id.
            var modelIds = myRepo.GetAllModelIds(profileID, requestID);
            foreach (string modelId in modelIds) {
                var state = Repository.RepoCacheState.CreateNew;
                myRepo.LoadModelCache(profileID, requestID, state, modelId);
                // If no function matched, the name set is empty and each cache is still loaded and
                // saved again.
                ContSelfAdapt.RepoCache.DeleteModelsByNames(removedZENRATORInstanceNames);

                BobApplication.SaveModelCache(myRepo, profileID, requestID, modelId);
            }
        }

        public void create_profile(string profileID, string requestID, string profileStr) {
            trace.WriteFine("create_profile begin");

            if (trace.IsFinestEnabled) {
                trace.WriteFinest(string.Format("create_profile: ProfileStr for profile '{0}', request '{1}': '{2}'", profileID, requestID, profileStr));
            }
            var doc = new XmlDocument();
            doc.LoadXml(profileStr);
            trace.WriteFine(doc.OuterXml);
            // Validation comes before storing, so an invalid profile throws and leaves the
            // repository unchanged.
            var error = IESConfiguration.CheckProfileParams(doc);
            if (!string.IsNullOrEmpty(error)) {
                throw new Exception(error);
            }
            // The original string is stored as UTF-8, not the parsed document's OuterXml, so its
            // exact text is kept.
            myRepo.SetProfileBlob(profileID, requestID, Encoding.UTF8.GetBytes(profileStr));
        }
        
        public void delete_profile(string profileID, string requestID) {

            trace.WriteFine($"delete_profile profileID '{profileID}', requestID '{requestID}'");
            // Deletes only the profile blob; models, layouts and snapshots of the profile are not
            // touched by this call.
            myRepo.DeleteProfileBlob(profileID, requestID);
        }

        public void create_layouts(string profileID, string requestID, string layouts) {

            trace.WriteFine($"create_layouts profileID '{profileID}', requestID '{requestID}', layouts '{layouts}'");
            // The layouts string goes to the repository unparsed.
            myRepo.CreateLayoutIDs(profileID, requestID, layouts);
        }

        public string get_layouts(string profileID, string requestID, string[] layoutIds) {
            
            trace.WriteFine($"get_layouts profileID '{profileID}', requestID '{requestID}'");
            return myRepo.GetLayoutsAsXml(profileID, requestID, layoutIds);
        }

        public string get_snapshot_info(string profileID, string requestID) {
            
            trace.WriteFine($"get_snapshot_info profileID '{profileID}', requestID '{requestID}'");
            return myRepo.GetSnapShotInfo(profileID, requestID);
        }

        public void set_snapshot_data(string profileID, string requestID, string snapshotData) {

            trace.WriteFine($"set_snapshot_data profileID '{profileID}', requestID '{requestID}', snapshotData '{snapshotData}'");
            myRepo.SetSnapShotData(profileID, requestID, snapshotData);
        }

        public string get_snapshot_data(string profileID, string requestID, string[] modelIds) {

            trace.WriteFine($"get_snapshot_data profileID '{profileID}', requestID '{requestID}'");
            return myRepo.GetSnapShotData(profileID, requestID, modelIds);
        }

        public void delete_temp_data(string profileID, string sessionID, string requestID) {

            trace.WriteFine($"delete_temp_data profileID '{profileID}', sessionID '{sessionID}', requestID '{requestID}'");
            // The repository method takes sessionID first, so the argument order differs from this
            // method's signature.
            myRepo.DeleteTemp(sessionID, profileID, requestID);
        }

        public void delete_temp_by_date(string requestID, DateTime deleteBefore) {

            trace.WriteFine($"delete_temp_by_date requestID '{requestID}', deleteBefore '{deleteBefore.ToString()}'");
            // deleteBefore is passed through unchanged; the trace uses the current culture's date
            // format.
            myRepo.DeleteTempByDate(requestID, deleteBefore);
        }

        public void import_data(string profileId, string requestID, string dataFile) {
            myRepo.ImportData(profileId, requestID, dataFile);
        }

        public void export_data(string profileId, string requestID, string dataFile) {
            myRepo.ExportData(profileId, requestID, dataFile);
        }

        public Content[] extract(string profileID, string sessionID, string requestID, Content[] inputContents, string extractParams, bool compress) {
            // suppressSplitter defaults to 'false' to conserve legacy behaviour:
            return extract(profileID, sessionID, requestID, inputContents, extractParams, compress, suppressSplitter: false);
        }
       
        public Content[] extract(string profileID, string sessionID, string requestID, Content[] inputContents, string extractParams, bool compress, bool suppressSplitter) {
            // A null dseCacheDir is passed on to app.Extract.
            return extract(profileID, sessionID, requestID, inputContents, extractParams, compress, suppressSplitter, null);
        }

        public Content[] extract(string profileID, string sessionID, string requestID, Content[] inputContents, string extractParams, bool compress, bool suppressSplitter, string dseCacheDir) {
            
            trace.WriteFine($"extract profileID '{profileID}', sessionID '{sessionID}', requestID '{requestID}'");
            var outputContents = new List<Content>();
            try {

                // A missing or empty profile blob makes get_profile_str return null, which ends
                // the request here.
                string profileStr = get_profile_str(profileID, requestID);
                if (profileStr == null) {
                    throw new Exception("No Profile received - canceling extract request.");
                }

                if (trace.IsFinestEnabled) {
                    trace.WriteFinest($"extract: profileStr for profile '{profileID}', session '{sessionID}', request '{requestID}': '{profileStr}'");
                }

                XmlDocument doc = new XmlDocument();
                doc.LoadXml(profileStr);

                XmlDocument extractParamsXMLrepresentation = new XmlDocument();
                // A null extractParams leaves an empty document, so every parameter falls back to
                // its default: include_fulltext false, include_image_data true, render_pages
                // false.
                if (extractParams != null) {
                    extractParamsXMLrepresentation.LoadXml(extractParams);
                    if (trace.IsFinestEnabled) {
                        trace.WriteFinest($"extract: extractParams for profile '{profileID}', session '{sessionID}', request '{requestID}': '{extractParams}'");
                    }
                }

                IESConfiguration config = new IESConfiguration();
                // The using block disposes the application after the output list is built,
                // including on the return inside it.
                using (BobApplication app = config.Load(doc, extractParamsXMLrepresentation)) {
                    bool includeFulltext = BaseHelper.ReadXmlParamBool("include_fulltext", false, extractParamsXMLrepresentation);
                    bool includeImageData = BaseHelper.ReadXmlParamBool("include_image_data", true, extractParamsXMLrepresentation);
                    trace.WriteFine("Configuration param 'include_fulltext' has value: " + includeFulltext.ToString());
                    trace.WriteFine("Configuration param 'include_image_data' has value: " + includeImageData.ToString());
                    // The splitter flag is inverted here, so suppressSplitter true asks Extract
                    // not to split.
                    var extractionResult = app.Extract(inputContents, myRepo, profileID, sessionID, requestID, extractParamsXMLrepresentation, !suppressSplitter, dseCacheDir);

                    // Only the dictionary values are serialized, in the dictionary's enumeration
                    // order.
                    var results = extractionResult.BobResultDict.Select(x => x.Value).ToArray();
                    XmlDocument resultDoc = BaseHelper.Serialize(new BobCloudResult(results, "ExtractionResult"), true);
                    BaseHelper.AddResultFile(outputContents, resultDoc, "extractionResult", "extractionResult", compress);
                    // The template found by the extraction is reported as the layout id.
                    ExportLayoutId(extractionResult.Template, outputContents, compress);

                    // The cache folder of the last extraction is where the rendering, attachment
                    // and signature steps look for their files.
                    var itemCacheDir = app.LastCacheDir;
                    XmlDocument[] fulltextDocuments = new XmlDocument[0];
                    // Fulltexts are also fetched when only image data is wanted, because image
                    // data and page rotations are read from them.
                    if (includeFulltext || includeImageData) {
                        fulltextDocuments = app.GetAllFulltexts();
                    }
                    if (includeFulltext) {
                        AddFulltexts(inputContents, compress, suppressSplitter, outputContents, fulltextDocuments);
                    }
                    
                    // This runs even when image data is not requested, because it also yields the
                    // page rotations for rendering. With both flags false the array is empty, so
                    // the document is null and the rotations are empty.
                    var imageDataDoc = AddImageData(fulltextDocuments, out var pageRotations);
                    if (includeImageData && imageDataDoc != null) {
                        BaseHelper.AddResultFile(outputContents, imageDataDoc, "imageData", "imageData", compress);
                    }
                    var renderPages = BaseHelper.ReadXmlParamBool("render_pages", false, extractParamsXMLrepresentation);
                    trace.WriteFine("IESRuntime Configuration param 'render_pages' has value: " + renderPages.ToString());
                    if(renderPages){
                        // AddWebImages builds a new list when images are added, so its result must
                        // replace outputContents.
                        outputContents = AddWebImages(inputContents, pageRotations, outputContents, itemCacheDir);
                    }
                   
                    // attachment elements anywhere in the parameters switch on ZUGFeRD handling;
                    // without them the step is skipped.
                    XmlNodeList nodeList = extractParamsXMLrepresentation.GetElementsByTagName("attachment");
                    if (nodeList.Count > 0) {
                        AddZugferdContent(inputContents, compress, outputContents, itemCacheDir, nodeList);
                    }
                    else {
                        trace.WriteInfo("No configuration for attachment handling found.");
                    }

                    // Signature extraction is always attempted; it does nothing unless the first
                    // input is a PDF.
                    AddSignaturesContent(inputContents, compress, outputContents, itemCacheDir);
                 
                    return outputContents.ToArray();
                }

            } catch (Exception e) {
                trace.WriteError(e.ToString());
                // The error is logged and rethrown with its original stack trace.
                throw;
            }
        }

        private static void ExportLayoutId(string layoutId, List<Content> outputContents, bool compress) {
            if (string.IsNullOrEmpty(layoutId)) {
                // No layout determined: use the empty Guid.
                var emptyGuid = Guid.Empty.ToString();
                layoutId = emptyGuid;
            }
            // Remove dashes.
            layoutId = layoutId.Replace("-", "");
            XmlDocument document = new XmlDocument();
            XmlNode node = document.CreateElement("layout_id");
            node.InnerText = layoutId;
            document.AppendChild(node);
            BaseHelper.AddResultFile(outputContents, document, "layoutId", "layoutId", compress);
        }
        
        private List<Content> AddWebImages(Content[] inputContents, int[] pageRotations, List<Content> outputContents, string itemCacheDir) {
            
            trace.WriteFine("IESRuntime triggering renderPages functionality");
            var index = 0;
            DirectoryInfo cacheDir = new DirectoryInfo(itemCacheDir);
            trace.WriteFinest("IESRuntime does '" + itemCacheDir + "' exists: " + cacheDir.Exists.ToString());
            trace.WriteFinest("Filename used for image selection: '" + inputContents[0].FileName + "'");
            // Page images are found by the first input's name: input "scan.pdf" searches
            // "scan_*.tif" at the top level of the cache folder, which also matches files like
            // "scan_1.ref.tif".
            FileInfo[] idFiles = cacheDir.GetFiles((Path.GetFileNameWithoutExtension(inputContents[0].FileName) + "_*.tif"), SearchOption.TopDirectoryOnly);
            // The array holds half the matches, which expects each page image to have one .ref.tif
            // partner in the folder.
            Content[] splittedTifs = new Content[idFiles.Length/2];
            foreach (FileInfo fileInfo in idFiles) {
                // .ref.tif files are skipped, so only the page images are loaded and rendered.
                if(!fileInfo.FullName.EndsWith(".ref.tif")){
                    Content splittedImage = new Content {
                        FileName = Path.GetFileName(fileInfo.Name),
                        MimeType = MimeMapping.GetMimeMapping(fileInfo.FullName),
                        BinaryData = File.ReadAllBytes(fileInfo.FullName)
                    };
                    splittedTifs[index] = splittedImage;                     
                    index +=1;
                }
    
            }

            if (splittedTifs != null) {
                if (splittedTifs.Length >= 1) {
                    trace.WriteFinest("IESRuntime no of splitted tifs found: " + splittedTifs.Length);
                    // Rotations are matched to images by position, so the file order here decides
                    // which rotation each page gets.
                    Content[] webImages = create_web_images(splittedTifs, pageRotations, itemCacheDir);
                    if (webImages != null) {
                        if (webImages.Length >= 1) {
                            trace.WriteFine("IESRuntime no of web images converted: " + webImages.Length);
                            // Rendered pages and thumbnails are appended after all earlier output
                            // items.
                            outputContents = Enumerable.Concat(outputContents, webImages).ToList();

                        } else {
                            trace.WriteFine("IESRuntime webImages NOT available!");
                        }
                    }
                } else {
                    trace.WriteFine("IESRuntime no splitted tifs available!");
                }
            } else {
                trace.WriteFine("IESRuntime splitted tifs NOT found!");
            }
           
            return outputContents;
        }


        private static void AddFulltexts(Content[] inputContents, bool compress, bool suppressSplitter, List<Content> outputContents, XmlDocument[] fulltextDocuments) {
            trace.WriteFine("No. of fulltext pages extracted: " + fulltextDocuments.Length);
            // pageNo also advances for null documents, so names follow array position: [a, null,
            // b] gives extractionFulltext1 and extractionFulltext3.
            int pageNo = 1;
            foreach (XmlDocument fulltextDoc in fulltextDocuments) {
                if (fulltextDoc != null) {
                    var identifier = "extractionFulltext" + pageNo.ToString();
                    if (suppressSplitter) {
                        // If the splitter has been suppressed, the fulltext document names correspond to the
                        // input content names because for each input content there is only one page extracted.
                        identifier = inputContents[pageNo - 1].Name;
                    }
                    BaseHelper.AddResultFile(outputContents, fulltextDoc, identifier, "extractionFulltext", compress);
                    trace.WriteFinest("add fulltext xml for page no. " + pageNo + " having identifier " + identifier);
                } else {
                    trace.WriteFinest("fulltext xml is NULL for page no. " + pageNo);
                }
                pageNo += 1;
            }
        }

        private static XmlDocument AddImageData(XmlDocument[] fulltextDocuments, out int[] pageRotations) {
            pageRotations = Array.Empty<int>();
            // Image data is built only when no fulltext is null; one null page returns null and
            // leaves the rotations empty. An empty array passes All but fails Any below, so it
            // also returns null.
            if (fulltextDocuments.All(x => x != null)) {
                pageRotations = new int[fulltextDocuments.Length];
                XmlNode[] imageInfoNodes = new XmlNode[fulltextDocuments.Length];
                for (int i = 0; i < imageInfoNodes.Length; i++) {
                    // The node is imported below without a null check, so each fulltext is
                    // expected to contain /drabetix/image.
                    imageInfoNodes[i] = fulltextDocuments[i].SelectSingleNode("/drabetix/image");
                    // Each page's rotation sits at the same index as its fulltext, which is how
                    // rendering pairs them later.
                    pageRotations[i] = ReadPageRotation(fulltextDocuments[i]);
                }
                trace.WriteFine("No of image info data nodes: " + imageInfoNodes.Length);
                if (imageInfoNodes.Any()) {
                    XmlDocument imageDataDoc = new XmlDocument();
                    // The image nodes of all pages are copied in page order under one image_set
                    // element.
                    XmlNode imgNode = imageDataDoc.CreateNode(XmlNodeType.Element, "image_set", "");

                    foreach (XmlNode imgInfoNode in imageInfoNodes) {
                        XmlNode imported = imageDataDoc.ImportNode(imgInfoNode, true);
                        imgNode.AppendChild(imported);
                    }

                    imageDataDoc.AppendChild(imgNode);
                    trace.WriteFinest("image data content: " + imageDataDoc.InnerXml);
                    return imageDataDoc;
                }
            }
            return null;
        }

        private static int ReadPageRotation(XmlNode docNode)
        {
            // An integer orientation value wins; otherwise the rotation is derived from the image
            // matrix.
            var orientationNode = docNode.SelectSingleNode("drabetix/result/image/orientation");
            if (orientationNode != null
                && int.TryParse(orientationNode.InnerText, out int orientation))
            {
                return orientation;
            }

            XmlNode node = docNode.SelectSingleNode("drabetix/image");
            string r1c1 = node?.SelectSingleNode("matrix_r1_c1")?.InnerText;
            string r1c2 = node?.SelectSingleNode("matrix_r1_c2")?.InnerText;
            string r2c1 = node?.SelectSingleNode("matrix_r2_c1")?.InnerText;
            string r2c2 = node?.SelectSingleNode("matrix_r2_c2")?.InnerText;
            // All four matrix values must parse with the invariant culture; if any is missing or
            // unparsable the page counts as 0.
            if (decimal.TryParse(r1c1, NumberStyles.Float, CultureInfo.InvariantCulture, out var r1c1val) &&
                decimal.TryParse(r1c2, NumberStyles.Float, CultureInfo.InvariantCulture, out var r1c2val) &&
                decimal.TryParse(r2c1, NumberStyles.Float, CultureInfo.InvariantCulture, out var r2c1val) &&
                decimal.TryParse(r2c2, NumberStyles.Float, CultureInfo.InvariantCulture, out var r2c2val)) {
                // Decimal comparison ignores trailing zeros, so "0.0" and "-1.00" match. Matrix
                // rows (0, -1), (1, 0) give 90, (-1, 0), (0, -1) give 180, and (0, 1), (-1, 0)
                // give 270; any other matrix gives 0.
                if (r1c1val == decimal.Zero && r1c2val == decimal.MinusOne && r2c1val == decimal.One && r2c2val == decimal.Zero) {
                    return 90;
                }
                if (r1c1val == decimal.MinusOne && r1c2val == decimal.Zero && r2c1val == decimal.Zero && r2c2val == decimal.MinusOne) {
                    return 180;
                }
                if (r1c1val == decimal.Zero && r1c2val == decimal.One && r2c1val == decimal.MinusOne && r2c2val == decimal.Zero) {
                    return 270;
                }
            }
            return 0;
        }

        private static void AddSignaturesContent(Content[] inputContents, bool compress, List<Content> outputContents, string itemCacheDir) {
            // Only the first input is checked, with ordinal case-sensitive comparison of its MIME
            // type.
            if (inputContents[0].MimeType.Equals("application/pdf")) {
                try {
                    // The PDF is expected in the extraction cache folder under the first input's
                    // file name.
                    string fileName = Path.Combine(itemCacheDir, inputContents[0].FileName);
                    FileInfo fileInfo = new FileInfo(fileName);
                    trace.WriteFinest("File for signatures extraction '" + fileName + "' exists " + fileInfo.Exists.ToString());
                    XmlDocument fileContent = null;
                    if (fileInfo.Exists) {
                        SignaturesProvider signatures = new SignaturesProvider(fileName);
                        // A PDF without signatures yields no output item, only the warning below.
                        if (signatures.Signatures.Count != 0) {
                            fileContent = createSignaturesFile(signatures);
                        }
                    }
                    if (fileContent != null) {
                        Content content = new Content();
                        if (compress) {
                            // With compress set, the XML text is zipped; otherwise the document's
                            // bytes are stored as they are.
                            content.BinaryData = Compress.Zip(fileContent.InnerXml);

                        } else {
                           content.BinaryData = BaseHelper.ConvertToBytes(fileContent);

                        }
                        content.Name = "pdfSignatures";
                        content.FileName = "pdf-signatures.xml";
                        content.MimeType = "application/xml";
                        content.ContentType = "signaturesXml";
                        // The logged byte count is the uncompressed size, even when the stored
                        // data is zipped.
                        trace.WriteInfo("Adding signatures file content '" + content.FileName + "' to multipart content list having no of bytes: " + BaseHelper.ConvertToBytes(fileContent).Length.ToString());
                        outputContents.Add(content);

                    } else {
                        trace.WriteWarning("No signatures available in filename '" + fileName + "'.");
                    }
                } catch (Exception ex) {
                    // Any failure becomes a warning so that extraction output is still returned
                    // without the signatures item.
                    trace.WriteWarning("Signatures file content NOT extracted due to: " + ex.Message);
                }
            }
        }

        private static XmlDocument createSignaturesFile(SignaturesProvider signaturesProvider) {
            try {
                XmlDocument signaturesFile = new XmlDocument();
                XmlDeclaration xmldecl;
                // The declaration states version 1.0 only, with no encoding or standalone value.
                xmldecl = signaturesFile.CreateXmlDeclaration("1.0", null, null);
                signaturesFile.AppendChild(xmldecl);
                XmlElement root = signaturesFile.CreateElement("Signatures");
                signaturesFile.AppendChild(root);
                foreach (var sig in signaturesProvider.Signatures) {
                    XmlElement signature = signaturesFile.CreateElement("Signature");
                    root.AppendChild(signature);

                    XmlElement node = signaturesFile.CreateElement("Name");
                    signature.AppendChild(node);
                    node.InnerText = sig.FullName;

                    node = signaturesFile.CreateElement("Signed");
                    signature.AppendChild(node);
                    node.InnerText = sig.Signed.ToString();

                    node = signaturesFile.CreateElement("Signer");
                    signature.AppendChild(node);
                    node.InnerText = sig.Signer;

                    node = signaturesFile.CreateElement("Date");
                    signature.AppendChild(node);
                    // The date is written as eight digits: year, month, day.
                    node.InnerText = sig.Date.ToString("yyyyMMdd");

                    node = signaturesFile.CreateElement("Reason");
                    signature.AppendChild(node);
                    node.InnerText = sig.Reason;
                }
                return signaturesFile;

            } catch (Exception ex) {
                // null values, etc.
                string mess = ex.Message;
                // Each inner exception's message is appended in parentheses, so a chain A, B, C is
                // logged as "A (B) (C)".
                for (Exception innerEx = ex; innerEx.InnerException != null; innerEx = innerEx.InnerException) {
                    mess = mess + " (" + innerEx.InnerException.Message + ")";
                }
                trace.WriteWarning(mess);
                trace.WriteFinest("Error occured. Signatures file will not be delivered.");

                // A null result makes the caller add no signatures item and log a warning.
                return null;
            }
        }

        private static void AddZugferdContent(Content[] inputContents, bool compress, List<Content> outputContents, string itemCacheDir, XmlNodeList nodeList) {
            if (inputContents[0].MimeType.Equals("application/pdf")) {
                try {
                    string fileName = Path.Combine(itemCacheDir, inputContents[0].FileName);
                    FileInfo fileInfo = new FileInfo(fileName);
                    trace.WriteFinest("File for ZUGFeRD extraction '" + fileName + "' exists " + fileInfo.Exists.ToString());
                    if (fileInfo.Exists) {
                        byte[] zugferdDoc = null;
                        ZUGFeRD zd = null;
                        // The ZUGFeRD reader is disposed right after the XML bytes are read; only
                        // those bytes and its Filename are used later.
                        using (zd = new ZUGFeRD(fileName)) {
                            zugferdDoc = zd.GetZUGFeRD();
                        }
                        if (zugferdDoc != null) {

                            string attachmentMime = String.Empty;
                            string attachmentFilename = String.Empty;
                            string attachmentContentType = String.Empty;

                            // Manage multiple attachments: depending on xml settings
                            foreach (XmlNode node in nodeList) {
                                if (node.HasChildNodes) {
                                    // Each attachment element is read by position: child 0 is the
                                    // MIME type, child 1 the file name and child 2 the content
                                    // type. The file name must equal the embedded file's name
                                    // exactly, and when several elements match, the last one wins.
                                    if (node.ChildNodes.Item(1).InnerText.Equals(zd.Filename.ToString())) {
                                        attachmentMime = node.ChildNodes.Item(0).InnerText;
                                        attachmentFilename = node.ChildNodes.Item(1).InnerText;
                                        attachmentContentType = node.ChildNodes.Item(2).InnerText;
                                    }
                                }
                            }
                            // Wenn keine Konfiguration für Attachment-ContentType: ignorieren
                            if (string.IsNullOrEmpty(attachmentContentType)) {
                                trace.WriteWarning("ZUGFeRD filename " + zd.Filename.ToString() + " not supported or not known");
                            } else {
                                Content content = new Content();
                                // The embedded bytes are parsed into XML before packaging, so
                                // invalid XML throws and is caught below as a warning.
                                var zugferdXmlDoc = BaseHelper.ConvertToXml(zugferdDoc);
                                if (compress) {
                                    content.BinaryData = Compress.Zip(zugferdXmlDoc.InnerXml);
                                } else {
                                    content.BinaryData = BaseHelper.ConvertToBytes(zugferdXmlDoc);
                                }
                                content.Name = attachmentContentType;
                                content.FileName = attachmentFilename;
                                content.MimeType = attachmentMime;
                                content.ContentType = "zugferdXml";
                                // The logged size is that of the raw embedded bytes, not of the
                                // stored data.
                                trace.WriteInfo("Adding ZUGFeRD content for filename '" + attachmentFilename + "' to multipart content list having no of bytes: " + zugferdDoc.Length.ToString());
                                outputContents.Add(content);

                            }
                        }
                    }
                } catch (Exception ex) {
                    trace.WriteWarning("ZUGFeRD content NOT extracted due to: " + ex.Message);
                }
            }
        }
        
        private Content[] create_web_images(Content[] images, int[] pageRotations, string cacheDir)
        {
            trace.WriteFine("create_web_images begin, cacheDir : " + cacheDir);

            if (pageRotations.Length != images.Length) {
                pageRotations = new int[images.Length]; // init with 'no-page-rotation' - in case info is not correct (problem with old saved analyses)
            }
            // Each image yields two items, the web image followed by its thumbnail; three images
            // give six items, renderedPage1, renderedThumbnail1, and so on.
            Content[] webImagesUpright = new Content[images.Length + images.Length];
            int index = 0;
            int no = 1;
            ImageToolbox it = new ImageToolbox();
            it.TransferSettings(ImageResolution.DPI150, 106, 154, 45);

            for (int i = 0; i < images.Length; i++) {
                Content image = images[i];
                // The image is disposed after each iteration, once both renderings are made and
                // written.
                using (ImageInfo tif = it.LoadImage(image.FileName, image.BinaryData)) {
                    // Rotation happens before rendering, so the web image and thumbnail both come
                    // out upright.
                    MakeUpright(pageRotations[i], tif);
                    byte[] webImage = it.CreateWebImage(image.FileName, tif);
                    trace.WriteFinest("Length of webImage " + tif.Name + " is " + webImage.Length);
                    String fileExt = ".png";
                    // The extension follows the MIME type derived from the image's name: jpeg
                    // gives .jpg, everything else .png.
                    if (MimeMapping.GetMimeMapping(tif.Name).Equals("image/jpeg")) {
                        fileExt = ".jpg";
                    }
                    trace.WriteFinest("Adding file extension " + fileExt + " triggered by " + MimeMapping.GetMimeMapping(tif.Name));
                    Content webImageContent = new Content {
                        Name = "renderedPage" + no.ToString(),
                        FileName = "renderedPage" + no.ToString() + fileExt,
                        MimeType = MimeMapping.GetMimeMapping(tif.Name),
                        ContentType = "renderedPage",
                        BinaryData = webImage
                    };
                    webImagesUpright[index] = webImageContent;
                    index++;
                    // The rendered bytes are also written into the cache folder under the image's
                    // name.
                    File.WriteAllBytes(Path.Combine(cacheDir, tif.Name), webImageContent.BinaryData);
                    byte[] thumbnail = it.CreateThumbnail(image.FileName, tif);
                    trace.WriteFinest("Length of thumbImage " + tif.Name + " is " + thumbnail.Length.ToString());
                    Content thumbnailContent = new Content {
                        Name = "renderedThumbnail" + no.ToString(),
                        FileName = "renderedThumbnail" + no.ToString() + fileExt,
                        MimeType = MimeMapping.GetMimeMapping(tif.Name),
                        ContentType = "renderedThumbnail",
                        BinaryData = thumbnail
                    };
                    webImagesUpright[index] = thumbnailContent;
                    index++;
                    no++;
                    File.WriteAllBytes(Path.Combine(cacheDir, tif.Name), thumbnailContent.BinaryData);
                }
            }
            trace.WriteFine("IESRuntime leaving method create_web_images successfully");
            return webImagesUpright;
        }
       
        private static void MakeUpright(int pageRotation, ImageInfo imgInfo) {
            // The orientation is recorded before the bitmap is turned. A value other than 90, 180
            // or 270 only sets Orientation and leaves the image as it is.
            imgInfo.Orientation = pageRotation;
            // A quarter turn swaps the page's sides, so width with height and the two resolutions
            // are swapped to match the rotated bitmap.
            if (pageRotation == 90 || pageRotation == 270) {
                int tmp = imgInfo.Height;
                imgInfo.Height = imgInfo.Width;
                imgInfo.Width = tmp;

                float tmp2 = imgInfo.VerticalResolution;
                imgInfo.VerticalResolution = imgInfo.HorizontalResolution;
                imgInfo.HorizontalResolution = tmp2;
            }
            // The bitmap is turned by the opposite amount so that both turns together make a full
            // circle: 90 with 270, 180 with 180, 270 with 90.
            if (pageRotation == 90) {
                imgInfo.ImageBitmap.RotateFlip(RotateFlipType.Rotate270FlipNone);
            } else if (pageRotation == 180) {
                imgInfo.ImageBitmap.RotateFlip(RotateFlipType.Rotate180FlipNone);
            } else if (pageRotation == 270) {
                imgInfo.ImageBitmap.RotateFlip(RotateFlipType.Rotate90FlipNone);
            }
        }

        public void feedback(string profileID, string sessionID, string requestID, string feedbackData) {
            trace.WriteFine($"feedback profileID '{profileID}', sessionID '{sessionID}', requestID '{requestID}'");
            
            try {

                if (trace.IsFinestEnabled) {
                    trace.WriteFinest($"feedback. Learning data for profile '{profileID}', session '{sessionID}', request '{requestID}': {feedbackData}");
                }

                // Without a stored profile learning stops with the same message that extract uses.
                string profileStr = get_profile_str(profileID, requestID);
                if (profileStr == null) {
                    throw new Exception("No Profile received - canceling extract request.");
                }

                XmlDocument doc = new XmlDocument();
                doc.LoadXml(profileStr);

                IESConfiguration config = new IESConfiguration();
                BobApplication app = config.Load(doc, new XmlDocument());
                // The feedback text must deserialize to a BobCloudResult; any other type fails at
                // the cast.
                BobCloudResult input = (BobCloudResult)BaseHelper.Deserialize(feedbackData, typeof(BobCloudResult));

                // Learning receives the thread's repository, so stored models are updated through
                // it.
                app.Learn(myRepo, profileID, sessionID, requestID, input);
                
            } catch (Exception e) {
                trace.WriteError(e.ToString());
                throw;
            }
        }

        public BobApplication GetBobApplication(string profileID, string requestID) {
            string profileStr = get_profile_str(profileID, requestID);
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(profileStr);
            IESConfiguration config = new IESConfiguration();
            // Unlike extract, remove_classes and feedback, which pass an empty XmlDocument, this
            // passes null for the extraction parameters.
            return config.Load(doc, null);
        }
    }
}
