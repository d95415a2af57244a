using Bob;
using DrabeTix.Diagnostics.Tracing;
using GarviRio;
using DalmeVia.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Xml;
using System.IO;
using IXRARIX.Base;

namespace IXRARIX.Runtime
{
    public class IESConfiguration
    {
        private static ITrace trace = TraceManager.GetTracer(typeof(IESConfiguration));
        private static readonly object resolveLock = new object();
        private static bool resolveRegistered;

        public IESConfiguration()
        {
            // The AssemblyResolve handler is added to the AppDomain only once, however many
            // instances are created.
            lock (resolveLock)
            {
                if (!resolveRegistered)
                {
                    AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;
                    resolveRegistered = true;
                }
            }
        }

        private static Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            // Only the simple name is kept, so version, culture and token are ignored and any DLL
            // with a matching file name is loaded.
            string assemblyName = args.Name.Split(',')[0]; // Name can have versioning, e.g. "GarviRio,Version=1.0.0.0,Culture=neutral,PublicKeyToken=null"
            string assemblyPath = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

            // 1. Check in pluginsBob folder
            string path = Path.Combine(assemblyPath, "pluginsBob", assemblyName + ".dll");
            // The probing order matters: a copy in pluginsBob wins over the ones in DSE\bin and in
            // the root folder.
            if (File.Exists(path))
            {
                return Assembly.LoadFile(path);
            }

            // 2. Check in DSE\bin folder
            path = Path.Combine(assemblyPath, @"DSE\bin", assemblyName + ".dll");
            if (File.Exists(path))
            {
                return Assembly.LoadFile(path);
            }

            // 3. Check in root folder
            path = Path.Combine(assemblyPath, assemblyName + ".dll");
            if (File.Exists(path))
            {
                return Assembly.LoadFile(path);
            }


            // Returning null tells the runtime this handler could not resolve the assembly.
            return null;
        }

        public Bob.BobApplication Load(XmlDocument profile, XmlDocument parameters)
        {
            AppDomain.CurrentDomain.GetAssemblies();

            trace.WriteFinest("Enter IESConfiguration.Load()");

            // The first scenario_id element anywhere in the profile selects the application type.
            string scenarioId = profile?.SelectSingleNode("//scenario_id").InnerXml;

            // The application is created before it is customized, since CreateApplication picks
            // the concrete class and CustomizeApplication configures that instance.
            var bap = CreateApplication(scenarioId);

            CustomizeApplication(profile, parameters, bap);

            return bap;
        }


        public static ProfileFieldInfos GetProfileInfo(string profileData, string requestID)
        {
            var doc = new XmlDocument();
            // This throws if profileData is not well-formed XML; requestID is not used.
            doc.LoadXml(profileData);
            var profile = new GarviRio.Profile();
            profile.FromXml(doc);

            return profile.GetFieldInfos();
        }

        public Bob.BobFunction GetBobFunction(Bob.BobApplication bab, string name)
        {
            // This returns the first function with this exact, case-sensitive name, or null if
            // there is none.
            for (int i = 0; i < bab.BobFunctions.Length; i++)
            {
                if (bab.BobFunctions[i].Name == name)
                {
                    return bab.BobFunctions[i];
                }
            }
            return null;
        }

        public void CreateProperties(OutputGroup of)
        {
            // Missing property objects are created and existing ones are left as they are, so
            // repeated calls change nothing further.
            if (of.PresentationProperties == null)
            {
                of.PresentationProperties = new PresentationProperties();
            }
            if (of.AutomationProperties == null)
            {
                of.AutomationProperties = new AutomationProperties();
            }
            if (of.CommonProperties == null)
            {
                of.CommonProperties = new CommonProperties();
            }
            // Tab order starts at 10 and grows by 10 per field, so the third field gets 30. The
            // counter advances for every field, even those whose existing PresentationProperties
            // are kept, so the positions follow the field index.
            int tab = 10;
            foreach (var field in of.Fields)
            {
                if (field.PresentationProperties == null)
                {
                    field.PresentationProperties = new PresentationProperties
                    {
                        TabOrder = tab
                    };
                }
                if (field.AutomationProperties == null)
                {
                    field.AutomationProperties = new AutomationProperties();
                }
                if (field.CommonProperties == null)
                {
                    field.CommonProperties = new CommonProperties();
                }
                tab = tab + 10;
            }
        }

