/*
 * Wraps one data-pool Field as an editable business field and keeps the model, the UI and the
 * scripting extensions in step. Writes through Value are verified first, then stored on the model
 * with a Verified or Erroneous state, then announced as a user action and as property changes.
 * Image and Zone map the model's first Source and its Zone rectangle to a document image and a WPF
 * Rect. The constructor subscribes to the model's PropertyChanged and OnTerminating unsubscribes.
 * Model changes made while any root UserCode flag or ScriptingUpdate is set are routed to
 * ValueSetByScripting or StateSetByScripting. The scripting hooks forward to ScriptingService and
 * turn a ScriptingException into RejectInternalNextData with code 2.
 */
using System;
using System.Windows;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Media;

using System.Drawing;
using System.Resources;
using System.IO;

using Lorvidex.Services;
using Lorvidex.Data.Events;
using DalmeVia.Common;

using DrabeTix.Data.Xml;
using DrabeTix.Data.Xml.Norm;

using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Unity;
using System.Globalization;
using DrabeTix.Rules.DataTypeLocator;
using DrabeTix.Runtime.Base;
using System.Runtime.Serialization;

namespace Lorvidex.Data
{
    /// <summary>
    /// KnownType lets data-contract serialization accept a TableBusinessCell wherever this type is
    /// declared.
    /// </summary>
    [KnownType(typeof(TableBusinessCell))]
    public class BaseXmlBusinessField : BusinessField, ISelectable, INormalizeValue
    {
        // The Model can be a normal Field on which the table cells are based and which can be accessed from the fields XML in the designer, or it can be the XML.
        // The table cells itself are no Field, but BusinessFields being no XML.
        protected Field innerModel;
        /// <summary>
        /// Cached document image for this field. The Image getter fills it lazily, and
        /// OnTerminating and the Image setter clear it.
        /// </summary>
        private BusinessImage image;
        /// <summary>
        /// Built lazily by FieldImageSource and dropped after every value change, so the next read
        /// rebuilds the snippet from current data.
        /// </summary>
        private FieldSnippedCache snippedCache;
        /// <summary>
        /// Starts true, and within this class it is only ever set to true, in
        /// innerModel_PropertyChanged.
        /// </summary>
        private bool vc = true;
        protected bool valueChanged
        {
            get
            {
                return vc;
            }
            set
            {
                vc = value;
            }
        }
        /// <summary>
        /// Taken from the parent document at construction and used only by the resource lookup in
        /// Name.
        /// </summary>
        private readonly CultureInfo displayCulture;

        protected LayoutService layoutService;
        protected ScriptingService scriptingService;
        
        /// <summary>
        /// Holds one entry per model alternative that has both an image and a non-empty zone,
        /// filled by AddAlternativeImageZones.
        /// </summary>
        public List<ImageZone> AlternativeImageZones { get; } = new List<ImageZone>();

