namespace DrabeTix.Diagnostics.Tracing
{
    using System;
    using System.Collections;
    using System.Globalization;
    using System.IO;
    using System.Security;
    using System.Reflection;
    using System.Threading;
    using System.Xml;

    /// <summary>
    /// Use this class to initialize the DrabeTix.Diagnostics.Tracing system using a 
    /// DOM <see cref="XmlElement"/>.
    /// </summary>
    /// <remarks>
    /// <para>
    /// This class defines the element types and attributes that can be used to configure DrabeTix.Diagnostics.Tracing.
    /// </para>
    /// <para>
    /// The simplest method to configure DrabeTix.Diagnostics.Tracing, using 
    /// <see cref="DrabeTix.Diagnostics.Tracing.TraceConfigurator.Configure(FileInfo)"/> method, parses an XmlDocument to
    /// extract the diagnostic system configuration.
    /// </para>
    /// <para>
    /// The diagnostic system configuration section is laid out in the following 
    /// manner.
    /// <code>
    /// &lt;trace&gt;
    /// 
    ///   &lt;listener name="listenerName" type="Namespace.ClassName, Assembly">
    ///      &lt;list-param1 value="value1"/>
    ///      &lt;list-param2 value="value2"/>
    ///   &lt;/listener>
    /// 
    ///   &lt;category name="categoryName (Logger name)">
    ///     &lt;level value="DEBUG" />
    ///     &lt;listener-ref ref="listenerName1" />
    ///     &lt;!-- Multiple listeners allowed -->
    ///     &lt;listener-ref ref="listenerName2" />
    ///   &lt;/category>
    /// 
    ///   &lt;root>
    ///     &lt;level value="DEBUG" />
    ///     &lt;listener-ref ref="listenerName1" />
    ///     &lt;!-- Multiple listeners allowed -->
    ///     &lt;listener-ref ref="listenerName2" />
    ///   &lt;/root>
    /// 
    /// &lt;/trace>
    /// </code>
    /// </para>
    /// <para>
    /// Child elements of a listener, category or root element set the CLI property
    /// of the same name. Simple values are specified using the <c>value</c> attribute;
    /// elements without a <c>value</c> attribute create a nested object.
    /// </para>
    /// <para>
    /// To replace the whole existing configuration instead of merging with it, use
    /// <code>
    /// &lt;trace update="overwrite">
    ///   &lt;listener name="listenerName3" type="Namespace.ClassName, Assembly">
    ///     &lt;list-param2 value="newValue2"/>
    ///   &lt;/listener>
    ///   
    ///   &lt;category name="Security">
    ///     &lt;level value="INFO" />
    ///     &lt;listener-ref ref="listenerName3" />
    ///   &lt;/category>
    /// &lt;/trace>
    /// </code>
    /// </para>
    /// </remarks>
    public class TraceConfigurator
    {
        #region Private Instance Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TraceConfigurator"/> class.
        /// </summary>
        public TraceConfigurator() { }

        #endregion Private Instance Constructors

        #region Public Static Methods

        /// <summary>
        /// Reads configuration settings from the specified filename
        /// </summary>
        /// <param name="configFile">A string containing the pathname to the configuration file.</param>
        /// <exception cref="ArgumentNullException"><paramref name="configFile"/> is null.</exception>
        public static void Configure(string configFile)
        {
            // An empty string is rejected with the same ArgumentNullException as null.
            if (string.IsNullOrEmpty(configFile))
            {
                throw new ArgumentNullException("configFile", "configFile is null or empty");
            }

            if (!Path.IsPathRooted(configFile))
            {
                // Relative paths are resolved against TraceManager.RootPath, not the process's
                // current directory.
                configFile = Path.Combine(TraceManager.RootPath, configFile);
            }

            Configure(new FileInfo(configFile));
        }

        /// <summary>
        /// Gets whether a watched configuration file has been set.
        /// </summary>
        public static bool Configured
        {
            get
            {
                lock (syncObject)
                {
                    return !string.IsNullOrEmpty(configFile);
                }
            }
        }