        public static string CheckProfileUpdate(XmlDocument oldProfile, XmlDocument newProfile)
        {
            var oldFirstCulture = getFirstCulture(oldProfile);
            var newFirstCulture = getFirstCulture(newProfile);

            // Only the OCR character set derived from the first culture has to stay the same. For
            // example, "en-US" to "de-DE" passes because both are LATIN, while "en-US" to "ru-RU"
            // is rejected. A missing list yields "", which also counts as LATIN.
            if (deriveClassifierFromCultures(new[] { oldFirstCulture }) != deriveClassifierFromCultures(new[] { newFirstCulture }))
            {
                return $"first culture {oldFirstCulture} can't be changed to {newFirstCulture}";
            }

            // An empty string means the update is accepted; any other text is the error message.
            return string.Empty;
        }


        public static string CheckProfileParams(XmlDocument profile)
        {
            // Every function is checked, and each failure adds its message on a new line; an empty
            // result means all parameters passed.
            string ret = string.Empty;
            var engine = new IESConfiguration();
            // The application is built with an empty document so only profile settings are
            // checked.
            Bob.BobApplication bab = engine.Load(profile, new XmlDocument());
            foreach (Bob.BobFunction bf in bab.BobFunctions)
            {
                try
                {
                    bf.BobFunctionParams.CheckParameters();
                }
                catch (Exception e)
                {
                    // The exception is caught so one failing function does not stop the checks of
                    // the rest.
                    ret += e.Message + System.Environment.NewLine;
                }
            }
            return ret;
        }

        private static string getFirstCulture(XmlDocument profile)
        {
            // The FormatInterpretationList element is found by its name attribute anywhere in the
            // document; its first string child is the first culture.
            var formatInterpretationListNode = profile.SelectSingleNode("//*[@name='FormatInterpretationList']");
            if (formatInterpretationListNode != null)
            {
                var stringNodes = formatInterpretationListNode.SelectNodes("string");
                if (stringNodes.Count > 0)
                {
                    return stringNodes[0].InnerText;
                }
            }
            return "";
        }

        private static BobOcrClassifierType deriveClassifierFromCultures(string[] cultures)
        {
            if (!cultures.Any())
            {
                // With no cultures the classifier falls back to LATIN, the same as any unlisted
                // language.
                return BobOcrClassifierType.international;
            }

            // This check comes before the language-prefix switch, so "sr-Cyrl" maps to RUSSIAN
            // while "sr-Latn" falls through to LATIN.
            if (cultures[0].Contains("Cyrl")) // e.g. 'sr-Cyrl', 'uz-Cyrl-UZ', 'az-Cyrl-AZ', 'mn-Cyrl-MN'
            {
                return BobOcrClassifierType.cy;
            }

            // Only the primary language subtag is used, e.g. "zh-Hant-TW" becomes "zh".
            string culture = cultures[0].Split('-')[0];
            switch (culture)
            {
                case "el":
                    return BobOcrClassifierType.el;
                case "he":
                    return BobOcrClassifierType.he;
                case "ja":
                    return BobOcrClassifierType.ja;
                case "ko":
                    return BobOcrClassifierType.ko;
                case "th":
                    return BobOcrClassifierType.th;
                case "zh":
                    return BobOcrClassifierType.zh;

                // classify resemblance and make an exception for languages which are known to need the classifier:
                case "be": // Belarusian
                case "bg": // Bulgarian
                case "kk": // Kazakh
                case "mk": // Macedonian
                case "ru": // Russian
                case "uk": // Ukranian
                    return BobOcrClassifierType.cy;
                case "vi": // Vietnamese
                    return BobOcrClassifierType.vi;
                default:
                    return BobOcrClassifierType.international;
            }
        }

        public OutputField GetTableColumnField(Bob.BobFunction bf, string cname)
        {
            // An exact name match is preferred. Only then is the name prefixed with the function
            // name tried, e.g. function "Table" with column "Qty" matches "TableQty".
            foreach (OutputField field in bf.Fields)
            {
                if (field.Name == cname)
                {
                    return field;
                }
            }
            foreach (OutputField field in bf.Fields)
            {
                if (field.Name == bf.Name + cname)
                {
                    return field;
                }
            }
            // Null means neither form of the name was found.
            return null;
        }