        // Constructor
        public BaseXmlBusinessField(
            IUnityContainer services,
            BusinessDocument parent,
            BusinessField parentField,
            Field model,
            OutputField outputField) : base(services, parent, parentField)
        {
            this.displayCulture = parent.DisplayCulture;

            this.innerModel = model;
            // This handler keeps the model pointing at this object until OnTerminating removes it.
            this.innerModel.PropertyChanged += innerModel_PropertyChanged;
            this.outputField = outputField;
            this.layoutService = Services.Resolve<LayoutService>();
            this.scriptingService = Services.Resolve<ScriptingService>();
            this.DisableScripting = false;
            // Trainable stays 0 unless the current role is AutomationSpecialist and the output
            // field's practice either has the ART or ACT practice id or uses ART or FixART, in
            // which case it becomes 2.
            this.Trainable = 0;
            this.outputField = outputField;

            if (outputField != null)
            {
                // Check if this field is selected for training
                if (parent.RoleService.CurrentRole == Role.AutomationSpecialist)
                {
                    if (outputField.AutomationProperties.Practice != null)
                    {
                        if ((outputField.AutomationProperties.PracticeId == RDA_Names.ArtPracticeId) ||
                            (outputField.AutomationProperties.PracticeId == RDA_Names.ActPracticeId) ||
                            outputField.AutomationProperties.Practice.UseART || outputField.AutomationProperties.Practice.UseFixART)
                        {
                            this.Trainable = 2;
                        }
                    }
                }

                // An empty model value means nothing was detected: the sources and zone are wiped,
                // and the configured default value is filled in only when one is set.
                if (String.IsNullOrEmpty(model.Value))
                {
                    // Since we did not get any value during getting the batch, show that the value was not detected and delete all data:
                    model.Sources.Clear();
                    model.Zone = new Rectangle(0, 0, 0, 0);
                    if (!String.IsNullOrEmpty(outputField.CommonProperties.DefaultValue))
                    {
                        model.Value = outputField.CommonProperties.DefaultValue;
                    }
                }

                // Marks the model so that the empty-value rule is visible on the data side as a
                // NotNull annotation.
                if (outputField.CommonProperties.NotNull)
                {
                    innerModel.Annotations.Add(new Annotation(innerModel.OwnerDataPool, "NotNull"));
                }
            }

            if (innerModel.Alternatives.Count > 0)
            {
                AddAlternativeImageZones();
            }

            // Verification runs up front only when there is an output field and the document is
            // neither loading nor in a TAC run.
            if (outputField != null && !Document.TacInProgress && !Document.DocumentIsLoading)
            {
                // Validate up front
                ValueVerifyResult = OnVerifyValue(Value);
            }

            ApplicationType useInDesigner = ProjectManager.Instance.CurrentProject.Project.ApplicationStrategy.ApplicationType;

            // While loading in ERP or Express mode, the model's own value is passed back through
            // the Value setter so that it is verified, normalized and announced.
            // LoadingBusinessField marks this field for the scripting helper during that write and
            // is reset to null afterwards.
            if (Document.DocumentIsLoading)
            {
                if (useInDesigner == ApplicationType.ERP || useInDesigner == ApplicationType.Express)
                {
                    string value = model.Value;

                    scriptingService.CustomHelper.LoadingBusinessField = this;
                    this.Value = value;
                    scriptingService.CustomHelper.LoadingBusinessField = null;
                }
            }
        }

        private void innerModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            BusinessRoot root = this.Document.Root;

            // Without a root no flag is set and no scripting routing happens.
            if (root == null)
            {
                return;
            }

            valueChanged = true;

            // Check if the value was changed by scripting code
            if (root.UserCode || root.UserCode1 || root.UserCode2 || root.UserCode3 || root.UserCode4 || root.UserCode5 || root.UserCode6 || root.UserCode7 || scriptingService.ScriptingUpdate)
            {
                if (e.PropertyName.Equals("Value"))
                {
                    ValueSetByScripting();
                    return;
                }
                if (e.PropertyName.Equals("State"))
                {
                    StateSetByScripting();
                    return;
                }
            }
        }

        protected override void OnTerminating()
        {
            if (this.image != null)
            {
                this.image = null;
            }
            // The model handler is detached before base termination so that late model changes do
            // not reach a terminated field.
            this.innerModel.PropertyChanged -= innerModel_PropertyChanged;
            base.OnTerminating();
        }

        /// <summary>
        /// Forces FieldImageSource to build a new snippet on its next read.
        /// </summary>
        public void SetSnippedCacheNull()
        {
            this.snippedCache = null;
        }

        public OutputField OutputField
        {
            get
            {
                return outputField;
            }
        }

        public bool DisableScripting
        {
            get; 
            set;
        }

        public override bool IsReadOnly
        {
            get
            {
                // A field without an output field is never read-only.
                if (OutputField == null)
                {
                    return false;
                }
                return OutputField.PresentationProperties.ReadOnly;
            }
        }

        public override string Name
        {
            get
            {
                OutputField of = OutputField;
                if (of != null && of.PresentationProperties != null && !String.IsNullOrEmpty(of.PresentationProperties.Label))
                {
                    return of.PresentationProperties.Label;
                }

                // Look for a predefined translation based on the document name and the field name.
                string predef = null;
                if (((BusinessDocument)Parent).Model != null && outputField != null)
                {
                    predef = Lorvidex.Data.Properties.Resources.ResourceManager.GetString("PredefField_" + ((BusinessDocument)Parent).Model.Name + "_" + outputField.Name, displayCulture);
                }
                if (predef != null)
                {
                    return predef;
                }
#pragma warning disable IDE0031 // Null-Prüfung verwenden
                if (this.Model != null)
#pragma warning restore IDE0031 // Null-Prüfung verwenden
                {
                    return this.Model.Name;
                }
                return string.Empty;
            }
        }