        /// <summary>
        ///     Reset TraceConfigurator.
        /// </summary>
        internal static void Reset()
        {
            lock (syncObject)
            {
                configFile = string.Empty;
                configFileExists = false;
            }
        }

        /// <summary>
        /// Reads configuration settings from the specified stream.
        /// </summary>
        /// <param name="stream">The stream containing the XML to parse.</param>
        /// <remarks>
        /// <para>
        /// The DrabeTix.Config.TraceConfigurator does not close the supplied <see cref="System.IO.Stream"/>.
        /// </para>
        /// </remarks>
        public static void Configure(Stream stream)
        {
            try
            {
                //
                // Load the config file into a document
                //
                XmlReader config = XmlReader.Create(stream);
                var doc = new XmlDocument();
                doc.Load(config);

                //
                // Configure using the 'trace' root element
                //
                var diagnosticsElement = (XmlElement)doc.SelectSingleNode(CONFIGURATION_TAG);
                // SelectSingleNode("trace") on the document matches only a document element named
                // trace. Any other root leaves the configuration unchanged, with no warning.
                if (diagnosticsElement != null)
                {
                    Configure(diagnosticsElement);
                }
            }
            catch (Exception ex)
            {
                // Load and parse errors are logged, not thrown, so a bad stream never stops the
                // caller. The stream stays open.
                Tracer.Warning(ex.Message, ex);
            }
        }

        /// <summary>
        /// Reads configuration settings from the specified XML file.
        /// </summary>
        /// <param name="configFile">The XML file to load the configuration from.</param>
        /// <remarks>
        /// <para>
        /// The configuration will be parsed.
        /// </para>
        /// </remarks>
        /// <returns> true if configFile read and configured Logger correctly; false if configFile does not exists. </returns>
        public static bool Configure(FileInfo configFile)
        {
            //
            // To provide client setup by copy, copy TraceConfig/Production/configFile.Name next to the assembly to configFile
            //
            try
            {
                var deliveryConfigFile = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "TraceConfig", "Production", Path.GetFileName(configFile.FullName));
                // The copy happens only when the target file is missing, so an existing or
                // user-edited file is never replaced. A failed copy is only logged, and loading
                // still goes ahead.
                if (File.Exists(deliveryConfigFile) && !File.Exists(configFile.FullName))
                {
                    File.Copy(deliveryConfigFile, configFile.FullName, true);
                }
            }
            catch (Exception ex)
            {
                Tracer.Warning("Cannot copy production trace config file.", ex);
            }

            //
            // Load existing config file settings
            //
            try
            {
                if (File.Exists(configFile.FullName))
                {
                    // This flag is set here and cleared only by Reset(). Once a file has been
                    // seen, later calls return true even if the file is gone.
                    configFileExists = true;

                    var config = new XmlDocument();
                    config.Load(configFile.FullName);

                    //
                    // Configure using the 'trace' root element
                    //
                    var diagnosticsElement = (XmlElement)config.SelectSingleNode(CONFIGURATION_TAG);
                    if (diagnosticsElement != null)
                    {
                        Configure(diagnosticsElement);
                    }
                }
            }
            catch (Exception ex)
            {
                Tracer.Warning(ex.Message, ex);
            }

            return configFileExists;
        }

        /// <summary>
        /// Configures Logger using the specified config file and <see cref="FileSystemWatcher" />. If the specified
        /// config file is changed, the Logger is updated using the changed file.
        /// 
        /// Initialize the default repository to read configuration info from a file.
        /// </summary>
        /// <param name="configFile">The XML file to load the configuration from.</param>
        /// <exception cref="ArgumentNullException"><paramref name="configFile"/> is null.</exception>
        public static bool ConfigureAndWatch(string configFile)
        {
            // As in Configure(string), both null and empty are rejected before a relative path is
            // rooted at TraceManager.RootPath.
            if (string.IsNullOrEmpty(configFile))
            {
                throw new ArgumentNullException("configFile", "configFile is null or empty");
            }

            if (!Path.IsPathRooted(configFile))
            {
                configFile = Path.Combine(TraceManager.RootPath, configFile);
            }

            return ConfigureAndWatch(new FileInfo(configFile));
        }