        public void CustomizeApplication(XmlDocument profileParams, XmlDocument documentParams, BobApplication application)
        {
            //register all results in Naming Lookup Table
            PracticeManager.Instance.RegisterBob();

            // add relevant custom_operator fields before calling bap.Configure
            AddCustomFields(application, profileParams);

            trace.WriteFinest("Application configure");
            // Profile settings are applied first and document settings second, so document values
            // can take effect on top of the profile ones.
            application.Configure(profileParams);
            application.Configure(documentParams);
            // This runs after both Configure calls because it reads Cultures as they stand once
            // configuration is done. Only the first culture decides the classifier.
            application.BobOcrClassifier = deriveClassifierFromCultures(application.Cultures);
            trace.WriteInfo(string.Format("BobOcrClassifier={0}", application.BobOcrClassifier));

            trace.WriteFinest("Get Field normalizer");

            trace.WriteFinest("Leave IESConfiguration.Load()");
        }

        private void AddCustomFields(BobApplication application, XmlDocument profile)
        {
            var custom_operator_setNode = profile?.SelectSingleNode("//custom_operator_set");
            if (custom_operator_setNode != null && custom_operator_setNode.HasChildNodes)
            {
                trace.WriteFinest("Handle custom operators and add specific fields for '" + custom_operator_setNode.InnerXml + "'");
                foreach(XmlNode subNode in custom_operator_setNode)
                {
                    // Child nodes with any other name are ignored.
                    if (subNode.Name == "custom_operator")
                    {
                        var cusOp = (IXRARIX.Base.custom_operator)BaseHelper.Deserialize(subNode.OuterXml, typeof(IXRARIX.Base.custom_operator));
                        // Operators with an empty name are skipped and only traced.
                        if (!string.IsNullOrEmpty(cusOp.operator_name.ToString()))
                        {
                            // create bob function
                            var bf = CreateBobFunction(application.NormFieldManager, cusOp.operator_type, "Custom_" + cusOp.operator_name);
                            // add fields to application
                            var lb = application.BobFunctions.ToList();
                            lb.Add(bf);
                            application.BobFunctions = lb.ToArray();
                        }
                        else
                        {
                            trace.WriteFinest("custom_operator having empty values for name and type");
                        }
                    }
                }
            }
        }

        public BobFunction CreateBobFunction(DalmeVia.Common.NormFieldManager nfm, string function, string name)
        {
            switch (function)
            {
                case "address":
                    // Types that take a params object get fresh defaults here; real values come
                    // later from Configure.
                    return new AddressBlockFunction(name, new AddressBlockParams() { });
                case "amount":
                    return new AmountFunction(nfm, name);
                case "amount_block":
                    return new InvoiceAmountBlockFunction(nfm, name, new InvoiceAmountBlockParams());
                case "attribute_extractor":
                    return new EntityAttributesFunction(name, new EntityAttributesParams());
                case "barcode":
                    return new BarcodeFunction(name, new BarcodeParams());
                case "business_entity":
                    return new PartnerFunction(name, new PartnerParams());
                case "class":
                    return new ClassificationFunction(name);
                case "currency":
                    // The third argument is false for every currency function created here.
                    return new CurrencyFunction(nfm, name, false);
                case "date":
                    return new DateFunction(nfm, name);
                case "decimal":
                    return new DecimalFunction(nfm, name);
                case "document_separation":
                    return new DocumentSeparationFunction(name, new DocumentSeparationParams());
                case "email":
                    return new EMailAddressFunction(name, new UserPlainListParams());
                case "entity_matcher":
                    return new EntityMatcherFunction(name, new EntityMatcherParams());
                case "entity_linker":
                    return new EntityLinkerFunction(name);
                case "example":
                    return new ExampleFunction(name);
                case "iban_number":
                    return new IbanNumberFunction(name, new UserPlainListParams());
                case "kid_number":
                    return new KIDNumberFunction(name, new KIDNumberParams());
                case "micr":
                    return new UsChecksMICRFunction(name, new UsChecksMICRParams());
                // Under BOB_UNBUILT_FUNCTIONS: PageNumberFunction, which Bob (DalmeVia.Common) does not build (see its csproj); this operator type takes the default branch.
#if BOB_UNBUILT_FUNCTIONS
                case "page_number":
                    return new PageNumberFunction(name, new PageNumberParams());
#endif
                case "phrase_list":
                    return new PhraseListFunction(name, new PhraseListParams());
                case "range":
                    return new PoNumberRangeFunction(name, new UserPlainListParams());
                case "regex":
                    return new RegExpFunction(name, new RegExpParams());
                case "sentiment":
                    return new SentimentFunction(name, new SentimentParams());
                case "namedentityrecognition":
                    return new NERFunction(name, new NERParams());
                case "contentsummery":
                    return new SummaryFunction(name, new SummaryParams());
                case "string":
                    return new UserPlainFieldFunction(name);
                case "string_list":
                    return new UserPlainListFunction(name);
                case "strong_indicator_extractor":
                    return new StrongIndicatorExtractorFunction(name);
                case "swiss_qr_code":
                    return new SwissQRCodeFunction(name);
                case "india_qr_code":
                    return new IndiaQRCodeFunction(name, new IndiaQRCodeParams());
                case "portuguese_qr_code":
                    return new PortugueseQRCodeFunction(name);
                case "table":
                    return new TableFunction(nfm, name, new TableParams());
                case "tax_number":
                    return new TaxNumberFunction(name, new TaxNumberParams());
                case "url":
                    return new UrlFunction(name, new UserPlainListParams());
                case "subjectivity":
                    return new SubjectivityFunction(name, new SubjectivityParams());
                default:
                    trace.WriteError("Trying to create unknown BobFunction '" + function + "' with given name '" + name + "'");
                    // An unknown operator type throws, which stops AddCustomFields and the whole
                    // configuration.
                    throw new ArgumentOutOfRangeException(function);
            }
        }