        public override string Value
        {
            get
            {
                // A field that is not ready reads as empty rather than touching the model.
                if (!IsReady)
                {
                    return string.Empty;
                }

                return Model.Value;
            }
            set
            {
                // Writes to a read-only field are dropped silently, while a write to a field that
                // is not ready throws.
                if (IsReadOnly)
                {
                    return;
                }

                if (!IsReady)
                {
                    throw new InvalidOperationException();
                }

                // First verify
                ValueVerifyResult = OnVerifyValue(value);

                if (ValueVerifyResult != null)
                {
                    // A failed verification blocks the write unless TransferValueWithErrors allows
                    // erroneous values through.
                    if (!ValueVerifyResult.Success && !TransferValueWithErrors)
                    {
                        // Do not change the value, which has errors for the case that writing back to the dll is not allowed.
                        return;
                    }
                }

                // Normalize the verified value
                string normalizedValue = value;
                // The Input can be changed by the Normalization process
                if (ValueVerifyResult != null)
                {
                    normalizedValue = ValueVerifyResult.NormalizedValue;
                }

                // The previous value is captured before the model changes because both the user
                // action and OnValueChanged need it.
                string originalValue = Value;
                Model.Value = normalizedValue;

                // After changing the value, we don't want to show all zones
                Document.ShowAllFieldZones = false;

                // The model state follows the verification result, so a value stored despite
                // errors is marked Erroneous.
                if (this.ValueVerifyResult.Success)
                {
                    this.Model.State = DataState.Verified;
                }
                else
                {
                    this.Model.State = DataState.Erroneous;
                }

                // Set tab stop to true if this field is still active
                IFieldFilter ff = layoutService.CurrentFilter;
                IsTabStop = ff.IsFieldActive(this);

                IEventAggregator ea = Services.Resolve<IEventAggregator>();

                // The user action records the value as passed in, while the model holds the
                // normalized value.
                ChangeFieldValueUserAction userAction = new ChangeFieldValueUserAction(DateTime.Now, this, originalValue, value);
                ea.GetEvent<UserActionEvent>().Publish(userAction);

                // Fire event
                SendPropertyChanged("Value");
                snippedCache = null; // The old cache is wrong, but the bindings haven't updated yet
                SendPropertyChanged("FieldImageSource");
                OnValueChanged(originalValue, Model.Value);
            }
        }

        public void AddModifiedZoneAnnotation()
        {
            // The annotation is added only when absent, so repeated zone edits leave a single
            // marker.
            if (Model.Annotations[ANNOTATION_MODIFIED_ZONE] == null)
            {
                Annotation annotation = new Annotation(Model.OwnerDataPool, ANNOTATION_MODIFIED_ZONE);
                Model.Annotations.Add(annotation);
            }
        }
        public void RemoveModifiedAnnotations()
        {
            Annotation anno = Model.Annotations[ANNOTATION_MODIFIED_ZONE];
            if (anno != null)
            {
                Model.Annotations.Remove(anno);
            }
        }

        public override bool DisableBELRAVELActivateNextField
        {
            get
            {
                return scriptingService.DisableBELRAVELActivateNextField;
            }
        }

        /// <summary>
        /// Returns false when an extension threw, or when the field is Erroneous after the
        /// dispatch. The belravel flag is cleared only on success.
        /// </summary>
        public override bool FieldDeactivatedScriptingExtension()
        {
            var m = innerModel;
            try
            {
                // The belravel flag travels with the deactivation so that extensions can
                // distinguish that case.
                scriptingService.SendFieldDeactivated(this.Document, m, this.belravel);
            }
            catch (ScriptingException se)
            {
                ((BusinessApplication)Document.Root.Application).RejectInternalNextData(se.Message, 2);
                return false;
            }

            this.belravel = false;
            // The state is read after the dispatch, so an extension that marks the model Erroneous
            // keeps the caller from leaving the field.
            return (m.State != DataState.Erroneous);
        }

        public override void FieldActivatedScriptingExtension()
        {
            var m = innerModel;
            try
            {
                // belravel is cleared only when the activation dispatch did not throw.
                scriptingService.SendFieldActivated(this.Document, m);
                // Reset after Datapool reopen
                this.belravel = false;
            }
            catch (ScriptingException se)
            {
                ((BusinessApplication)Document.Root.Application).RejectInternalNextData(se.Message, 2);
            }
        }