        /// <summary>
        /// Configures Logger using the specified config file and <see cref="FileSystemWatcher" />. If the specified
        /// config file is changed, the Logger is updated using the changed file.
        /// </summary>
        /// <param name="configFile">The XML file to load the configuration from.</param>
        /// <returns> true if configFile read and configured Logger correctly; false if configFile does not exists. </returns>
        public static bool ConfigureAndWatch(FileInfo configFile)
        {
            lock (syncObject)
            {
                // We do not want to do this twice so we return immediately
                if (Configured)
                {
                    return configFileExists;
                }

                // The path is stored before the initial load, so Configured is true even when the
                // file does not exist yet. The watcher below then picks up its later creation.
                TraceConfigurator.configFile = configFile.FullName;

                // do initial configuration
                bool result = Configure(configFile);

                // Create and start FileWatcher
                try
                {
                    fileSystemWatcher = new FileSystemWatcher();
                    fileSystemWatcher.Path = configFile.DirectoryName;
                    fileSystemWatcher.Filter = configFile.Name;
                    // The filter is the file name alone. Created and Deleted events go through the
                    // same debounce, so recreating the file also triggers a reload.
                    fileSystemWatcher.NotifyFilter = NotifyFilters.FileName | NotifyFilters.LastWrite | NotifyFilters.CreationTime;
                    fileSystemWatcher.Changed += OnWatchedFileChange;
                    fileSystemWatcher.Created += OnWatchedFileChange;
                    fileSystemWatcher.Deleted += OnWatchedFileChange;
                    fileSystemWatcher.EnableRaisingEvents = true;
                    // The timer is created stopped, with due time and period both Infinite. It
                    // fires only after a watcher event arms it, and then only once.
                    m_timer = new Timer(WatchedFileChange, null, Timeout.Infinite, Timeout.Infinite);
                }
                catch { }

                return result;
            }
        }

        private static void OnWatchedFileChange(object sender, FileSystemEventArgs e)
        {
            // Every watcher event restarts the same one-shot 500 ms timer. A save that raises
            // several Changed/Created events in a row leads to a single reload, 500 ms after the
            // last event.
            m_timer.Change(TimeoutMillis, Timeout.Infinite);
        }

        private static void WatchedFileChange(object state)
        {
            // Trigure reconfigure
            try
            {
                // This runs on a thread-pool timer thread and rereads the stored path. Exceptions
                // are swallowed so a reload failure cannot escape the timer callback.
                Configure(new FileInfo(configFile));
            }
            catch { }
        }


