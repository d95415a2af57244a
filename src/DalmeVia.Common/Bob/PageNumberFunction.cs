using System;
using System.IO;
using System.Reflection;
using System.Xml;
using DrabeTix.Data.Xml;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.IdsKernel;
using ProjectBaseIEE;
using DalmeVia.Common;
using FieldType = DalmeVia.Common.FieldType;

namespace Bob
{
    /// <summary>
    /// Implements the custom function.
    /// This function reads the pagenumber and converts the read result to a <see cref="BobStringResult"/>.
    /// </summary>
    [Serializable]
    public class PageNumberFunction : BobFunction
    {
        /// <summary>
        /// The tracer is registered under BarcodeFunction, so trace output from this class appears
        /// under that type.
        /// </summary>
        private static readonly ITrace trace =TraceManager.GetTracer(typeof(BarcodeFunction));

        /// <summary>
        /// Constructs an instance of PageNumberFunction.
        /// </summary>
        public PageNumberFunction() {
        }

        /// <summary>
        /// Constructs an instance of PageNumberFunction.
        /// </summary>
        /// <param name="name">Name of the PageNumberFunction.</param>
        /// <param name="parameters">PageNumberParams parameters.</param>
        public PageNumberFunction(string name, PageNumberParams parameters)
            : base(name, parameters) {
        }

        /// <summary>
        /// Sets up the PageNumberFunction object from existing data. This is required
        /// when loading a PageNumberFunction object from Xml.
        /// </summary>
        /// <param name="nfm">Normalization field manager this function has been associated with. </param>
        /// <param name="dataSourceField">Data source field associated with the function. </param>
        /// <param name="ap">Automation parameters.</param>
        /// <param name="cp">Common properties.</param>
        /// <param name="pp">Presentation properties.</param>
        public PageNumberFunction(NormFieldManager nfm, DataSourceField dataSourceField, AutomationProperties ap, CommonProperties cp, PresentationProperties pp)
            : base(nfm, dataSourceField, ap, cp, pp) {
            // Check whether deserializing has generated a PageNumberParams object.
            // If not create a new one.
            if (!(BobFunctionParams is PageNumberParams)) {
                BobFunctionParams = new PageNumberParams();
            }
        }

        protected override void DefineTypes() {
            Parameters = typeof(PageNumberParams);
            ResultType = typeof(BobStringResult);
        }

        protected override void DefineUI() {
           
            DisplayName = "PageNumber";
        }

        /// <summary>
        /// Returns the DSE directory location.
        /// </summary>
        /// <returns></returns>
        private static string GetDsePath() {
            // The DSE binaries are expected in "DSE\bin" beside this assembly, wherever it is
            // loaded from.
            return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "DSE\\bin"));
        }

        public override BobResult ReadCloudResult(SerializationResult result) {
            return new BobStringResult((StringSerializationResult)result);
        }

        /// <summary>
        /// Implementation of the actual function.
        /// </summary>
        /// <param name="applicationData">Application context.</param>
        /// <param name="usedPages">Array of indexes of used pages (sequence positions).</param>
        /// <param name="cultures"></param>
        /// <param name="parentname"></param>
        /// <returns>The result of the method provided as BobStringResult object.</returns>
        public override BobResult WorkDocument(ApplicationData applicationData, ProjectBaseIEE.UsedPages usedPages, string[] cultures, string parentname) {

            // One project serves all pages, but each page gets its own Processor, which is
            // disposed after the run.
            using (SafeItem<IProject> project = Init(Name)) {
                // Pages are tried in order, and the first page that gives a result wins; later
                // pages are never read.
                foreach (int pageSeqPosition in runtimeDocument.GetUsedPageNumbers(usedPages)) {
                    string imageRelativeFile = ((Field)runtimeDocument.PoolDoc).Sources[pageSeqPosition].Url;
                    using (Processor processor = new Processor(project.Item)) {
                        BobStringResult result = ProcessorRun(processor, imageRelativeFile, pageSeqPosition);
                        if (result != null) {
                            trace.WriteFine("PageNumber WorkDocument returns " + result.Value);
                            return result;
                        }
                    }
                }
            }
            // When no page gives a result, an empty result carrying only the name is returned,
            // never null.
            return new BobStringResult(Name);
        }

        #region diverse private methods

        /// <summary>
        /// Initiates the project for the page number field.
        /// </summary>
        /// <returns>
        /// IEE project holding a page number field, which may be used for a Processor.
        /// </returns>
        private SafeItem<IProject> Init(string name) {
            //set the licence flag to 0
            IScriptEngine scriptEngine = (IScriptEngine)ApplicationManager.Application.FactoryDatabase.Create("TclScriptEngine");
            // The license flag must be set in the Tcl engine before the project is created.
            scriptEngine.eval("set ::licenseFlag 0");
            SafeItem<IProject> Project = new SafeItem<IProject>(ApplicationManager.Application.CreateIndexProject());
            Project.Item.Settings.OcrClassifierSetting.ParamLanguage = Language.UI;
            // The page number field gets this function's name; ProcessorRun looks up the result by
            // that same name ("!" + Name).
            _ = (IPageNumberField)Project.Item.Data.Classes.Unknown.IndexFields.Children.Add(Project.Item.CreatePageNumberField(name));

            return Project;
        }

        /// <summary>
        /// Calls the Processor and evaluates the page number result, if any
        /// </summary>
        /// <param name="processor">
        /// The Processor object which is run on a raster image file.
        /// </param>
        /// <param name="imageFile">The raster image file to read the page number from.</param>
        /// <param name="pageNumber">The page number</param>
        /// <returns>The page number result, or null.</returns>
        private BobStringResult ProcessorRun(Processor processor, string imageFile, int pageNumber) {
            using (SafeItem<IWorkItem> wi = new SafeItem<IWorkItem>(processor.Run(imageFile))) {
                // A null field means nothing was read on this page, and the caller then goes on to
                // the next page.
                IRecoResult barcodeField = (IRecoResult)((IDrabeTixResult)wi.Item).Index.get_Descendant("!" + Name);
                if (barcodeField != null) {
                    return new BobStringResult(Name, barcodeField.ResultValue, pageNumber, barcodeField.ResultZone);
                }
            }
            return null;
        }
        #endregion
    }
}