        public override void FieldChangedScriptingExtension(string oldValue)
        {
            var m = innerModel;
            try
            {
                // Extension failures reach this point as a ScriptingException because
                // ScriptingService.ReportError always throws.
                scriptingService.SendFieldChanged(Document, m, oldValue);
            }
            catch (ScriptingException se)
            {
                ((BusinessApplication)Document.Root.Application).RejectInternalNextData(se.Message, 2);
            }
        }

        public override void FieldChangedScriptingExtensionWS(string oldValue)
        {
            // Check boxes get no web-service change handling at all.
            if (this is CheckBoxBusinessField)
            {
                // do nothing
            }
            else
            {
                var m = innerModel;

                try
                {
                    // The Confirmed annotation is set to "true" before the dispatch so that
                    // extensions see the confirmation while they run.
                    if (IsConfirmed)
                    {
                        if (m.Annotations["Confirmed"] == null)
                        {
                            m.Annotations.Add(new Annotation(m.OwnerDataPool, "Confirmed", "true"));
                        }
                        else
                        {
                            m.Annotations["Confirmed"].Value = "true";
                        }
                    }

                    bool valid = scriptingService.SendFieldChangedWS(Document, m, oldValue);
                    if (!valid)
                    {
                        // This annotation exists only if IsConfirmed added it above or it was
                        // already present on the model, so it is updated only when it exists.
                        if (m.Annotations["Confirmed"] != null)
                        {
                            m.Annotations["Confirmed"].Value = "false";
                        }
                    }

                    // An existing verification result is kept; a new one built from the dispatch
                    // outcome is created only when none exists.
                    if (ValueVerifyResult == null)
                    {
                        ValueVerifyResult = new ValueVerifyResult(Value, valid);
                    }
                }
                catch (ScriptingException se)
                {
                    ((BusinessApplication)Document.Root.Application).RejectInternalNextData(se.Message, 2);
                }
            }
        }

        public override void FieldToShowScriptingExtension()
        {
            var m = innerModel;
            try
            {
                // The string returned by the dispatch is discarded here; only its side effects on
                // the model count.
                scriptingService.SendFieldToShow(this.Document, m);
            }
            catch (ScriptingException se)
            {
                // It's better than nothing, but we can't do the right thing here, because we don't have 
                // an Interaction with the Display Cancel/Retry etc.
                ((BusinessApplication)Document.Root.Application).RejectInternalNextData(se.Message, 2);
            }
        }

        public virtual void RefreshCheckresult(CheckResult cr)
        {
            // Refreshing a check result always shows it as an error.
            this.SetCheckResultError(cr);
        }

        public virtual void SetCheckResultError(CheckResult checkResult)
        {
            // The check result's message becomes the field message, and its Field is copied into
            // Path before the tab stop and the Message and HasError bindings are refreshed.
            var vvr = new ValueVerifyResult(Value, false, checkResult.Message);
            ValueVerifyResult = vvr;
            checkResult.Path = checkResult.Field;
            UpdateTabStop();
            SendPropertyChanged("Message");
            SendPropertyChanged("HasError");
        }

        public virtual void SetCheckResultSuccess(CheckResult checkResult)
        {
            // Same sequence as SetCheckResultError, but with a successful result that still
            // carries the check message.
            var vvr = new ValueVerifyResult(Value, true, checkResult.Message);
            ValueVerifyResult = vvr;
            checkResult.Path = checkResult.Field;
            UpdateTabStop();
            SendPropertyChanged("Message");
            SendPropertyChanged("HasError");
        }

        public void SetError(string message)
        {
            // For a grid, the current cell's verification message replaces the given message. A
            // document check result for that cell's field and row takes precedence over both.
            if (this is BusinessDataGrid)
            {
                var fieldCell = ((BusinessDataGrid)this).GetCurrentFieldCell();
                if (fieldCell != null)
                {
                    message = fieldCell.VerifyResult.Message;
                    CheckResult checkresult = Document.GetCheckResult(fieldCell.Field, fieldCell.FieldRow.RowIndex);
                    if (checkresult != null)
                    {
                        SetCheckResultError(checkresult);
                        return;
                    }
                }
            }
            else if (Document.Root.CheckResult.ContainsKey(Model.Name)) // For table fields we cannot compare the FieldName
            {
                SetCheckResultError(Document.Root.CheckResult[Model.Name]);
                return;
            }

            var vvr = new ValueVerifyResult(Value, false, message);
            ValueVerifyResult = vvr;
            UpdateTabStop();
            SendPropertyChanged("Message");
            SendPropertyChanged("HasError");
        }