        /// <summary>
        /// Configures Logger using a <c>&lt;trace&gt;</c> element.
        /// </summary>
        /// <param name="xmlElement">The element to parse.</param>
        /// <remarks>
        /// <para>
        /// Loads the system configuration from a <see cref="XmlElement"/>.
        /// </para>
        /// </remarks>
        /// <exception cref="ArgumentNullException"><paramref name="xmlElement"/> is null.</exception>
        public static void Configure(XmlElement xmlElement)
        {
            if (xmlElement == null)
            {
                throw new ArgumentNullException("xmlElement");
            }

            try
            {
                //
                // Configure using the 'trace' root element
                //
                var targetConfigurator = new TraceConfigurator();

                //
                // Determine config update mode. Default is Merge.
                //
                ConfigUpdateMode configUpdateMode = ConfigUpdateMode.Merge;
                var configUpdateModeValue = xmlElement.GetAttribute(CONFIG_UPDATE_MODE_ATTR);
                // GetAttribute returns an empty string for a missing attribute, so the length test
                // covers absence. An unparsable value is logged, and Merge stays in effect.
                if (configUpdateModeValue != null && configUpdateModeValue.Length > 0)
                {
                    try
                    {
                        // Parse update attribute value, ignoring case.
                        configUpdateMode = (ConfigUpdateMode)Enum.Parse(typeof(ConfigUpdateMode), configUpdateModeValue, true);
                    }
                    catch
                    {
                        Tracer.Warning("TraceConfigurator: Invalid update attribute value [" + configUpdateModeValue + "]");
                    }
                }

                //
                // Configure from file with 'overwrite' type.
                //
                if (configUpdateMode == ConfigUpdateMode.Overwrite)
                {
                    // Reset TraceManager related environment.
                    TraceManager.ResetConfiguration();
                }

                //
                // Process all other configuration
                foreach (XmlNode node in xmlElement.ChildNodes)
                {
                    // Elements are applied in document order. An exception from one category, such
                    // as a bad level or additivity value, is caught below and skips every element
                    // after it.
                    if (node.NodeType == XmlNodeType.Element)
                    {
                        var rootElement = (XmlElement)node;

                        // Listener definitions are not built here. They are created on first
                        // reference through FindListenerByReference, so an unreferenced listener
                        // is never instantiated.
                        if (node.LocalName == LISTENER_TAG)
                        {
                            // listeners are created when referenced
                        }
                        else if (node.LocalName == ROOT_TAG)
                        {
                            targetConfigurator.ParseRoot(rootElement);
                        }
                        else if (node.LocalName == CATEGORY_TAG)
                        {
                            targetConfigurator.ParseCategory(rootElement);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Tracer.Warning(ex.Message, ex);
            }
        }

        #endregion Public Static Methods

        #region Protected Instance Methods

        /// <summary>
        /// Parses the root element.
        /// </summary>
        /// <param name="xmlRoot">The element to parse.</param>
        private void ParseRoot(XmlElement xmlRoot)
        {
            // The tracer instance is the lock, so the steps that clear and refill its listeners
            // run inside one lock on it.
            lock (TraceManager.RootTracer)
            {
                this.ParseChildrenOfTracerElement(
                    xmlRoot,
                    (Tracer)TraceManager.RootTracer,
                    true);
            }
        }

        /// <summary>
        /// Parses an category element.
        /// </summary>
        /// <param name="xmlCategory">The element to parse.</param>
        private void ParseCategory(XmlElement xmlCategory)
        {
            Tracer tracer = (Tracer)TraceManager.GetTracer(xmlCategory.GetAttribute(NAME_ATTR));

            lock (tracer)
            {
                var additivity = xmlCategory.GetAttribute(ADDITIVITY_ATTR);
                // Additivity changes only when the attribute is present. bool.Parse accepts only
                // true/false in any case, and any other text throws to the outer catch in
                // Configure.
                if (additivity != string.Empty)
                {
                    tracer.Additivity = bool.Parse(additivity);
                }

                ParseChildrenOfTracerElement(xmlCategory, tracer, false);
            }
        }

        /// <summary>
        /// Parses an Tracer element childs.
        /// </summary>
        /// <param name="categoryElement">The element to parse.</param>
        /// <param name="tracer">The tracer instance to set.</param>
        /// <param name="isRoot">'true' if <paramref name="categoryElement"/> is used to config root tracer; otherwise 'false'.</param>
        private void ParseChildrenOfTracerElement(XmlElement categoryElement, Tracer tracer, bool isRoot)
        {
            //
            // remove all existing listeners
            //
            tracer.RemoveAllTraceListeners();

            //
            // Process childs : <level/>, <listener-ref/> and <param/>
            //
            foreach (XmlNode childNode in categoryElement.ChildNodes)
            {
                // All listeners were removed before this loop. Even in Merge mode, a category's
                // listener list becomes exactly the listener-refs of this element, while level and
                // properties not restated are kept.
                if (childNode.NodeType == XmlNodeType.Element)
                {
                    var childElement = (XmlElement)childNode;

                    switch (childElement.LocalName)
                    {
                        case LISTENER_REF_TAG:
                            {
                                // The listener cache belongs to this configurator instance, and
                                // Configure(XmlElement) creates a new one on each call. Categories
                                // in one load therefore share a listener instance, and each reload
                                // builds fresh listeners.
                                var listenerRef = this.FindListenerByReference(childElement);
                                var listenerRefName = childElement.GetAttribute(REF_ATTR);

                                //
                                // exist listener with that name add to tracer
                                //
                                if (listenerRef != null)
                                {
                                    tracer.Listeners.Add(listenerRef);
                                }
                                else
                                {
                                    Tracer.Warning(string.Format("Config: Listener {0} not found.", listenerRefName));
                                }

                                break;
                            }
                        case LEVEL_TAG:
                            {
                                this.ParseLevel(childElement, tracer, isRoot);
                                break;
                            }
                        default:
                            {
                                // Any element other than level or listener-ref is treated as a
                                // property assignment on the tracer itself.
                                this.SetParameter(childElement, tracer);
                                break;
                            }
                    }
                }
            }

            // Options are activated only after every child has been applied, so the handler sees
            // the final property values.
            if (tracer is IOptionHandler)
            {
                ((IOptionHandler)tracer).ActivateOptions();
            }
        }

        private TraceListenerCollection listeners = new TraceListenerCollection();

        private TraceListener FindListenerByReference(XmlElement listenerRef)
        {
            var refName = listenerRef.GetAttribute(REF_ATTR);

            // by exist instance 
            var listener = this.listeners[refName];
            // The cache is checked before the document search, so a repeated reference returns the
            // same instance.
            if (listener != null)
            {
                return listener;
            }

            // find listener by name in config
            XmlElement listenerElement = null;
            // An empty ref attribute skips the search and ends in a null result, which the caller
            // reports as a missing listener.
            if (refName != null && refName.Length > 0)
            {
                // GetElementsByTagName searches the whole document, not only direct children of
                // trace. The first listener with a matching name wins.
                foreach (XmlNode node in listenerRef.OwnerDocument.GetElementsByTagName(LISTENER_TAG))
                {
                    if (((XmlElement)node).GetAttribute(NAME_ATTR) == refName)
                    {
                        listenerElement = (XmlElement)node;
                        break;
                    }
                }
            }


            if (listenerElement == null)
            {
                return null; //  return not exist
            }

            // create new
            listener = this.ParseListener(listenerElement);

            // save new
            if (listener != null)
            {
                // Only successfully created listeners are cached. A listener that failed to build
                // is retried, and warned about again, on each later reference.
                this.listeners[refName] = listener;
            }

            return listener;
        }

        /// <summary>
        /// Parses an level element.
        /// </summary>
        /// <param name="element">The element to parse.</param>
        /// <param name="tracer">Instance to set TraceLevel.</param>
        /// <param name="isRoot"><c>true</c> if the root tracer, <c>false</c> if is a category</param>
        private void ParseLevel(XmlElement element, Tracer tracer, bool isRoot)
        {
            var tracerName = tracer.Name;
            var levelValue = element.GetAttribute(VALUE_ATTR);
            // Level names are matched without regard to case. An unknown or empty value makes
            // Enum.Parse throw, and nothing here catches it.
            tracer.Level = (TraceLevel)Enum.Parse(typeof(TraceLevel), levelValue, true);
        }

        private void SetParameter(XmlElement element, object target)
        {
            var elementName = element.GetAttribute(NAME_ATTR);
            // The name attribute counts only on a param element, so <param name="Foo" value="x"/>
            // and <Foo value="x"/> both target property Foo.
            if (element.LocalName != PARAM_TAG || elementName == null || elementName.Length == 0)
            {
                // no name attribute, the element name is the param name
                elementName = element.LocalName;
            }

            // Look for the property on the target object
            System.Type targetType = target.GetType();
            System.Type propertyType = null;
            PropertyInfo propInfo = null;
            MethodInfo methInfo = null;

            // Look for a settable property first
            propInfo = targetType.GetProperty(
                                            elementName,
                                            BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);

            // Only public, writable instance properties are accepted, matched without regard to
            // case. A miss logs a warning, and the element is skipped.
            if (propInfo == null || !propInfo.CanWrite)
            {
                Tracer.Warning(string.Format(@"Configurator: Cannot find Property '{0}' to set object on '{1}'", elementName, target.ToString()));
                return;
            }
            else
            {
                // found a potential property target
                propertyType = propInfo.PropertyType;
            }

            // extract config element value
            if (element.GetAttributeNode(VALUE_ATTR) != null)
            {
                var value = element.GetAttribute(VALUE_ATTR);  // extract from value attribute

                // do convert special chars CR/LF/TAB
                value = OptionConverter.ConvertSpecialChars(value);

                // attempt expanding environment variables
                try
                {
                    // create special value hash table
                    var specialValues = new Hashtable();

                    // add all the special folders               
                    foreach (var s in Enum.GetNames(typeof(Environment.SpecialFolder)))
                    {
                        specialValues[s] = Environment.GetFolderPath((Environment.SpecialFolder)Enum.Parse(typeof(Environment.SpecialFolder), s, true));
                    }

                    // add all the environment variables
                    foreach (DictionaryEntry element1 in Environment.GetEnvironmentVariables())
                    {
                        specialValues[element1.Key] = element1.Value;
                    }

                    // Special characters are converted before variables are substituted.
                    // Special-folder names go in first, so an environment variable with the same
                    // name replaces the folder entry.
                    value = OptionConverter.SubstVars(value, specialValues);
                }
                catch (SecurityException)
                {
                    Tracer.Warning("Configurator: Security exception while trying to expand environment variables. Error Ignored. No Expansion.");
                }

                object convertedValue = null; // the value to set


                // Enum properties are parsed by name without regard to case. Other types go
                // through Convert.ChangeType, which uses the current thread culture, and any
                // conversion failure throws to the caller.
                if (propertyType.BaseType == typeof(Enum))
                {
                    convertedValue = Enum.Parse(propertyType, value, true);
                }
                else
                {
                    // no conversion defined for the type in question. build new value instance
                    convertedValue = Convert.ChangeType(value, propertyType);
                }

                if (convertedValue != null)
                {
                    // success
                    if (propInfo != null)
                    {
                        // property
                        propInfo.SetValue(target, convertedValue, BindingFlags.SetProperty, null, null, CultureInfo.InvariantCulture);
                    }
                    else if (methInfo != null)
                    {
                        // method
                        methInfo.Invoke(target, BindingFlags.InvokeMethod, null, new object[] { convertedValue }, CultureInfo.InvariantCulture);
                    }
                }
                else
                {
                    Tracer.Warning(string.Format("Configurator: Unable to set property '{0}' on object '{1}' using value '{2}' (with acceptable conversion types).", elementName, target, value));
                }
            }
            else
            {
                // no value attribute, expect object
                System.Type defaultTargetType = null;
                // With no value attribute, a nested object is built. The property type serves as
                // the default only when it is a concrete class; otherwise the element must name a
                // type.
                if (propertyType.IsClass && !propertyType.IsAbstract)
                {
                    defaultTargetType = propertyType;
                }

                object childTarget = this.CreateObjectFromXml(element, defaultTargetType, propertyType);
                if (childTarget == null)
                {
                    Tracer.Warning(string.Format("Configurator: Failed to create object to set param: '{0}'.", elementName));
                    return;
                }

                if (propInfo != null)
                {
                    propInfo.SetValue(target, childTarget, BindingFlags.SetProperty, null, null, CultureInfo.InvariantCulture);
                }
                else if (methInfo != null)
                {
                    methInfo.Invoke(target, BindingFlags.InvokeMethod, null, new object[] { childTarget }, CultureInfo.InvariantCulture);
                }
            }
        }

        TraceListener ParseListener(XmlElement listenerElement)
        {
            string listenerName = listenerElement.GetAttribute(NAME_ATTR); ;
            string typeName = listenerElement.GetAttribute(TYPE_ATTR);

            try
            {
                // Type.GetType needs an assembly-qualified name for types outside this assembly
                // and mscorlib. A null result or a failed cast throws, and the catch below turns
                // it into a logged warning and a null listener.
                var listener =
                        (TraceListener)Activator.CreateInstance(Type.GetType(typeName));

                listener.Name = listenerName;

                //
                // Setting params
                //
                foreach (XmlNode node in listenerElement.ChildNodes)
                {
                    if (node.NodeType == XmlNodeType.Element)
                    {
                        XmlElement paramElement = (XmlElement)node;

                        if (paramElement.LocalName == LISTENER_REF_TAG)
                        {
                            paramElement.GetAttribute(REF_ATTR);
                        }
                        else
                        {
                            SetParameter(paramElement, listener);
                        }
                    }
                }
                ((IOptionHandler)listener).ActivateOptions();

                // The listener must implement IOptionHandler, because the cast above is
                // unconditional. Otherwise the cast throws, and the listener is dropped.
                return listener;
            }
            catch (Exception ex)
            {
                // We catch exceptions here so that problems creating individual
                // listeners do not stop the entire configuration process failing.
                Tracer.Warning(string.Format("TraceConfigurator: Could not create listener '{0}' of type '{1}'.", listenerName, typeName), ex);

                // Lookup failed
                return null;
            }
        }


        /// <summary>
        /// Creates an object as specified in XML.
        /// </summary>
        /// <param name="element">The XML element that contains the definition of the object.</param>
        /// <param name="defaultTargetType">The object type to use if not explicitly specified.</param>
        /// <param name="typeConstraint">The type that the returned object must be or must inherit from.</param>
        /// <remarks>
        /// <para>
        ///		Parse an XML element and create an object instance based on the configuration
        ///		data.
        /// </para>
        /// <para>
        ///		The type of the instance may be specified in the XML. If not 
        ///		specified then the <paramref name="defaultTargetType"/> is used
        ///		as the type. If the type is specified and the <paramref name="typeConstraint"/>
        ///		is not <c>null</c> then the <paramref name="typeConstraint"/> must 
        ///		be assignable from the type specified in the XML.
        /// </para>
        /// <para>
        ///		After the object is created using its default constructor, every child
        ///		element of <paramref name="element"/> is passed to the
        ///		<see cref="SetParameter"/> method to be set as a property on the object.
        /// </para>
        /// </remarks>
        protected object CreateObjectFromXml(XmlElement element, System.Type defaultTargetType, System.Type typeConstraint)
        {
            string requestedObjectTypeName = null;
            System.Type requestedObjectType = null;
            object createdObject = null;

            //
            // Get the object type
            //
            requestedObjectTypeName = element.GetAttribute(TYPE_ATTR);
            if (requestedObjectTypeName == null || requestedObjectTypeName.Length == 0)
            {
                // Missing requested object type
                if (defaultTargetType == null)
                {
                    Tracer.Warning("TraceConfigurator: Object type not specified. Cannot create object.");
                    return null;
                }
                else
                {
                    // Use the default object type
                    requestedObjectType = defaultTargetType;
                }
            }
            else
            {
                // Read the explicit object type
                try
                {
                    // A name without a comma is looked up in the assembly that calls this method.
                    // A name with a comma is resolved as assembly-qualified. Both lookups ignore
                    // case and throw when the type is not found.
                    if (requestedObjectTypeName.IndexOf(',') == -1)
                    {
                        requestedObjectType = Assembly.GetCallingAssembly().GetType(requestedObjectTypeName, true, true);
                    }
                    else
                    {
                        requestedObjectType = System.Type.GetType(requestedObjectTypeName, true, true);
                    }
                }
                catch (Exception ex)
                {
                    Tracer.Warning("TraceConfigurator: Failed to find type [" + requestedObjectTypeName + "]", ex);
                    return null;
                }
            }

            //
            // Check if the object type is either the same as or a subclass of 
            // the the typeConstraint.
            //
            if (typeConstraint != null && !typeConstraint.IsAssignableFrom(requestedObjectType))
            {
                Tracer.Warning("TraceConfigurator: Object type [" + requestedObjectType.FullName + "] is not assignable to type [" + typeConstraint.FullName + "]. There are no acceptable type convertions.");
                return null;
            }

            // ok try using a default constructor
            ConstructorInfo constructInfo = requestedObjectType.GetConstructor(new System.Type[] { });
            // The type must have a public parameterless constructor, since child settings are
            // applied only as properties after construction.
            if (constructInfo == null)
            {
                Tracer.Warning("DOMConfigurator: Failed to find default constructor for type [" + requestedObjectType.FullName + "]");
                return null;
            }

            // create using default constructor
            createdObject = constructInfo.Invoke(BindingFlags.Instance | BindingFlags.Public,
                                                    null,
                                                    new object[] { },
                                                    CultureInfo.InvariantCulture);

            //
            // Set every child element as parameter of the created object
            //
            foreach (XmlNode node in element.ChildNodes)
            {
                if (node.NodeType == XmlNodeType.Element)
                {
                    // Child elements recurse through SetParameter, so nested objects can be
                    // configured to any depth.
                    this.SetParameter((XmlElement)node, createdObject);
                }
            }

            if (createdObject is IOptionHandler)
            {
                ((IOptionHandler)createdObject).ActivateOptions();
            }

            return createdObject;
        }

        #endregion Protected Instance Methods

        #region Private Static Fields

        static System.IO.FileSystemWatcher fileSystemWatcher = null;
        static string configFile = string.Empty;
        static bool configFileExists = false;
        /// <summary>
        /// This lock guards configFile and configFileExists across callers and the watcher's timer
        /// thread.
        /// </summary>
        static object syncObject = new object();

        #endregion Private Static Fields

        #region Private Instance Fields


        /// <summary>
        /// Config update mode.
        /// </summary>		
        private enum ConfigUpdateMode
        {
            /// <summary>
            /// Merge config with existing config.
            /// </summary>
            Merge = 0,

            /// <summary>
            /// Overwrite existing config with new config.
            /// </summary>
            Overwrite = 1
        }

        #endregion Private Instance Fields

        /// <summary>
        /// The XML element to look for configuration information.
        /// </summary>
        private const string CONFIGURATION_TAG = "trace";

        /// <summary>
        /// Trace config timeouts to reset filewatcher.
        /// </summary>
        private const int TimeoutMillis = 500;

        /// <summary>
        /// Timer delaying reconfiguration after a change of the watched file.
        /// </summary>
        private static Timer m_timer;

        /// <summary>
        /// The XML element to look for listener informat.
        /// </summary>		
        private const string LISTENER_TAG = "listener";

        /// <summary>
        /// The XML element used as reference to listener.
        /// </summary>
        private const string LISTENER_REF_TAG = "listener-ref";


        /// <summary>
        /// The XML element to look for root informat.
        /// </summary>
        private const string ROOT_TAG = "root";

        /// <summary>
        /// The XML element to look for loggers.
        /// </summary>
        private const string CATEGORY_TAG = "category";

        /// <summary>
        /// The XML element to look for data concerning the logging level.
        /// </summary>
        private const string LEVEL_TAG = "level";

        /// <summary>
        /// The XML element used to look for param element. 
        /// </summary>
        private const string PARAM_TAG = "param";

        /// <summary>
        /// The attribute that defines the name of a Listener to refer to.
        /// </summary>
        private const string REF_ATTR = "ref";
        /// <summary>
        /// The attribute that defines the value of a TraceListener or
        /// parameter that requires a string value.
        /// </summary>
        private const string VALUE_ATTR = "value";


        /// <summary>
        /// The attribute that defines the name of a Listener.
        /// </summary>
        private const string NAME_ATTR = "name";

        /// <summary>
        /// The attribute that defines the type name of a Listener.
        /// </summary>
        private const string TYPE_ATTR = "type";

        /// <summary>
        /// The additivity attribute.
        /// </summary>
        private const string ADDITIVITY_ATTR = "additivity";
        /// <summary>
        /// Attribute used to overwrite or merge with existing configuration settings.
        /// </summary>
        private const string CONFIG_UPDATE_MODE_ATTR = "update";

    }
}