        private static BobApplication CreateApplication(string scenario)
        {
            // Scenario ids are matched regardless of case.
            scenario = scenario.ToUpper();
            switch (scenario)
            {
                // Both custom scenarios use the plain BobApplication.
                case "PF11_CUSTOM":
                    return new BobApplication();
                case "PF11_CUSTOM_STEP2":
                    return new BobApplication();
                case "PS02_ORDER":
                    return new Bob.OrderApplication();
                case "PS02_ORDER_STEP2":
                    return new OrderStep2Application();
                case "PS01_DELIVERY":
                    return new Bob.DeliveryApplication();
                case "PS01_DELIVERY_STEP2":
                    return new DeliveryStep2Application();
                case "PS09_ORDERCONF":
                    return new Bob.OrderConfirmationApplication();
                case "PS09_ORDERCONF_STEP2":
                    return new OrderConfirmationStep2Application();
                case "PS07_REMITTANCE":
                    return new Bob.RemittanceAdviceApplication();
                case "PS07_REMITTANCE_STEP2":
                    return new RemittanceAdviceStep2Application();
                case "PS10_QUOTATION":
                    return new Bob.IncomingQuotationApplication();
                case "PS08_INVOICE_PARTNER":
                    return new Bob.BobInvoicePartnersApplication();

                case "PS08_INVOICE_FIELDS":
                    return new Bob.BobInvoiceApplication();

                // PS08_INVOICE and OCC_INVOICE share the one-step invoice application.
                case "PS08_INVOICE":
                    return new Bob.OneStepBobInvoiceApplication();

                case "OCC_INVOICE":
                    return new Bob.OneStepBobInvoiceApplication();

                case "KS_ENTITYLINKER":
                    return new KnowledgeService_EL_Application();

                case "KS_STRONGINDICATOR_EXTRACTOR":
                    return new KnowledgeService_SE_Application();



                default:
                    // An unknown scenario aborts Load with the upper-cased id as the message.
                    throw new ArgumentOutOfRangeException(scenario);
            }
        }
    }

    public class ScenarioTranslation : Dictionary<string, string>
    {
        public string getSapName(string recoTypeName)
        {
            // Returns SAP Scenario Name by translated RecoType Name provided
            foreach (KeyValuePair<string, string> elem in this)
            {
                // This is a linear reverse lookup by value; with duplicate values the first entry
                // in enumeration order wins.
                if (elem.Value == recoTypeName)
                {
                    return elem.Key;
                }
            }
            // "Custom" is the fallback when no entry has this value.
            return "Custom";
        }
        public string getRecoTypeName(string sapName)
        {
            // Returns RecoType Name by translated SAP Scenario Name implicated
            if (this.ContainsKey(sapName))
                return this[sapName];
            return "Custom";
        }
    }


    public class ConfiguredTable
    {
        /// <summary>
        /// The columns array is stored as passed, not copied.
        /// </summary>
        public ConfiguredTable(string name, ConfiguredField[] columns)
        {
            Name = name;
            Columns = columns;
        }

        public string Name { get; private set; }
        public ConfiguredField[] Columns { get; private set; }
    }
}