        public void ClearError()
        {
            // While a root check result exists for this model name, clearing is skipped so that
            // the check error stays visible.
            if (Document.Root.CheckResult.ContainsKey(Model.Name))
            {
                return;
            }
            var vvr = new ValueVerifyResult(Value, true);
            ValueVerifyResult = vvr;
            SendPropertyChanged("Message");
            SendPropertyChanged("HasError");
            UpdateTabStop();
        }

        // Set tab stop to false if this field is inactive
        private void UpdateTabStop()
        {
            // This reads the layout filter through the document, while the Value setter uses the
            // injected layoutService.
            var ff = Document.LayoutService.CurrentFilter;
            IsTabStop = ff.IsFieldActive(this);
        }

        /// <summary>
        /// Is called when the Value was set by scripting code.
        /// </summary>
        protected virtual void ValueSetByScripting()
        {
            SendPropertyChanged("Value");
        }

        /// <summary>
        /// Is called when the State was set by scripting code.
        /// </summary>
        protected virtual void StateSetByScripting()
        {
           // Erroneous shows an error with an empty message, which SetError may replace with a
           // check-result message. Verified clears it, and other states change nothing.
           switch (innerModel.State)
           {
               case DataState.Erroneous:
                   this.SetError("");
                   break;

               case DataState.Verified:
                   this.ClearError();
                   break;
           }
        }

        public override ValueVerifyResult OnVerifyValue(string value)
        {
            // An empty value on a NotNull output field fails with the resource message before any
            // other check runs.
            if (OutputField != null && OutputField.CommonProperties.NotNull)
            {
                if (String.IsNullOrEmpty(value))
                {
                    return new ValueVerifyResult(value, false, Lorvidex.Data.Properties.Resources.EmptyValueNotAllowed);
                }
            }

            if (!String.IsNullOrEmpty(value))
            {
                NormSequence normSequence = this.NormSequence;
                if (normSequence != null)
                {
                    NormResult nr = normSequence.Normalize(value);
                    if (!nr.Succeeded)
                    {
                        string message = Lorvidex.Data.Properties.Resources.ValueHasWrongFormat;
                        if (!String.IsNullOrEmpty(nr.Message))
                        {
                            message = nr.Message;
                        }
                        return new ValueVerifyResult(value, false, message);
                    }
                }
            }

            // Values that pass the checks above are decided by the base verification.
            return base.OnVerifyValue(value);
        }

        // Data (Value, Zone and Image)
        public override BusinessImage Image
        {
            get
            {
                if (!IsReady)
                {
                    return null;
                }

                // The cached image is returned as is; the search below runs only while no image
                // has been found.
                if (this.image != null)
                {
                    return this.image;
                }
                else
                {
                    if (Model.Sources.Count > 0)
                    {
                        BusinessDocument doc = Document;
                        if (doc == null)
                        {
                            return null;
                        }
                        // Only the first source is matched, by Guid, against the document's
                        // images. If nothing matches, the cache stays null and the search repeats
                        // on the next read.
                        DrabeTix.Data.Xml.Source src = Model.Sources[0];
                        foreach (BusinessImage businessImage in doc.Images)
                        {
                            if (businessImage.Model == null)
                            {
                                continue;
                            }

                            if (businessImage.Model.Guid.Equals(src.Guid))
                            {
                                this.image = businessImage;
                                break;
                            }
                        }
                    }
                }

                return this.image;
            }
            set
            {
                // Sources are cleared only when an image is currently resolved, so unmatched
                // sources survive a set.
                if (Image != null)
                {
                    // New Image -> delete old Sources
                    Model.Sources.Clear();
                }

                this.image = null;

                if (value != null)
                {
                    IDataNode innerModel = (IDataNode)value.Model;
                    DataPool dataPool = Model.OwnerDataPool;
                    // The new image's model node is imported into this field's data pool and added
                    // as the field's source.
                    DrabeTix.Data.Xml.ImageSource imageSource = new DrabeTix.Data.Xml.ImageSource(dataPool, dataPool.ImportNode(innerModel).InnerXmlNode);
                    Model.Sources.Add(imageSource);
                }
                else
                {
                    // Setting no image empties the zone through the Zone setter, which also
                    // records a zone user action and the modified-zone annotation.
                    Zone = Rect.Empty;
                }

                // Event "Image" is not used in the technical viewer, therefore no user action event is needed:
                SendPropertyChanged("Image");
            }
        }
        private void AddAlternativeImageZones()
        {
            this.AlternativeImageZones.Clear();
            foreach (IField alternative in innerModel.Alternatives)
            {
                // Each alternative is wrapped in a temporary XmlBusinessField that shares this
                // field's output field, so Image and Zone resolve exactly as they would for a
                // regular field.
                BaseXmlBusinessField bxbf = new XmlBusinessField(this.Services, Document, null, (Field)alternative, OutputField);

                if (bxbf.Image != null)
                {
                    if (!bxbf.Zone.IsEmpty)
                    {
                        // The zone keeps the alternative's own state alongside its image and
                        // rectangle.
                        AlternativeImageZones.Add(new ImageZone(bxbf.Image, bxbf.Zone, alternative.State));
                    }
                }
            }
        }
        public override Rect Zone
        {
            get
            {
                // A missing or unready model reads as Rect.Empty rather than a zero-sized
                // rectangle at the origin.
                if (Model == null || !IsReady)
                {
                    return Rect.Empty;
                }

                Rectangle zone = Model.Zone;
                return new Rect(zone.X, zone.Y, zone.Width, zone.Height);
            }

            set
            {
                Rect original = Zone;

                if (value.IsEmpty)
                {
                    Model.Zone = Rectangle.Empty;
                }
                else
                {
                    // Convert.ToInt32 rounds to the nearest even integer, so an X of 10.5 is
                    // stored as 10 and 11.5 as 12.
                    Model.Zone = new Rectangle(Convert.ToInt32(value.X), Convert.ToInt32(value.Y), Convert.ToInt32(value.Width), Convert.ToInt32(value.Height));
                }
                // Every zone set, including clearing it, marks the model as having a modified
                // zone.
                AddModifiedZoneAnnotation();

                IEventAggregator ea = Services.Resolve<IEventAggregator>();

                // The user action holds the zone read before the change and the requested Rect,
                // not the rounded stored one.
                ChangeFieldZoneUserAction userAction = new ChangeFieldZoneUserAction(DateTime.Now, this, original, value);
                ea.GetEvent<UserActionEvent>().Publish(userAction);

                // Change zone
                SendPropertyChanged("Zone");
            }
        }

        public virtual System.Windows.Media.ImageSource FieldImageSource
        {
            get
            {
                // The snippet is built on first read after creation or after any invalidation and
                // is then reused.
                if (this.snippedCache == null)
                {
                    this.snippedCache = new FieldSnippedCache(this);
                }

                return this.snippedCache.ImageSource;
            }
        }

        public override SchemaItem SchemaItem
        {
            get
            {
                // A missing document, document type or schema service yields null instead of a
                // lookup.
                if (Document == null || Document.DocumentType == null || Document.DocumentType.SchemaService == null)
                {
                    return null;
                }
                else
                {
                    string path = SchemaItem.GetPath(this);
                    return Document.DocumentType.SchemaService.GetElementByPath(path);
                }
            }
        }

        internal Field Model
        {
            get
            {
                return innerModel;
            }
        }

        public override string Normalize(string value)
        {
            NormSequence normSequence = this.NormSequence;
            if (normSequence == null)
            {
                return null;
            }

            NormResult nr = normSequence.Normalize(value);
            if (nr.Succeeded)
            {
                return nr.Value;
            }

            return null;
        }

        private NormSequence NormSequence
        {
            get
            {
                return null;
            }
        }

        public override Location[] GetLocations(FulltextData fulltext)
        {
            // No fulltext locations are reported for any input.
            return new Location[0];
        }

        /// <summary>
        /// Annotation name used by AddModifiedZoneAnnotation and RemoveModifiedAnnotations.
        /// </summary>
        public static string ANNOTATION_MODIFIED_ZONE = ViewModel.TableCellARTLearning;

    }
}
