/*
 * Builds and drives an indexing mask: editor controls for the configured index fields, placed in a
 * parent container. It loads the editors from the selected documents and the stock through one
 * shared script context, runs the field scripts, validates input and writes changed values back.
 * The constructor reads registry settings, subscribes to selection and stock events and builds one
 * script context per field. SetParent then renders the mask, and SelectDocuments loads the current
 * selection. Four counters (m_Collecting, m_Validating, m_Updating, m_SavingChanges) stop control
 * events, validation and saving from re-entering each other. Dirty proxy buffers are flushed under
 * a stock write lock.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Diagnostics;
using System.Windows.Forms;
using System.Threading;
using System.IO;
using System.Reflection;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Win32;

using BalloonCS;

using Nordaza.Scan;
using Nordaza.Scan.App;
using Nordaza.Scan.Areas;
using Nordaza.Scan.DocumentModel;
using Nordaza.Scan.Indexing;
using Nordaza.Scan.Indexing.FieldTypes;
using Nordaza.Scan.App.Scripting;
using Nordaza.Clients.CommonLibrary;
using System.Text;

namespace Nordaza.Scan.Indexing {
	public class Indexing : IDisposable {
		/// <summary>
		/// Name of the field whose combo box selection is being validated right now; it is set only
		/// while comboBox_SelectedIndexChanged runs and is empty at every other time.
		/// </summary>
		internal static string SelectedComboBoxName
		{
			get { return m_selectedComboBoxName; }
		}
		private static string m_selectedComboBoxName = string.Empty;

		/// <summary>
		/// Name of the focused combo box's field while control_Leave validates the control being
		/// left; control_Leave's finally block resets it to empty.
		/// </summary>
		internal static string DropDownClickedComboBoxName
		{
			get { return m_dropDownClickedComboBoxName; }
		}
		private static string m_dropDownClickedComboBoxName = string.Empty;
		/// <summary>
		/// Static, so all instances share it; while it is true, control_Leave skips validation
		/// entirely.
		/// </summary>
		private static bool m_ProfileIsChanging = false;

		/// <summary>
		/// Lazily read registry flags, where null means "not read yet"; the static properties near
		/// the end of the class fill them on first access and keep the value for the whole process.
		/// </summary>
		private static bool? allowIndexFieldInitChoices;
		private static bool? executeUpdateScriptForMultiselection;

		private Form m_Form;
		private ContainerControl m_Parent;
		private IndexingMaskConfig m_Cfg;
		private IDocumentSelection m_Selection;
		/// <summary>
		/// Built from the document fields' scripts in InitializeScriptContext;
		/// MustExecuteSelectionScript uses it to decide whether Selection scripts run when a
		/// document is accessed.
		/// </summary>
		private EScriptMode m_DocumentScriptMode;
		/// <summary>
		/// Both lists are rebuilt by ListDocuments and never contain deleted documents;
		/// m_AllDocuments covers the whole stock, m_SelectedDocuments only the current selection.
		/// </summary>
		private DocumentList m_AllDocuments = new DocumentList();
		private DocumentList m_SelectedDocuments = new DocumentList();
		private ScriptContext m_CommonScriptContext;
		/// <summary>
		/// One context per Field, shared by all row editors of that field; it is set to null on
		/// dispose, which Execute checks before running any script.
		/// </summary>
		private Dictionary<Field, FieldScriptContext> m_ScriptContexts = new Dictionary<Field, FieldScriptContext>();
		/// <summary>
		/// Every editor in creation order, which is also the tab order that LinkTabSequence turns
		/// into a cycle.
		/// </summary>
		private List<Editor> m_Editors = new List<Editor>();
		/// <summary>
		/// Only row-0 editors (Index 0) go into these two lists, so per-field scripts run once per
		/// field rather than once per row.
		/// </summary>
		private List<Editor> m_GlobalFields = new List<Editor>();
		private List<Editor> m_DocumentFields = new List<Editor>();
		private Editor m_SelectedField;
		private RectangularAreaSync m_RectAreaSync;
		private ErrorProvider m_ErrorProvider;
		private MessageBalloon m_ErrorBalloon;
		/// <summary>
		/// Maps a UserSystem name to the IIndexingUser instance found by LoadUserSystems; the user
		/// selection dialog needs an entry here to open.
		/// </summary>
		private Hashtable m_UserSystems = new Hashtable();
		private EventHandler m_ResizeHandler;
		/// <summary>
		/// Reentrancy counters: m_Collecting makes SaveChanges skip validation while values are
		/// loading, m_Validating makes nested ValidateControl calls skip scripts, m_Updating makes
		/// change handlers ignore programmatic updates, and m_SavingChanges blocks nested saves.
		/// </summary>
		private int m_Collecting;
		private int m_Validating;
		private int m_Updating;
		private int m_SavingChanges;
		/// <summary>
		/// m_FieldValidated caches the last ValidateControl result in m_FieldValueOK; any edit,
		/// Enter or Leave resets it, so the next validation runs fully again.
		/// </summary>
		private bool m_FieldValidated;
		private bool m_FieldValueOK;
		private bool m_StockInitScriptExecuted;
		private bool m_bIndexingFieldInitialized = false;
		/// <summary>
		/// Number of 100 ms sleeps after an error balloon is shown; the constructor clamps it to
		/// 0..30, so the pause is at most 3 seconds.
		/// </summary>
		private int m_iBallonDelay;
		private bool m_ValidateSelectedControlOnly = false;
		private bool m_ArchivingStarted;
		private DateTime m_dtInitialDateTime;

		/// <summary>
		/// Leaves the configuration, the selection and the script contexts null.
		/// </summary>
		internal Indexing() {
			// Used by unit test case only
		}

		public Indexing(IndexingMaskConfig cfg, IDocumentSelection selection) {
			m_Cfg = cfg;
			m_Selection = selection;

			// IndexingBalloonDelay
			string sKey = "L:IndexingBalloonDelay";
			// Stays 0 when the value is missing. RetrieveRegistryValue(false, ...) reads
			// HKEY_CURRENT_USER. Example: "45" is clamped to 30 (3 s), and "-5" gives 0. A missing
			// or non-numeric value leaves the default of 0.
			int iData = 0;
			if(RetrieveRegistryValue(false, "SOFTWARE\\NORDAZA\\NORDAZA_ARCHIVE\\6.0\\Scan\\HKLM\\ScanGlobalSettings", sKey, out iData)) {
				if(iData < 0)
					m_iBallonDelay = 0;
				else {
					if(iData > 30)
						iData = 30;
					m_iBallonDelay = iData;
					Trace.WriteLine("Applying custom IndexingBalloonDelay from registry: " + m_iBallonDelay.ToString(), "4.LOGSEV");
				}
			}
			// ValidateSelectedControlOnly
			sKey = "B:ValidateSelectedControlOnly";
			// Only the text "true", in any case, turns the option on; any other non-empty value
			// turns it off, and a missing key or value keeps the default of false.
			RegistryKey pKey = Registry.CurrentUser.OpenSubKey("Software\\NORDAZA\\NORDAZA_ARCHIVE\\6.0\\Scan\\HKLM\\CustomSettings");
			if(pKey != null) {
				string sValue = (string)pKey.GetValue(sKey);
				if(!string.IsNullOrEmpty(sValue)) {
					m_ValidateSelectedControlOnly = sValue.Equals("true", StringComparison.InvariantCultureIgnoreCase);
					Trace.WriteLine("Applying custom ValidateSelectedControlOnly from registry: " + sValue, "4.LOGSEV");
				}
			}
			// These four subscriptions are removed in Dispose with matching delegates; they must
			// stay paired.
			m_Selection.BeforeSelectionChange += new SelectionChangeEventHandler(m_Selection_BeforeSelectionChange);
			m_Selection.PersistentStock.DocumentChange += new DocumentChangeEventHandler(PersistentStock_DocumentChange);
			m_Selection.PersistentStock.StockChange += new StockChangeEventHandler(PersistentStock_StockChange);
			m_Selection.DocPropertyChange += new DocPropertyChangeEventhandler(m_Selection_DocPropertyChange);

			// The proxies cover top-level fields and every row of set children, flattened into one
			// list. The common context is created and bound to the stock under a read lock.
			FieldList fields = CreateFieldProxies(m_Cfg.Fields);
			using(new StockReadLock(selection.PersistentStock)) {
				IStock stock = selection.Stock;
				m_CommonScriptContext = new ScriptContext(fields, m_Cfg.References);
				m_CommonScriptContext.StockProxy.SetStock(stock);
			}

			// This must run after the common context exists, because each FieldScriptContext wraps
			// m_CommonScriptContext.
			this.InitializeScriptContext(m_Cfg.Fields);
			this.m_CommonScriptContext.ApplicationProxy.ScriptTrace("DocumentScriptMode = " + this.m_DocumentScriptMode.ToString());

			LoadUserSystems();
			// These names are static and shared, so a new instance resets whatever an earlier one
			// left behind.
			m_selectedComboBoxName = string.Empty;
			m_dropDownClickedComboBoxName = string.Empty;
		}

		/// <summary>
		/// Clears the compiled script cache and resets the mode to Off, so the mode flags are
		/// rebuilt from the current fields only.
		/// </summary>
		private void InitializeScriptContext(IList fields) {
			Nordaza.Scan.App.Scripting.CompiledAssemblyCache.ClearCache();
			m_DocumentScriptMode = EScriptMode.Off;

			InitializeChildScriptContexts(fields);
		}

		/// <summary>
		/// Recurses into set fields; field.Children[i] is the list of child fields for row i of the
		/// set, and each row gets its own contexts.
		/// </summary>
		private void InitializeChildScriptContexts(IList fields) {
			foreach(Field field in fields) {
				InitializeScriptContext(field);
				if((field.FieldType as FieldTypeSet) != null) {
					for(int i = 0; i < field.Children.Count; ++i) {
						InitializeChildScriptContexts(field.Children[i]);
					}
				}
			}
		}

		/// <summary>
		/// Assigns the selection to the field even when a context already exists; only the first
		/// call per field creates one. For document-owned fields, an Initialize script ORs in
		/// Version10_Fast and a Selection script ORs in Version9.
		/// </summary>
		private void InitializeScriptContext(Field field) {
			field.Selection = m_Selection;
			if(m_ScriptContexts.ContainsKey(field))
				return;
			FieldScriptContext ctx = new FieldScriptContext(m_CommonScriptContext, field);
			m_ScriptContexts[field] = ctx;
			if(field.Owner.Owner == FieldOwner.Type.Document) {
				if(ctx[ScriptType.Initialize] != null)
					m_DocumentScriptMode |= EScriptMode.Version10_Fast;
				if(ctx[ScriptType.Selection] != null)
					m_DocumentScriptMode |= EScriptMode.Version9;
			}
		}

		/// <summary>
		/// Dispose(false) does nothing, because all cleanup here touches managed objects and runs
		/// only when disposing.
		/// </summary>
		~Indexing() {
			Dispose(false);
		}

		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Order matters: the resize handler is removed while m_Parent is still set, and
		/// SetParent(null) then unhooks FormClosing and disposes the mask. The selection events are
		/// unsubscribed before the script contexts are disposed, so no handler runs against
		/// disposed contexts.
		/// </summary>
		protected virtual void Dispose(bool disposing) {
			if(disposing) {
				if(this.m_ResizeHandler != null && m_Parent != null) {
					m_Parent.Resize -= this.m_ResizeHandler;
				}
				SetParent(null);
				if(m_Selection != null) {
					m_Selection.BeforeSelectionChange -= new SelectionChangeEventHandler(this.m_Selection_BeforeSelectionChange);
					m_Selection.PersistentStock.DocumentChange -= new DocumentChangeEventHandler(this.PersistentStock_DocumentChange);
					m_Selection.PersistentStock.StockChange -= new StockChangeEventHandler(this.PersistentStock_StockChange);
					m_Selection.DocPropertyChange -= new DocPropertyChangeEventhandler(this.m_Selection_DocPropertyChange);
					m_Selection = null;
				}
				DisposeScriptContexts();
				// When the parent was already null, SetParent returned early, so this call is what
				// clears the error UI and the editor lists.
				DisposeMask();
			}
		}

		/// <summary>
		/// After this, m_ScriptContexts is null, so Execute logs "Skipping script" and returns
		/// false instead of running anything.
		/// </summary>
		private void DisposeScriptContexts() {
			Nordaza.Scan.App.Scripting.CompiledAssemblyCache.ClearCache();
			if(m_ScriptContexts != null) {
				foreach(ScriptContext context in m_ScriptContexts.Values) {
					if(context != null)
						context.Dispose();
				}
				m_ScriptContexts.Clear();
			}
			m_ScriptContexts = null;
			if(m_CommonScriptContext != null) {
				m_CommonScriptContext.Dispose();
				m_CommonScriptContext = null;
			}
		}

		/// <summary>
		/// The controls are copied to an array before Clear, because Clear empties the collection
		/// being disposed. The parent is disabled during removal, and controls already disposed
		/// together with their container are skipped.
		/// </summary>
		private void DisposeMask() {
			HideAllErrors();
			if(m_ErrorBalloon != null) {
				m_ErrorBalloon.Dispose();
				m_ErrorBalloon = null;
			}
			if(m_ErrorProvider != null) {
				m_ErrorProvider.Dispose();
				m_ErrorProvider = null;
			}
			if(m_Parent != null && m_Parent.Controls.Count > 0) {
				Control[] controls = new Control[m_Parent.Controls.Count];
				m_Parent.Controls.CopyTo(controls, 0);
				m_Parent.Enabled = false;
				m_Parent.Controls.Clear();
				foreach(Control control in controls) {
					if(!control.IsDisposed)
						control.Dispose();
				}
				m_Parent.Enabled = true;
			}
			m_Editors.Clear();
			m_GlobalFields.Clear();
			m_DocumentFields.Clear();
			m_SelectedField = null;
		}

		public static bool ProfileIsChanging
		{
			get { return m_ProfileIsChanging; }
			set { m_ProfileIsChanging = value; }
		}

		/// <summary>
		/// Mirrored into ApplicationProxy.IsArchiving so scripts can see it; while it is true,
		/// control_Leave does not validate.
		/// </summary>
		public bool ArchivingStarted
		{
			get { return this.m_ArchivingStarted; }
			set { 
				this.m_ArchivingStarted = value;
				m_CommonScriptContext.ApplicationProxy.IsArchiving = value;
			}
		}

		public ContainerControl Parent {
			get { return m_Parent; }
		}

		/// <summary>
		/// Setting the same parent again is a no-op, so it neither re-renders nor loses entered
		/// values. The FormClosing subscription moves to the form that contains the new parent, and
		/// a null parent tears the mask down.
		/// </summary>
		public void SetParent(ContainerControl parent) {
			if(m_Parent == parent)
				return;
			if(m_Form != null)
				m_Form.FormClosing -= new FormClosingEventHandler(form_FormClosing);
			if(parent != null) {
				m_Form = SearchForm(parent);
				if(m_Form != null)
					m_Form.FormClosing += new FormClosingEventHandler(form_FormClosing);
			}
			m_Parent = parent;
			if(m_Parent != null)
				RenderMask();
			else
				DisposeMask();
		}

		public RectangularAreaSync RectAreaSync {
			get { return m_RectAreaSync; }
			set { m_RectAreaSync = value; }
		}

		private DocumentList AllDocuments {
			get { return m_AllDocuments; }
		}

		private DocumentList SelectedDocuments {
			get { return m_SelectedDocuments; }
		}

		/// <summary>
		/// The last selected document stands for "the" document in a single selection and is the
		/// current position for GotoNextDocument.
		/// </summary>
		private IDocument GetSelectedDocument() {
			return m_SelectedDocuments.LastDocument;
		}

		/// <summary>
		/// True as soon as any of the given documents is in the current selection.
		/// </summary>
		private bool ContainsSelectedDocument(IDocument[] documents) {
			foreach(IDocument document in documents) {
				if(m_SelectedDocuments.Contains(document))
					return true;
			}
			return false;
		}

		/// <summary>
		/// Deleted documents are skipped in both lists. The stock is enumerated under a read lock,
		/// and the counts are published to ApplicationProxy so scripts can read them.
		/// </summary>
		private void ListDocuments() {
			m_SelectedDocuments.Clear();
			foreach(IDocument document in m_Selection) {
				if(document.DocState != DocState.Deleted)
					m_SelectedDocuments.Add(document);
			}

			m_AllDocuments.Clear();
			using(new StockReadLock(m_Selection.PersistentStock)) {
				foreach(IDocument document in m_Selection.Stock.Documents) {
					if(document.DocState != DocState.Deleted)
						m_AllDocuments.Add(document);
				}
			}

			m_CommonScriptContext.ApplicationProxy.DocumentCount = this.AllDocuments.Count;
			m_CommonScriptContext.ApplicationProxy.SelectedDocumentCount = this.SelectedDocuments.Count;
		}

		/// <summary>
		/// Version9 runs the script for a single selection, and for multiple documents only when
		/// RunInitScript is set and the document is not yet initialized. Example: with 3 selected,
		/// RunInitScript true and doc2 initialized, it runs for doc1 and doc3. Version10_Fast never
		/// runs it, Version10_Full always does, and any other mode never does.
		/// </summary>
		private bool MustExecuteSelectionScript(IDocument document) {
			switch(m_DocumentScriptMode) {
				default:
					return false;
				case EScriptMode.Version9:
					if(m_SelectedDocuments.Count == 1)
						return true;
					if(m_Selection.RunInitScript == false)
						return false;
					if(document.InitScriptExecuted)
						return false;
					return true;
				case EScriptMode.Version10_Fast:
					return false;
				case EScriptMode.Version10_Full:
					return true;
			}
		}

		/// <summary>
		/// Returns true only when the script ran without throwing; a missing context gives false
		/// with no visible error. A thrown exception is stored on the editor and shown in the
		/// balloon. ShutdownException is rethrown after being shown so SelectDocuments can request
		/// an application shutdown.
		/// </summary>
		private bool Execute(ScriptType scriptType, Editor editor) {
			if(m_ScriptContexts == null) {
				Trace.WriteLine("Skipping script", "4.LOGSEV");
				return false;
			}
			if(!m_ScriptContexts.ContainsKey(editor.Field)) {
				Trace.WriteLine("Missing script context for field " + editor.Field.Name, "2.LOGSEV");
				return false;
			}
			HideError(editor);
			FieldScriptContext context = m_ScriptContexts[editor.Field];
			try {
				context.Execute(scriptType, editor);
				return true;
			} catch(Exception ex) {
				editor.ScriptError = ex;
				ShowError(editor);
				if(ex is ShutdownException)
					throw;
				return false;
			}
		}

		/// <summary>
		/// Stores the field's row count in a stock attribute named like "Indexing:Amount:count" for
		/// a field named Amount; RestoreRowCount reads the same key during the next render.
		/// </summary>
		private void SaveRowCount(Editor editor) {
			using (new StockWriteLock(m_Selection.PersistentStock))
			{
				IStock stock = m_Selection.Stock;
				Field field = editor.Field;
				string name = string.Format("{0}{1}:count", "Indexing:", field.Name);
				stock[name] = field.Count;
			}
		}

		/// <summary>
		/// Top-level fields only. A missing attribute keeps the current Count, and a value that is
		/// not an int is ignored by the empty catch.
		/// </summary>
		private void RestoreRowCount() {
			using (new StockReadLock(m_Selection.PersistentStock))
			{
				IStock stock = m_Selection.Stock;
				foreach (Field field in m_Cfg.Fields)
				{
					string name = string.Format("{0}{1}:count", "Indexing:", field.Name);
					try
					{
						if (stock[name] != null)
							field.Count = (int)stock[name];
					}
					catch { }
				}
			}
		}

		/// <summary>
		/// For set fields, UpdateChildrenCount first resizes the per-row child lists to the
		/// restored Count, then each row's children restore their own counts recursively. This has
		/// to happen before CreateEditors, because the counts decide how many row editors are
		/// built.
		/// </summary>
		private void RestoreRowCount(IList fields)
		{
			using (new StockReadLock(m_Selection.PersistentStock))
			{
				IStock stock = m_Selection.Stock;
				foreach (Field field in fields)
				{
					string name = string.Format("{0}{1}:count", "Indexing:", field.Name);
					try
					{
						if (stock[name] != null)
							field.Count = (int)stock[name];
					}
					catch { }
					if ((field.FieldType as FieldTypeSet) != null)
					{
						field.UpdateChildrenCount(field.Count);
						for (int i = 0; i < field.Children.Count; ++i)
						{
							RestoreRowCount(field.Children[i]);
						}
					}
				}
			}
		}

		/// <summary>
		/// The Tag links the control back to its editor, which is how FindEditor works.
		/// CreateEditors clears m_ScriptContexts, so InitializeScriptContext here recreates a
		/// context for each field. The editor is then registered with the stock or document proxy
		/// of that context, so values flow per editor.
		/// </summary>
		private void RegisterEditor(Editor editor) {
			editor.Control.Tag = editor;
			m_Editors.Add(editor);
			if(editor.Index == 0) {
				if(editor.IsGlobal)
					m_GlobalFields.Add(editor);
				else
					m_DocumentFields.Add(editor);
			}
			m_CommonScriptContext.RegisterField(CreateFieldProxy(editor.Field));
			InitializeScriptContext(editor.Field);
			if(m_ScriptContexts.ContainsKey(editor.Field)) {
				FieldScriptContext context = m_ScriptContexts[editor.Field];
				if(editor.IsGlobal)
					context.StockProxy.RegisterField(editor);
				else
					context.DocumentProxy.RegisterField(editor);
			}
		}

		/// <summary>
		/// Renders the child fields of one set row inside the set editor's container; a control
		/// that is not a ContainerControl gets nothing. Each child gets a row-0 editor plus one
		/// editor per further value in Values.Count, and a new group starts whenever DisplaySets is
		/// on and the group name changes.
		/// </summary>
		private void CreateSubEditors(ContainerControl parentControl, List<Field> fields, Dictionary<string, List<string>> tklDependents)
		{
			if (parentControl == null)
				return;

			MaskRenderer renderer = new MaskRenderer(parentControl, tklDependents);

			string groupName = null;
			foreach (Field field in fields)
			{
				Editor editor = new Editor(this, field);
				if (m_Cfg.DisplaySets && editor.GroupName != groupName)
				{
					renderer.EndGroup();
					renderer.BeginGroup(editor.GroupName);
				}
				renderer.AddEditor(editor, true);
				RegisterEditor(editor);
				renderer.PublishControls(editor);
				groupName = editor.GroupName;                
				for (int i = 1; i < field.Values.Count; ++i)
				{
					Editor subEditor = new Editor(editor, i);
					renderer.AddEditor(subEditor, true);
					RegisterEditor(subEditor);
					renderer.PublishControls(subEditor);
				}
			}
			renderer.Finish();
		}

		/// <summary>
		/// Rebuilds every editor from the configuration. Old script contexts are disposed and all
		/// field registrations are removed from the common context and its proxies, so the
		/// RegisterEditor calls below start from an empty state.
		/// </summary>
		private void CreateEditors() {
			if(m_ScriptContexts != null) {
				foreach(ScriptContext context in m_ScriptContexts.Values) {
					if(context != null)
						context.Dispose();
				}
				m_ScriptContexts.Clear();
			}
			m_CommonScriptContext.UnregiserFields();
			m_CommonScriptContext.StockProxy.UnregisterFields();
			m_CommonScriptContext.DocumentProxy.UnregisterFields();
			m_selectedComboBoxName = string.Empty;
			// Resetting this makes InitTableKeyLookupFields open a new lookup session at the first
			// lookup field it finds.
			FieldTypeStringTableKeyLookup.CSSessionInitiialized = false;

			Dictionary<string, List<string>> tklDependents = new Dictionary<string, List<string>>();

			// The flattened list includes set children of every row, so lookup dependencies
			// between fields at any level end up in tklDependents.
			List<Field> allFieldsList = GetAllFields(m_Cfg.Fields, null);
			tklDependents = InitTableKeyLookupFields(allFieldsList, tklDependents);

			MaskRenderer renderer = new MaskRenderer(m_Parent, tklDependents);
			string groupName = null;
			foreach (Field field in m_Cfg.Fields) {
				Editor editor = new Editor(this, field);
				if (m_Cfg.DisplaySets && editor.GroupName != groupName) {
					renderer.EndGroup();
					renderer.BeginGroup(editor.GroupName);
				}
				renderer.AddEditor(editor, false);
				RegisterEditor(editor);
				groupName = editor.GroupName;

				// Create the editors for the first panel of a set type
				if (field.FieldType is FieldTypeSet)
				{
					// Children[editor.Index] is the child list of row 0; its editors must exist
					// before PublishControls for the set editor.
					CreateSubEditors(editor.Control as ContainerControl, editor.Field.Children[editor.Index], tklDependents);
				}
				renderer.PublishControls(editor);
				// Create all other editors
				if (field.FieldType is FieldTypeSet)
				{
					// The number of rows comes from field.Count, which RestoreRowCount set from
					// the stock before this method ran.
					for (int i = 1; i < field.Count; ++i)
					{
						Editor subEditor = new Editor(editor, i);
						renderer.AddEditor(subEditor, false);
						RegisterEditor(subEditor);
						CreateSubEditors(subEditor.Control as ContainerControl, subEditor.Field.Children[subEditor.Index], tklDependents);
						renderer.PublishControls(subEditor);
					}
				}
				else
				{
					for (int i = 1; i < field.Count; ++i)
					{
						Editor subEditor = new Editor(editor, i);
						renderer.AddEditor(subEditor, false);
						RegisterEditor(subEditor);
						renderer.PublishControls(subEditor);
					}
				}
			}
			renderer.Finish();

			// Global editors and editors with a colored border are refreshed right away; document
			// editors wait for a document to be loaded.
			foreach(Editor editor in m_Editors) {
				if(editor.IsGlobal || editor.ColorBorder != null)
					editor.UpdateAll();
			}
			LoadGlobalFieldValues();
			AddResizeHandler(renderer);
		}

		/// <summary>
		/// When the renderer reports an invalid control width, Parent_Resize is hooked so every
		/// resize rebuilds the mask, and autosize is switched off. Any earlier handler is removed
		/// first to avoid a double subscription. Otherwise an existing handler is removed and
		/// autosize is restored.
		/// </summary>
		private void AddResizeHandler(MaskRenderer renderer) {
			if(renderer.HasInvalidControlWidth()) {
				if(m_ResizeHandler != null)
					m_Parent.Resize -= m_ResizeHandler;
				Trace.WriteLine("Add resize handler", "7.LOGSEV");
				m_ResizeHandler = new EventHandler(Parent_Resize);
				m_Parent.Resize += m_ResizeHandler;
				this.SetEditorControlsAutosize(false);
			} else {
				if(m_ResizeHandler != null) {
					Trace.WriteLine("Remove resize handler", "7.LOGSEV");
					m_Parent.Resize -= m_ResizeHandler;
					m_ResizeHandler = null;
					this.SetEditorControlsAutosize(true);
				}
			}
		}

		private void SetEditorControlsAutosize(bool autosize) {
			foreach(Editor editor in this.m_Editors) {
				if(editor.Field.FieldType is FieldTypeAbstract)
					editor.Control.AutoSize = autosize;
			}
		}

		/// <summary>
		/// A full rebuild: the mask is rendered again, then values are reloaded from the documents
		/// without running scripts, and the controls are refreshed.
		/// </summary>
		private void Parent_Resize(object sender, EventArgs e) {
			Trace.WriteLine("recreating field controls", "7.LOGSEV");
			RenderMask();
			this.LoadSelectedDocuments();
			this.UpdateAll();
		}

		/// <summary>
		/// Defaults to loading global values. Only a value of "false" under HKEY_CURRENT_USER
		/// disables it. When the key is missing, OpenSubKey returns null, GetValue throws, and the
		/// catch keeps the default. StockProxy.SetStock() then fills the global editors from the
		/// stock under a read lock.
		/// </summary>
		private void LoadGlobalFieldValues() {
			bool buffer = true;
			try {
				RegistryKey key = Registry.CurrentUser.OpenSubKey("Software\\NORDAZA\\NORDAZA_ARCHIVE\\6.0\\Scan\\HKLM\\ConfigurationSetting");
				string value = (string)key.GetValue("B:PersistGlobalFieldValues");
				if(!string.IsNullOrEmpty(value))
					buffer = !value.Equals("false", StringComparison.InvariantCultureIgnoreCase);
			} catch { }
			if(buffer)
				using(new StockReadLock(m_Selection.PersistentStock))
					m_CommonScriptContext.StockProxy.SetStock();
		}

		/// <summary>
		/// Makes a cycle: prev starts at the last editor, so for editors A, B, C the links are C→A,
		/// A→B and B→C. GotoNextEditor relies on this wrap-around.
		/// </summary>
		private void LinkTabSequence() {
			if(m_Editors.Count > 0) {
				Editor prevEditor = LastEditor;
				foreach(Editor editor in m_Editors) {
					prevEditor.NextEditor = editor;
					prevEditor = editor;
				}
			}
		}

		/// <summary>
		/// This runs once per render on freshly created controls, so += cannot stack.
		/// InvalidValueEmptied belongs to the field type object, which outlives a render, hence the
		/// -= before +=.
		/// </summary>
		private void AttachEventHandlers(Editor editor) {
			Field field = editor.Field;
			Control control = editor.Control;
			control.Enter += new EventHandler(control_Enter);
			control.Leave += new EventHandler(control_Leave);
			if(control is TextBox) {
				TextBox textBox = control as TextBox;
				textBox.Enter += new EventHandler(textBox_Enter);
				textBox.TextChanged += new EventHandler(textBox_TextChanged);
			}
			if(control is ComboBox) {
				ComboBox comboBox = control as ComboBox;
				comboBox.SelectedIndexChanged += new EventHandler(comboBox_SelectedIndexChanged);
				comboBox.MouseWheel += new MouseEventHandler(ComboBox_MouseWheel);
				comboBox.KeyDown += new KeyEventHandler(ComboBox_KeyDown);
                comboBox.TextChanged += new EventHandler(ComboBox_TextChanged);
			}
			if(field != null) {
				FieldTypeList listType = field.FieldType as FieldTypeList;
				if(listType != null) {
					listType.InvalidValueEmptied -= new EventHandler(ListType_InvalidValueEmptied);
					listType.InvalidValueEmptied += new EventHandler(ListType_InvalidValueEmptied);
				}
			}
			if(control is FieldTypeUserControl)
				(control as FieldTypeUserControl).UserSelectionClicked += new EventHandler(Indexing_UserSelectionClicked);
			if(control is FieldTypeClassificationControl)
				(control as FieldTypeClassificationControl).RMClassBrowseClicked += new EventHandler(Indexing_RMClassBrowseClicked);
			if(control is CheckBox) {
				CheckBox checkBox = control as CheckBox;
				checkBox.CheckStateChanged += new EventHandler(checkbox_CheckStateChanged);
			}
			if(control is DateTimePicker) {
				DateTimePicker picker = control as DateTimePicker;
				picker.ValueChanged += new EventHandler(picker_ValueChanged);
				picker.DropDown += new EventHandler(picker_DropDown);
				picker.CloseUp += new EventHandler(picker_CloseUp);
			}
			if(editor.AddRowButton != null) {
				editor.AddRowButton.Click += new EventHandler(addRow_Click);
				editor.AddRowButton.VisibleChanged += new EventHandler(button_VisibleChanged);
				editor.AddRowButton.MouseEnter += new EventHandler(editor.AddRowButton_MouseEnter);
				editor.AddRowButton.MouseLeave += new EventHandler(editor.AddRowButton_MouseLeave);
			}
			if(editor.RemoveRowButton != null) {
				editor.RemoveRowButton.Click += new EventHandler(removeRow_Click);
				editor.RemoveRowButton.VisibleChanged += new EventHandler(button_VisibleChanged);
				editor.RemoveRowButton.MouseEnter += new EventHandler(editor.RemoveRowButton_MouseEnter);
				editor.RemoveRowButton.MouseLeave += new EventHandler(editor.RemoveRowButton_MouseLeave);
			}

			if(editor.TKLDependentIcon != null) {
				editor.TKLDependentIcon.MouseEnter += new EventHandler(editor.TKLDependentIcon_MouseEnter);
				editor.TKLDependentIcon.MouseLeave += new EventHandler(editor.TKLDependentIcon_MouseLeave);
			}
		}

		/// <summary>
		/// Only shown when the editor has no error yet, so an earlier script or validation message
		/// is not overwritten.
		/// </summary>
		private void ListType_InvalidValueEmptied(object sender, EventArgs e) {
			Editor editor = FindEditor(sender);
			if(editor != null && editor.ScriptError == null) {
				editor.ScriptError = new ValidationException(StringTable.GetString("ValidationMsgOnEmptyingInvalidValue"));
				ShowError(editor);
			}
		}

        /// <summary>
        /// Clears the validation cache on every text change, including programmatic ones, because
        /// unlike the other handlers it does not check m_Updating.
        /// </summary>
        private void ComboBox_TextChanged(object sender, EventArgs e)
        {
            m_FieldValidated = false;
        }

        /// <summary>
        /// Any key closes an open drop-down, except during a programmatic update or while a combo
        /// selection is being validated.
        /// </summary>
        void ComboBox_KeyDown(object sender, KeyEventArgs e)
        {
			if((m_Updating > 0) || (!string.IsNullOrEmpty(m_selectedComboBoxName)))
				return;
			ComboBox comboBox = sender as ComboBox;
			if(comboBox == null)
				return;
			if(comboBox.DroppedDown)
				comboBox.DroppedDown = false;
		}

		/// <summary>
		/// Marks the wheel event handled when the combo box lacks focus, so scrolling over an
		/// unfocused box does not change its value.
		/// </summary>
		void ComboBox_MouseWheel(object sender, MouseEventArgs e)
		{
			HandledMouseEventArgs handledMouseEvents = e as HandledMouseEventArgs;
			if(handledMouseEvents != null)
				handledMouseEvents.Handled = !((ComboBox)sender).Focused;
		}

		private void AttachEventHandlers() {
			foreach(Editor editor in m_Editors) {
				AttachEventHandlers(editor);
			}
		}

		/// <summary>
		/// Order matters: the old mask is disposed and the init flag reset so global Initialize
		/// scripts run again. Row counts are restored before editors are built. The error provider
		/// needs m_Parent. Tab links and handlers need the editors, and the global scripts run
		/// last, followed by a refresh of global editors.
		/// </summary>
		private void RenderMask() {
			Trace.WriteLine("Indexing render mask - Start", "7.LOGSEV");
			DisposeMask();
			m_StockInitScriptExecuted = false;
			RestoreRowCount(m_Cfg.Fields);

			CreateEditors();
			m_ErrorBalloon = new MessageBalloon();
			m_ErrorProvider = new ErrorProvider(m_Parent);
			m_ErrorProvider.Icon = MaskRenderer.ErrorIcon;

			LinkTabSequence();
			AttachEventHandlers();
			ExecuteGlobalFieldsInit();
			foreach(Editor editor in m_Editors) {
				if(editor.IsGlobal)
					editor.UpdateAll();
			}
			Trace.WriteLine("Indexing render mask - End", "7.LOGSEV");
		}

		/// <summary>
		/// The global fields' Initialize scripts run once per rendered mask, their Selection scripts on every call.
		/// </summary>
		private void ExecuteGlobalFieldsInit() {
			if(!m_StockInitScriptExecuted) {
				foreach(Editor editor in m_GlobalFields) {
					Execute(ScriptType.Initialize, editor);
				}
				// The flag is set even when a script failed, because Execute's result is ignored,
				// so a failed Initialize script is not retried until the next render.
				m_StockInitScriptExecuted = true;
			}
			foreach(Editor editor in m_GlobalFields) {
				Execute(ScriptType.Selection, editor);
			}
		}

		/// <summary>
		/// Only row-0 global editors are cleared, because m_GlobalFields holds Index 0 editors
		/// only.
		/// </summary>
		public void ExecuteGlobalFieldsReset() {
			Trace.WriteLine("Reset global fields", "7.LOGSEV");
			foreach(Editor editor in m_GlobalFields) {
				editor.SetValue(string.Empty);
				editor.UpdateAll();
			}
		}

		private void control_Validated(object sender, EventArgs e) {
			ValidateControl(sender);
		}

		/// <summary>
		/// Builds the map anew on each call. Set children of every row are added by name, and when
		/// a name repeats the later entry wins.
		/// </summary>
		public Hashtable IndexValues {
			get {
				Hashtable hash = new Hashtable();
				foreach(Field field in m_Cfg.Fields) {
					hash[field.Name] = field;
					if(field.FieldType as FieldTypeSet != null)
					{
						for(int i = 0; i < field.Children.Count; i++)
						{
							foreach(Field childField in field.Children[i])
							{
								hash[childField.Name] = childField;
							}
						}
					}
				}
				return hash;
			}
		}

		/// <summary>
		/// The document proxy is detached first, so no script writes into the previous document.
		/// m_Validating stays raised while documents are accessed, so control events fired by
		/// loading only parse values. ShutdownException becomes a shutdown request, and other
		/// failures are logged. The last selected field then gets its highlight back and focus
		/// returns to the mask.
		/// </summary>
		public void SelectDocuments(IDocumentSelection selection) {
			UnaccessSelectedDocuments();
			if(m_Parent == null)
				return;
			ListDocuments();
			HideAllErrors();
			m_Validating++;
			try {
				AccessSelectedDocuments();
				UpdateAll();
			} catch(ShutdownException) {
				Trace.WriteLine("Dispatching request for application shutdown...", "6.LOGSEV");
				CommandsDispatcher.Instance.AppShutdownRequested();
			} catch(Exception ex) {
				Trace.WriteLine("Document selection failed.", "2.LOGSEV");
				Trace.WriteLine(ex.ToString(), "2.LOGSEV");
			} finally {
				m_Validating--;
			}
			SelectField(null);
			SetFocus();
		}

		/// <summary>
		/// Same flow as SelectDocuments, but LoadSelectedDocuments only reads values: no Initialize
		/// or Selection scripts run and nothing is saved.
		/// </summary>
		public void UndoRedoSelectionChange(IDocumentSelection selection) {
			UnaccessSelectedDocuments();
			if(m_Parent == null)
				return;
			ListDocuments();
			HideAllErrors();
			m_Validating++;
			try {
				LoadSelectedDocuments();
				UpdateAll();
			} catch(ShutdownException) {
				Trace.WriteLine("Dispatching request for application shutdown...", "6.LOGSEV");
				CommandsDispatcher.Instance.AppShutdownRequested();
			} catch(Exception ex) {
				Trace.WriteLine("Document selection failed.", "2.LOGSEV");
				Trace.WriteLine(ex.ToString(), "2.LOGSEV");
			} finally {
				m_Validating--;
			}
			SelectField(null);
			SetFocus();
		}

		/// <summary>
		/// Only acts when the mask already holds focus. It prefers the editor that is active now,
		/// otherwise the first editor that is writable, visible and not marked SkipFocus.
		/// </summary>
		private void SetFocus() {
			if(m_Parent == null || !m_Parent.Visible || !m_Parent.ContainsFocus)
				return;
			Editor editor = FindEditor();
			if (editor != null)
			{
				editor.Control.Focus();
			}
            else if (this.m_Editors != null && this.m_Editors.Count > 0)
            {
                for (int indx = 0; indx < this.m_Editors.Count; indx++)
                {
                    if (!this.m_Editors[indx].Field.ReadOnly && this.m_Editors[indx].Field.Visible && !this.m_Editors[indx].Field.SkipFocus)
                    {
                        this.m_Editors[indx].Control.Focus();
                        break;
                    }
                }
            }
		}

		/// <summary>
		/// While m_Collecting is above zero, SaveChanges does not validate the active control, so
		/// values being loaded are not treated as user input.
		/// </summary>
		private void BeginCollectValues() {
			m_Collecting++;
			foreach(Editor editor in m_Editors) {
				editor.BeginCollectValues();
			}
		}

		private void CollectValues() {
			foreach(Editor editor in m_Editors) {
				editor.CollectValue();
			}
		}

		/// <summary>
		/// The counter is reset to zero rather than decremented, and the document dirty flag is
		/// cleared so that loading alone never triggers a save.
		/// </summary>
		private void EndCollectValues() {
			m_Collecting = 0;
			m_CommonScriptContext.DocumentProxy.ClearDirty();
		}

		/// <summary>
		/// With no selection, only document editors are emptied; global values stay.
		/// </summary>
		private void ClearDocumentValues() {
			foreach(Editor editor in m_Editors) {
				if(!editor.IsGlobal)
					editor.SetValue(string.Empty);
			}
			CollectValues();
		}

		/// <summary>
		/// Binds the document proxy to the document before collecting, so editors read that
		/// document's values.
		/// </summary>
		private void LoadSingleSelection(IDocument document) {
			m_CommonScriptContext.DocumentProxy.SetDocument(m_Selection.PersistentStock, document);
			CollectValues();
		}

		/// <summary>
		/// Each selected document is bound and collected in turn under a single read lock.
		/// </summary>
		private void LoadMultipleSelection() {
			using(new StockReadLock(m_Selection.PersistentStock)) {
				foreach(IDocument document in m_SelectedDocuments) {
					LoadSingleSelection(document);
				}
			}
		}

		private void LoadSelectedDocuments() {
			try {
				BeginCollectValues();
				switch(m_SelectedDocuments.Count) {
					case 0:
						ClearDocumentValues();
						break;
					case 1:
						LoadSingleSelection(GetSelectedDocument());
						break;
					default:
						LoadMultipleSelection();
						break;
				}
			} finally {
				EndCollectValues();
			}
		}

		/// <summary>
		/// Runs the global scripts, then each document field's Initialize script once per document,
		/// guarded by InitScriptExecuted, and its Selection script when MustExecuteSelectionScript
		/// allows. When any Initialize script existed, the document buffer is marked dirty so its
		/// values get saved. SaveChanges(1) then flushes them.
		/// </summary>
		public void AccessSingleSelection(IDocument document) {
			m_CommonScriptContext.DocumentProxy.SetDocument(m_Selection.PersistentStock, document);
			ExecuteGlobalFieldsInit();
			bool init = false;
			foreach(Editor editor in m_DocumentFields) {
				if(!document.InitScriptExecuted) {
					IScripting script = m_ScriptContexts[editor.Field][ScriptType.Initialize];
					if(script != null) {
						init = true;
						Execute(ScriptType.Initialize, editor);
					}
				}
				if(this.MustExecuteSelectionScript(document)) {
					Execute(ScriptType.Selection, editor);
				}
			}
			if(!document.InitScriptExecuted) {
				document.InitScriptExecuted = true;
				if(init) {
					m_CommonScriptContext.DocumentProxy.SetDirty();
				}
			}
			CollectValues();
			SaveChanges(1);
		}

		/// <summary>
		/// The write lock is held across all documents. Each document's dirty buffers are flushed
		/// right after it is accessed, before the proxy is bound to the next document.
		/// </summary>
		private void AccessMultipleSelection() {
			StockWriteLock lock1 = null;
			try {
				lock1 = new StockWriteLock(m_Selection.PersistentStock);
				foreach(IDocument document in m_SelectedDocuments) {
					AccessSingleSelection(document);
					bool stockDirty = m_CommonScriptContext.StockProxy.TestDirty();
					bool documentDirty = m_CommonScriptContext.DocumentProxy.TestDirty();
					if(stockDirty || documentDirty) {
						if(stockDirty)
							m_CommonScriptContext.StockProxy.FlushBuffer();
						if(documentDirty)
							m_CommonScriptContext.DocumentProxy.FlushBuffer();
					}
				}
			} finally {
				if(lock1 != null)
					lock1.Dispose();
			}
		}

		/// <summary>
		/// Once per instance, and only after the application is activated, the dispatcher is told
		/// about each top-level field.
		/// </summary>
		private void AccessSelectedDocuments() {
			if(CommandsDispatcher.Instance.AppAlreadyActivated && !m_bIndexingFieldInitialized) {
				foreach(Field field in this.m_Cfg.Fields) {
					CommandsDispatcher.Instance.IndexingFieldInitialized(field);
				}
				m_bIndexingFieldInitialized = true;
			}
			try {
				BeginCollectValues();
				switch(m_SelectedDocuments.Count) {
					case 0:
						ClearDocumentValues();
						break;
					case 1:
						AccessSingleSelection(GetSelectedDocument());
						break;
					default:
						AccessMultipleSelection();
						break;
				}
			} finally {
				EndCollectValues();
			}
		}

		/// <summary>
		/// Detaches the document proxy from the previous document before a new selection is loaded.
		/// </summary>
		private void UnaccessSelectedDocuments() {
			if(m_CommonScriptContext != null)
				m_CommonScriptContext.DocumentProxy.SetDocument(null, null);
		}

		/// <summary>
		/// m_Updating makes change handlers ignore the programmatic writes below. With
		/// ValidateSelectedControlOnly, only the active editor is refreshed, unless its field has a
		/// validation or update script, or some lookup field of the same category uses it as a key
		/// field; in those cases all editors are refreshed. Without an active editor, all are
		/// refreshed.
		/// </summary>
		private void UpdateControlsValues() {
			m_Updating++;
			try {
				if (m_ValidateSelectedControlOnly)
				{
					bool updated = false;
					Editor editor = FindEditor();
					if (editor != null)
					{
						Field field = editor.Field;
						if (string.IsNullOrEmpty(field.ValidationScript) && string.IsNullOrEmpty(field.UpdateScript))
						{
							IEnumerable<Field> fieldList = m_Editors.Select(p => p.Field);
							foreach (Field f in fieldList)
							{
								if (f.FieldType is FieldTypeStringTableKeyLookup && TableKeyLookup.AreSameCategory(field, f) && FieldTypeStringTableKeyLookup.IsKeyField(f, field))
								{
									this.UpdateAllEditors();
									updated = true;
									break;
								}
							}
						}
						else
						{
							this.UpdateAllEditors();
							updated = true;
						}
						if (!updated)
						{
							editor.UpdateAll();
						}
					}
					else
					{
						this.UpdateAllEditors();
					}
				}
				else
				{
					this.UpdateAllEditors();
				}
			} catch(Exception ex) {
				Trace.WriteLine("Failed to update controls", "2.LOGSEV");
				Trace.WriteLine(ex.ToString(), "2.LOGSEV");
			} finally {
				m_Updating--;
			}
		}

		private void UpdateAllEditors()
		{
			foreach (Editor editor in m_Editors)
			{
				editor.UpdateAll();
			}
		}

		/// <summary>
		/// Copies the active field's page rectangle to the shared area sync so the page view can
		/// highlight it.
		/// </summary>
		private void SetHighlightArea()
		{
			Editor editor = FindEditor();
			if (editor != null)
			{
				Rect pos = editor.Field.FieldPageArea;
				RectangularArea area = new RectangularArea(pos.left, pos.top, pos.right, pos.bottom);
				m_RectAreaSync.Area = area;
			}
		}

		/// <summary>
		/// With no documents selected, only document editors are disabled (see Disable); global
		/// editors stay usable.
		/// </summary>
		private void UpdateAll() {
			try {
				if(m_SelectedDocuments.Count > 0) {
					this.Enable();
					this.UpdateControlsValues();
					this.SetHighlightArea();
				} else {
					this.Disable();
				}
			} catch(Exception ex) {
				Trace.WriteLine("Failed to update indexing mask", "2.LOGSEV");
				Trace.WriteLine(ex.ToString(), "2.LOGSEV");
			}
		}

		private Editor FirstEditor {
			get {
				if(m_Editors.Count > 0) {
					return m_Editors[0];
				}
				return null;
			}
		}

		private Editor LastEditor {
			get {
				if(m_Editors.Count > 0) {
					return m_Editors[m_Editors.Count - 1];
				}
				return null;
			}
		}

		/// <summary>
		/// A null sender means "the active editor". Otherwise the control's Tag is checked, then
		/// its direct parent's Tag for inner parts of composite editors; only one level is
		/// searched.
		/// </summary>
		private Editor FindEditor(object sender) {
			if(sender == null)
				return FindEditor();
			Control control = sender as Control;
			if(control == null)
				return null;
			Editor editor = control.Tag as Editor;
			if(editor != null)
				return editor;
			control = control.Parent;
			editor = control.Tag as Editor;
			if(editor != null)
				return editor;
			return null;
		}

		/// <summary>
		/// Returns null unless the mask is visible and focused. When the active control is an
		/// IndexingControl container, its own active child is returned, one level deep.
		/// </summary>
		private Control GetActiveControl() {
			if(m_Parent == null || !m_Parent.Visible || !m_Parent.ContainsFocus)
				return null;
			if(m_Parent.ActiveControl is IndexingControl) {
				ContainerControl containerControl = m_Parent.ActiveControl as ContainerControl;
				if(containerControl == null)
					return null;
				return containerControl.ActiveControl;
			} else {
				return m_Parent.ActiveControl;
			}
		}

		private Editor FindEditor() {
			Control control = GetActiveControl();
			if(control == null)
				return null;
			return FindEditor(control);
		}

		/// <summary>
		/// Also clears every editor's ScriptError, so a following ShowError on any editor hides its
		/// icon.
		/// </summary>
		public void HideAllErrors() {
			if(m_ErrorBalloon != null) {
				m_ErrorBalloon.Parent = null;
				m_ErrorBalloon.Text = null;
				m_ErrorBalloon.Hide();
			}
			if(m_ErrorProvider != null) {
				m_ErrorProvider.Clear();
			}
			foreach(Editor editor in m_Editors) {
				editor.ScriptError = null;
			}
		}

		/// <summary>
		/// There is one shared balloon, so hiding it here hides it whichever editor it was attached
		/// to; the error icon is cleared only for this editor's last control.
		/// </summary>
		private void HideError(Editor editor) {
			if(m_ErrorBalloon != null) {
				m_ErrorBalloon.Parent = null;
				m_ErrorBalloon.Text = null;
				m_ErrorBalloon.Hide();
			}
			if(m_ErrorProvider != null) {
				m_ErrorProvider.SetError(editor.LastControl, null);
			}
		}

		/// <summary>
		/// Does nothing before RenderMask has created the error provider. The inner message is
		/// appended on a new line with a period: "Invalid date" with inner "Out of range" becomes
		/// "Invalid date\nOut of range.". For a 16 px icon, the balloon offset is 16/2 + 4 = 12 px.
		/// The final sleep blocks the UI thread for m_iBallonDelay × 100 ms.
		/// </summary>
		private void ShowError(Editor editor) {
			if(m_ErrorProvider == null)
				return;
			if(editor.ScriptError == null) {
				HideError(editor);
				return;
			}
			System.Drawing.Icon icon = m_ErrorProvider.Icon;
			m_ErrorBalloon.Offset = new System.Drawing.Point(icon.Width / 2 + 4, 0);
			m_ErrorBalloon.Parent = editor.LastControl;
			m_ErrorBalloon.Title = StringTable.GetString("Validation error");
			string msg = editor.ScriptError.Message;
			Exception innerException = editor.ScriptError.InnerException;
			if(innerException != null && !string.IsNullOrEmpty(innerException.Message)) {
				msg += string.Format("\n{0}.", innerException.Message);
			}
			m_ErrorBalloon.Text = msg;
			m_ErrorBalloon.Align = BalloonAlignment.RightMiddle;
			m_ErrorBalloon.TitleIcon = TooltipIcon.None;
			m_ErrorBalloon.Show();
			m_ErrorProvider.SetIconAlignment(editor.LastControl, ErrorIconAlignment.MiddleRight);
			m_ErrorProvider.SetIconPadding(editor.LastControl, 2);
			m_ErrorProvider.SetError(editor.LastControl, msg);
			if(m_iBallonDelay > 0)
			{
				for(int i = 0; i < m_iBallonDelay; i++)
					System.Threading.Thread.Sleep(100);
			}
		}

		/// <summary>
		/// Makes the active editor's value unique, then returns its control, or null when no editor
		/// is active.
		/// </summary>
		private Control ClearAmbiguous() {
			Editor editor = FindEditor(null);
			if(editor != null)
				editor.MakeUnique();
			return editor != null ? editor.Control : null;
		}

		/// <summary>
		/// Returns the cached result when nothing changed since the last validation; editors that
		/// are missing or of a set type always pass. UpdateFieldValue parses the control into the
		/// field; a ValidationException is shown and returns false without caching. Inside an outer
		/// validation only parsing happens. Otherwise the field is validated, the controls
		/// refreshed and changes saved, and the result is cached even if ValidateField threw.
		/// </summary>
		private bool ValidateControl(object sender) {
			if(m_FieldValidated)
				return m_FieldValueOK;
			Editor editor = FindEditor(sender);
			if(editor == null)
				return true;
			if(editor.Field.FieldType is FieldTypeSet)
				return true;
			try {
				editor.ScriptError = null;
				editor.UpdateFieldValue();
			} catch(ValidationException ex) {
				editor.ScriptError = ex;
				ShowError(editor);
				return false;
			}
			if(m_Validating > 0)
				return true;
			m_Validating++;
			try {
				m_FieldValueOK = ValidateField(editor);
			} finally {
				UpdateControlsValues();
				SaveChanges(m_SelectedDocuments.Count);
				m_Validating--;
				m_FieldValidated = true;
			}
			return m_FieldValueOK;
		}

		private bool ValidateField(Editor editor) {
			return ValidateField(editor, true);
		}

		/// <summary>
		/// Document fields pass when nothing is selected. An empty mandatory field fails before any
		/// script runs. After a passing Validation script, the Update script runs for global
		/// fields, a single selection, or multiple selections when the registry flag allows it.
		/// Lookup fields run it only when a buffer is dirty. The Update script's own result does
		/// not affect the return value.
		/// </summary>
		private bool ValidateField(Editor editor, bool executeUpdateScript) {
			editor.ScriptError = null;
			if(!editor.IsGlobal) {
				if(m_SelectedDocuments == null || m_SelectedDocuments.Count == 0)
					return true;
			}
			if(editor.IsEmptyMandatoryField()) {
				editor.ScriptError = new ValidationException(StringTable.GetString("The item is mandatory, you have to fill it."));
				ShowError(editor);
				return false;
			}
			if(Execute(ScriptType.Validation, editor)) {
				if(executeUpdateScript) {
					if(editor.IsGlobal || m_SelectedDocuments.Count == 1 || Indexing.ExecuteUpdateScriptForMultiselection) {
						bool stockDirty = m_CommonScriptContext.StockProxy.TestDirty();
						bool documentDirty = m_CommonScriptContext.DocumentProxy.TestDirty();
						// Let the Update script executes only if the
						// field selected is not String table key lookup, or
						// corresponding buffer (Stock or Document) is dirty.
						bool isLookupField = editor.Field.FieldType is FieldTypeStringTableKeyLookup;
						if (stockDirty || documentDirty || !isLookupField)
							Execute(ScriptType.Update, editor);
					}
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Checks every global editor, including extra rows, and focuses the first one that fails.
		/// Update scripts are skipped for exact FieldTypeStringTableKeyLookup types.
		/// </summary>
		private bool ValidateGlobalFields() {
			foreach(Editor editor in m_Editors) {
				if(editor.IsGlobal) {
					bool executeUpdateScript = true;
					if(editor.Field.FieldType.GetType() == typeof(Nordaza.Scan.Indexing.FieldTypes.FieldTypeStringTableKeyLookup))
						executeUpdateScript = false;
					if(!ValidateField(editor, executeUpdateScript)) {
						editor.Control.Focus();
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// The exception is kept in a local while the selection is replaced by just this document,
		/// focused on its first page, and is put back and shown afterwards so the error appears on
		/// that document.
		/// </summary>
		private void GotoError(Editor editor, IDocument document) {
			Exception ex = editor.ScriptError;
			m_SelectedDocuments.Clear();
			DocumentSelection newSelection = new DocumentSelection(m_Selection.PersistentStock);
			using(new StockReadLock(m_Selection.PersistentStock)) {
				newSelection.AddDocument(document);
				newSelection.SetFocus(document, document.PageAt(0), true);
			}
			m_Selection.Clear();
			m_Selection.CopyFrom(newSelection);
			editor.ScriptError = ex;
			ShowError(editor);
			editor.Control.Focus();
		}

		/// <summary>
		/// Accesses the document first, which runs its scripts and loads its values. Then every
		/// document editor is validated, with Update scripts skipped for exact lookup and set
		/// types. The first failure switches the selection to this document.
		/// </summary>
		private bool ValidateFields(IDocument document) {
			AccessSingleSelection(document);
			foreach(Editor editor in m_Editors) {
				if(!editor.IsGlobal) {
					bool executeUpdateScript = true;
					if(editor.Field.FieldType.GetType() == typeof(Nordaza.Scan.Indexing.FieldTypes.FieldTypeStringTableKeyLookup) || editor.Field.FieldType.GetType() == typeof(Nordaza.Scan.Indexing.FieldTypes.FieldTypeSet))
						executeUpdateScript = false;
					if(!ValidateField(editor, executeUpdateScript)) {
						GotoError(editor, document);
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Returns true when there are no fields. Fields without editors mean the mask was never
		/// rendered, so a message box is shown and false returned. The active control is validated
		/// first to commit pending input. Calling this while a validation is running throws, and
		/// the loop stops at the first failing document.
		/// </summary>
		public bool ValidateFields(bool setFocus) {
			if(m_Cfg.Fields.Count == 0)
				return true;
			if(m_Editors.Count == 0) {
				MessageBox.Show(m_Parent, StringTable.GetString("Indexes validation failed."), Caption.EnterpriseScan,
						MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
			Control control = GetActiveControl();
			if(control != null) {
				ValidateControl(control);
			}
			if(m_Validating > 0)
				throw new Exception("Cannot archive: validation is locked.");
			m_Validating++;
			try {
				if(!ValidateGlobalFields()) {
					m_Selection.Synchronize();
					return false;
				}
				foreach(IDocument document in m_SelectedDocuments) {
					if(!ValidateFields(document))
						return false;
				}
			} finally {
				m_Validating--;
			}
			return true;
		}

		public void Indexing_DoValidate() {

		}

		/// <summary>
		/// Top-level fields only. With AllowIndexFieldInitChoices on, every proxy carries choices;
		/// otherwise only list-type fields do.
		/// </summary>
		private FieldList CreateFieldProxies() {
			FieldList fields = new FieldList();
			foreach(Field field in m_Cfg.Fields) {
				if(AllowIndexFieldInitChoices) {
					fields.Add(new FieldProxyWithChoices(field));
				} else {
					if(field.FieldType as FieldTypeList != null)
						fields.Add(new FieldProxyWithChoices(field));
					else
						fields.Add(new FieldProxy(field));
				}
			}
			return fields;
		}

		private FieldProxy CreateFieldProxy(Field field) {
			if(AllowIndexFieldInitChoices) {
				return new FieldProxyWithChoices(field);
			} else {
				if(field.FieldType as FieldTypeList != null)
					return new FieldProxyWithChoices(field);
				else
					return new FieldProxy(field);
			}
		}

		/// <summary>
		/// Flattens recursively, placing each set's children after the set itself. Example: set S
		/// with two rows of children A and B yields S, A(row0), B(row0), A(row1), B(row1).
		/// </summary>
		private FieldList CreateFieldProxies(IList fields) {
			FieldList fl = new FieldList();
			foreach(Field field in fields) {
				fl.Add(CreateFieldProxy(field));
				if(field.FieldType as FieldTypeSet != null)
				{
					for(int i = 0; i < field.Children.Count; i++)
					{
						foreach(FieldProxy childField in CreateFieldProxies(field.Children[i]))
						{
							fl.Add(childField);
						}
					}
				}
			}
			return fl;
		}

		/// <summary>
		/// This function finds all eventual fields in fields(top and subsets)
		/// </summary>
		private static List<Field> GetAllFields(IList fields, List<Field> myFieldList)
		{
			// First adds the given level, then appends the children of each set row recursively.
			// Example: top [X, S] with S rows [[A], [B]] gives X, S, A, B.
			if (myFieldList == null)
				myFieldList = new List<Field>(fields.Count);
			foreach (object o in fields)
			{
				myFieldList.Add((Field)o);
			}
			for (int i = 0; i < fields.Count; i++)
			{
				Field subSetField = fields[i] as Field;
				if (subSetField != null)
				{
					if (subSetField.FieldType is FieldTypeSet)
					{
						for (int j = 0; j < subSetField.Children.Count; j++)
						{
							myFieldList = GetAllFields(subSetField.Children[j], myFieldList);
						}
					}
				}
			}
			return myFieldList;
		}

		/// <summary>
		/// Initializes the string table key lookup fields, also inside set types.
		/// </summary>
		/// <param name="tklDependents">Dictionary of doc attribute name as key and a list of its dependent field name(s) as value</param>
		private static Dictionary<string, List<string>> InitTableKeyLookupFields(List<Field> fields, Dictionary<string, List<string>> tklDependents)
		{
			// For each lookup field, this opens the lookup session if needed, replaces the Update
			// script with a generated one, clears the Init script and calls Init with the list
			// that holds the field. Index i is relative to that list, so dependency scanning stays
			// within it.
			if (fields != null)
			{
				FieldTypeStringTableKeyLookup tkLookup;
				for (int i = 0; i < fields.Count; i++)
				{
					Field field = fields[i];
					if (field != null && field.FieldType is FieldTypeStringTableKeyLookup)
					{
						if (FieldTypeStringTableKeyLookup.CSSessionInitiialized == false)
							FieldTypeStringTableKeyLookup.InitializeCSSession();
						field.UpdateScript = GetUpdateScriptForTableKeyLookup(field, fields, i, tklDependents);
						field.InitScript = string.Empty;
						tkLookup = field.FieldType as FieldTypeStringTableKeyLookup;
						tkLookup.Init(field, fields);
					}
					else if (field != null && field.FieldType is FieldTypeSet)
					{
						for (int j = 0; j < field.Children.Count; j++)
						{
							tklDependents = InitTableKeyLookupFields(field.Children[j], tklDependents);
						}
					}
				}
			}
			return tklDependents; 
		}

		/// <summary>
		/// Builds an Update script that, on the current row (Field.Current), resets every lookup
		/// field in the same category for which IsKeyField(tmpField, currentField) holds. The scan
		/// starts after the current field unless LookForTKLKeysInBothDirections is set. Example:
		/// [Country, City], with City keyed on Country and scanning one way: Country's script
		/// resets City, and City's script is empty.
		/// </summary>
		private static string GetUpdateScriptForTableKeyLookup(Field currentField, IList fields, int index, Dictionary<string, List<string>> tklDependents)
		{
			StringBuilder myBuilder = new StringBuilder();
			myBuilder.AppendLine("// Reset all string table key lookup fields which depend on current one");
			myBuilder.AppendLine("import Nordaza.Scan.Indexing;");
			myBuilder.AppendLine(string.Empty);

			StringBuilder updateScript = new StringBuilder();
			int iStart = FieldTypeStringTableKeyLookup.LookForTKLKeysInBothDirections ? 0 : index + 1;
			for (int i = iStart; i < fields.Count; i++)
			{
				if (i != index)
				{
					Field tmpField = fields[i] as Field;
					if (tmpField != null && tmpField.FieldType is FieldTypeStringTableKeyLookup && 
						TableKeyLookup.AreSameCategory(currentField,tmpField) && FieldTypeStringTableKeyLookup.IsKeyField(tmpField, currentField))
					{
                        #region add to dependent list
                        // Records the dependency for the UI: the entry keyed by the reset field's
                        // name lists the display names of fields whose change resets it, without
                        // duplicates.
                        if (tklDependents == null)
                            tklDependents = new Dictionary<string, List<string>>();
                        if (!tklDependents.ContainsKey(tmpField.Name))
                            tklDependents.Add(tmpField.Name, new List<string>());
                        List<string> dependentFieldNames = tklDependents[tmpField.Name];
                        if (dependentFieldNames == null)
                            dependentFieldNames = new List<string>();
                        if (!dependentFieldNames.Contains(currentField.DisplayName))
                            dependentFieldNames.Add(currentField.DisplayName);
                        tklDependents[tmpField.Name] = dependentFieldNames;
                        #endregion //add to dependent list
                        // The Count check keeps the reset inside the dependent field's existing
                        // rows.
                        updateScript.AppendFormat("if (Field.Current <  Fields[\"{0}\"].Count)", tmpField.Name);
						updateScript.AppendLine(Environment.NewLine + "{");
						updateScript.AppendFormat("Fields[\"{0}\"].SetValue(Field.Current, TableKeyLookup.GetResetValue(Fields[\"{0}\"], Field.Current));" + Environment.NewLine, tmpField.Name);
						updateScript.AppendLine("}" + Environment.NewLine);
					}
				}
			}
			// With no dependents, the result is empty, so the field gets no Update script instead
			// of a header-only one.
			if (updateScript.Length > 0)
			{
				string updateScriptStr = myBuilder.ToString() + updateScript.ToString();
				return updateScriptStr;
			}
			return string.Empty;
		}

		/// <summary>
		/// A null editor re-selects the last selected field. It shows that field's error, or hides
		/// it when there is none, highlights its page area and clears the validation cache.
		/// </summary>
		private void SelectField(Editor editor) {
			if(editor == null)
				editor = m_SelectedField;
			if(editor == null)
				return;
			ShowError(editor);
			Rect pos = editor.Field.FieldPageArea;
			RectangularArea area = new RectangularArea(pos.left, pos.top, pos.right, pos.bottom);
			m_RectAreaSync.Area = area;
			m_FieldValidated = false;
			m_SelectedField = editor;
		}

		/// <summary>
		/// Clears any pending focus request from a script, so it cannot redirect later navigation.
		/// </summary>
		private void control_Enter(object sender, EventArgs e) {
			if(m_CommonScriptContext != null && m_CommonScriptContext.ApplicationProxy != null)
				m_CommonScriptContext.ApplicationProxy.NextFieldFocus = "";
			SelectField(FindEditor(sender));
		}

		/// <summary>
		/// Skipped during archiving or a profile change. While the left control is validated, the
		/// name of the now-focused combo box is published; afterwards the highlight is removed, the
		/// cache cleared and the text added to autocomplete. Errors are only logged.
		/// </summary>
		private void control_Leave(object sender, EventArgs e) {
			if(!this.ArchivingStarted && !Indexing.ProfileIsChanging) {
				string fieldName = string.Empty;
				try {
					Control control = GetActiveControl();
					if(control != null && control is ComboBox) {
						string sFieldName = GetFieldName(control);
						if(!string.IsNullOrEmpty(sFieldName))
							m_dropDownClickedComboBoxName = fieldName = sFieldName;
						else if(!string.IsNullOrEmpty(fieldName))
							m_dropDownClickedComboBoxName = fieldName;
					}
					ValidateControl(sender);
					m_RectAreaSync.Area = null;
					m_FieldValidated = false;
					Indexing.UpdateAutoCompleteEntries(sender);
				} catch(Exception ex) {
					Trace.WriteLine("Error occured in control leave event function: " + ex.Message, "3.LOGSEV");
				}
				finally
				{
					m_dropDownClickedComboBoxName = string.Empty;
					fieldName = string.Empty;
				}
			}
		}

		/// <summary>
		/// Adds the text box's current text to its custom autocomplete list when that list exists,
		/// is in use and lacks the entry.
		/// </summary>
		internal static void UpdateAutoCompleteEntries(object sender)
		{
			TextBox txtBox = sender as TextBox;
			if(txtBox == null)
				return;
			if(txtBox.AutoCompleteMode != AutoCompleteMode.None
				&& txtBox.AutoCompleteCustomSource != null
				&& !txtBox.AutoCompleteCustomSource.Contains(txtBox.Text))
				txtBox.AutoCompleteCustomSource.Add(txtBox.Text);
		}

		/// <summary>
		/// Returns true when the key was consumed. Enter validates the active control after
		/// MakeUnique. When focus leaves the last focusable editor and no script asked for a
		/// specific field, it moves to the next document. With a single editor, focus stays on the
		/// same control, so Leave does not fire and autocomplete is updated here.
		/// </summary>
		internal bool ProcessDialogKey(Keys keyData) {
			switch(keyData) {
				case Keys.Enter:
					if(ValidateControl(ClearAmbiguous())) {
						if(this.GotoNextEditor()) {
							if(m_Editors.Count == 1)
							{
								Control activeControl = this.GetActiveControl();
								if(activeControl != null)
									Indexing.UpdateAutoCompleteEntries(activeControl);
							}
							if(string.IsNullOrEmpty(m_CommonScriptContext.ApplicationProxy.NextFieldFocus))
								this.GotoNextDocument();
						}
					}
					return true;
				// Tab validates and moves within the mask but never changes the document.
				case Keys.Tab:
					if(ValidateControl(null))
						this.GotoNextEditor();
					return true;
				// Delete clears a user field only when its whole user text is selected; a lookup
				// field is cleared at once.
				case Keys.Delete:
					Editor editor = FindEditor();
					if(editor != null && editor.Control is FieldTypeUserControl)
					{
						FieldTypeUserControl userControl = editor.Control as FieldTypeUserControl;
						if(userControl.SelectedText.Equals(userControl.User, StringComparison.InvariantCultureIgnoreCase))
						{
							(editor.Control as FieldTypeUserControl).User = "";
							editor.UpdateFieldValue();
							return true;
						}
					}
					else if(editor != null && editor.Field.FieldType is FieldTypeStringTableKeyLookup)
					{
						(editor.Field.FieldType as FieldTypeStringTableKeyLookup).UpdateControl(editor.Control, null);
						editor.UpdateFieldValue();
						return true;
					}
					return false;
				// Backspace clears a user field or a lookup field regardless of the selection.
				case Keys.Back:
					Editor editor1 = FindEditor();
					if(editor1 != null && editor1.Control is FieldTypeUserControl)
					{
						(editor1.Control as FieldTypeUserControl).User = "";
						editor1.UpdateFieldValue();
						return true;
					}
					else if(editor1 != null && editor1.Field.FieldType is FieldTypeStringTableKeyLookup)
					{
						(editor1.Field.FieldType as FieldTypeStringTableKeyLookup).UpdateControl(editor1.Control, null);
						editor1.UpdateFieldValue();
						return true;
					}
					return false;
				default:
					// Shift+Alt+F5 drops the cached allowable lookup values and redraws every
					// lookup control with its current value.
					if(keyData == (Keys.F5 | Keys.Shift | Keys.Alt)) {
						FieldTypeStringTableKeyLookup.ClearAttrAllowableValues();
						foreach(Editor edtr in m_Editors) {
							if(edtr != null && edtr.Field.FieldType is FieldTypeStringTableKeyLookup) {
								(edtr.Field.FieldType as FieldTypeStringTableKeyLookup).UpdateControl(edtr.Control, edtr.Value);
							}
						}
						return true;
					}
					return false;
			}
		}

		/// <summary>
		/// A field requested by a script through NextFieldFocus is focused and false is returned,
		/// so Enter does not change the document; an unknown name is logged and cleared. Otherwise,
		/// after checking that some focusable editor exists, focus moves along the cycle. It
		/// returns true when the editor left was the last focusable one. Example: A, B, C with C
		/// read-only and B current: A gets focus and the result is true.
		/// </summary>
		private bool GotoNextEditor() {
			Editor current = this.FindEditor();
			if(current == null)
				return false;
			string nextFieldName = m_CommonScriptContext.ApplicationProxy.NextFieldFocus;
			if(!string.IsNullOrEmpty(nextFieldName))
			{
				for(int indx = 0; indx < m_Editors.Count; indx++)
				{
					if(!m_Editors[indx].Field.ReadOnly && m_Editors[indx].Control.Enabled 
						&& m_Editors[indx].Field.Visible && !m_Editors[indx].Field.SkipFocus
						&& string.Compare(m_Editors[indx].Field.Name, nextFieldName) == 0)
					{
						m_CommonScriptContext.ApplicationProxy.NextFieldFocus = "";
						m_Editors[indx].Control.Focus();
						return false;
					}
				}
				Trace.WriteLine("custom script error. cannot set focus to indexing field: " + m_CommonScriptContext.ApplicationProxy.NextFieldFocus, "2.LOGSEV");
				m_CommonScriptContext.ApplicationProxy.NextFieldFocus = "";
			}
			Editor firstEditor = FirstEditor;
			while(firstEditor.Field.ReadOnly || !firstEditor.Control.Enabled || !firstEditor.Field.Visible || firstEditor.Field.SkipFocus) {
				firstEditor = firstEditor.NextEditor;
				if(firstEditor == FirstEditor)
					return false;
			}
			Editor next = current.NextEditor;
			while(next.Field.ReadOnly || !next.Control.Enabled || !next.Field.Visible || next.Field.SkipFocus) {
				next = next.NextEditor;
				if(next == current)
					break;
			}
            next.Control.Focus();
			Editor lastRealEditor = null;
			for(int index = m_Editors.Count - 1; index >= 0; index--) {
				if(!m_Editors[index].Field.ReadOnly && m_Editors[index].Control.Enabled &&
						m_Editors[index].Field.Visible && !m_Editors[index].Field.SkipFocus) {
					lastRealEditor = m_Editors[index];
					break;
				}
			}

            return current == lastRealEditor;
		}

		/// <summary>
		/// Copies the page list under a read lock, so later use does not depend on the stock.
		/// </summary>
		private DocWithPages GetAllPages(IDocument document) {
			ArrayList newPages = new ArrayList();
			using(new StockReadLock(m_Selection.PersistentStock)) {
				foreach(IPage page in document.Pages) {
					newPages.Add(page);
				}
			}
			return new DocWithPages(document, newPages);
		}

		/// <summary>
		/// Moves to the document after the current one in AllDocuments, wrapping to the first.
		/// Example: [D1, D2, D3] with D3 current finds no successor, so D1 is chosen. Only a
		/// document with pages is selected, focused on its first page.
		/// </summary>
		private void GotoNextDocument() {
			// when DocumentSelection is changed from persistent stock, there is change of DocumentSelectionit m_SelectedDocuments collection
			// and no change in m_AllDocuments collection. This was causing indefinite repetition of first element in views.
			if(this.m_Selection != null && this.m_Selection.PersistentStock.BackGroundScanning)
				ListDocuments();
			else
			{
				IDocument selectedDoc = this.GetSelectedDocument();
				IDocument allDocsLastDoc = this.AllDocuments.LastDocument;
				if(selectedDoc == allDocsLastDoc)
					this.ListDocuments();
			}
			if(AllDocuments.Count <= 0)
				return;
			IDocument newDocument = null;
			int count = this.m_SelectedDocuments.Count;
			if(count > 0) {
				IDocument currentDocument = GetSelectedDocument();
				foreach(IDocument d in AllDocuments) {
					if(null == currentDocument) {
						newDocument = d;
						break;
					}
					if(currentDocument == d)
						currentDocument = null;
				}
			}
			if(newDocument == null)
				newDocument = AllDocuments.FirstDocument;
			if(newDocument == null)
				return;
			DocWithPages newDocWithPages = GetAllPages(newDocument);
			if(newDocWithPages.pages.Count > 0) {
				ArrayList newDocesWithPages = new ArrayList();
				newDocesWithPages.Add(newDocWithPages);
				m_Selection.ReplaceSelection(newDocesWithPages);
				m_Selection.SetFocus(newDocWithPages.doc, newDocWithPages.pages[0] as IPage);
			}
		}

		/// <summary>
		/// Runs under a write lock. Global fields shift values in the stock; document fields shift
		/// values in every document of the stock, not only the selected ones, and the row counts of
		/// set children are shifted in the stock.
		/// </summary>
		internal void UpdateAttribute(Editor editor, int toAdd) {
			using(new StockWriteLock(m_Selection.PersistentStock))
			{
				Field field = editor.Field;
				if(editor.IsGlobal)
					UpdateAttributes(editor, toAdd, field, new List<IAttributeContainer>(new IAttributeContainer[] { m_Selection.Stock }).ToArray());
				else
				{
					UpdateAttributes(editor, toAdd, field, m_Selection.Stock.Documents);
					UpdateRowAttributes(editor, toAdd, field, new List<IAttributeContainer>(new IAttributeContainer[] { m_Selection.Stock }).ToArray());
				}
			}
		}

		/// <summary>
		/// count is the row count before the change, because ChangeRowCount calls this before
		/// Field.ChangeRowCount. Values use keys "Indexing:&lt;Name&gt;:&lt;row&gt;". Removing row
		/// k moves rows above it down one and clears the last: n=3, k=0 gives 0←1, 1←2, 2=null.
		/// Adding after row k moves rows up from the end and empties k+1: n=3, k=0 gives 3←2, 2←1,
		/// 1="". Set children shift the same way for every value index below CountMax.
		/// </summary>
		internal static void UpdateAttributes(Editor editor, int toAdd, Field field, IAttributeContainer[] internalStack)
		{
			int count = field.Values.Count;
			try
			{
				foreach (IAttributeContainer attrStack in internalStack)
				{
					if (toAdd < 0)
					{
						// Adjust attribute values of a field, only when you delete a row
						// Add a row will not require to adjust attribute value, as an empty value will be available in place for user to enter value.
						string attrValue = "";
						for (int i = editor.Index; i < count - 1; i++)
						{
							string name = string.Format("{0}{1}:{2}", "Indexing:", field.Name, i);
							attrValue = string.Format("{0}{1}:{2}", "Indexing:", field.Name, i + 1);
							attrStack[name] = attrStack[attrValue];
						}
						attrValue = string.Format("{0}{1}:{2}", "Indexing:", field.Name, count - 1);
						attrStack[attrValue] = null;
						if(field.FieldType as FieldTypeSet != null)
						{
							foreach(Field childField in field.Children[editor.Index])
							{
								for(int indx = 0; indx < childField.CountMax; ++indx)
								{
									string name = "";
									for(int i = editor.Index; i < count - 1; i++)
									{
										name = string.Format("{0}{1}:{2}:{3}:{4}:{5}", "Indexing:", childField.CategoryName, childField.SetName, i, childField.DisplayName, indx);
										attrValue = string.Format("{0}{1}:{2}:{3}:{4}:{5}", "Indexing:", childField.CategoryName, childField.SetName, i + 1, childField.DisplayName, indx);
										attrStack[name] = attrStack[attrValue];
									}
									attrValue = string.Format("{0}{1}:{2}:{3}:{4}:{5}", "Indexing:", childField.CategoryName, childField.SetName, count - 1, childField.DisplayName, indx);
									attrStack[attrValue] = null;
								}
							}
						}
					}
					else
					{
						// Add empty attribute value, when click on Add button
						string attrValue = "";
						for (int i = count; i > editor.Index + 1; i--)
						{
							string name = string.Format("{0}{1}:{2}", "Indexing:", field.Name, i);
							attrValue = string.Format("{0}{1}:{2}", "Indexing:", field.Name, i - 1);
							attrStack[name] = attrStack[attrValue];
						}
						attrValue = string.Format("{0}{1}:{2}", "Indexing:", field.Name, editor.Index + 1);
						attrStack[attrValue] = "";
						if(field.FieldType as FieldTypeSet != null)
						{
							foreach(Field childField in field.Children[editor.Index])
							{
								for(int indx = 0; indx < childField.CountMax; ++indx)
								{
									string name = "";
									for(int i = count; i > editor.Index + 1; i--)
									{
										name = string.Format("{0}{1}:{2}:{3}:{4}:{5}", "Indexing:", childField.CategoryName, childField.SetName, i, childField.DisplayName, indx);
										attrValue = string.Format("{0}{1}:{2}:{3}:{4}:{5}", "Indexing:", childField.CategoryName, childField.SetName, i - 1, childField.DisplayName, indx);
										attrStack[name] = attrStack[attrValue];
									}
									attrValue = string.Format("{0}{1}:{2}:{3}:{4}:{5}", "Indexing:", childField.CategoryName, childField.SetName, editor.Index + 1, childField.DisplayName, indx);
									attrStack[attrValue] = "";
								}
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine(string.Format("Exception raised in UpdateAttributes : {0}", ex.Message), "7.LOGSEV");
			}
		}

		/// <summary>
		/// Applies the same shifting as UpdateAttributes to the ":count" attributes of set
		/// children; fields that are not sets are left untouched.
		/// </summary>
		private static void UpdateRowAttributes(Editor editor, int toAdd, Field field, IAttributeContainer[] internalStack)
		{
			int count = field.Values.Count;
			try
			{
				foreach (IAttributeContainer attrStack in internalStack)
				{
					if (toAdd < 0)
					{
						if (field.FieldType as FieldTypeSet != null)
						{
							foreach (Field childField in field.Children[editor.Index])
							{
								string attrValue = "";
								for (int i = editor.Index; i < count - 1; i++)
								{
									string name = string.Format("{0}{1}:{2}:{3}:{4}:count", "Indexing:", childField.CategoryName, childField.SetName, i, childField.DisplayName);
									attrValue = string.Format("{0}{1}:{2}:{3}:{4}:count", "Indexing:", childField.CategoryName, childField.SetName, i + 1, childField.DisplayName);
									attrStack[name] = attrStack[attrValue];
								}
								attrValue = string.Format("{0}{1}:{2}:{3}:{4}:count", "Indexing:", childField.CategoryName, childField.SetName, count - 1, childField.DisplayName);
								attrStack[attrValue] = null;
							}
						}
					}
					else
					{
						if (field.FieldType as FieldTypeSet != null)
						{
							foreach (Field childField in field.Children[editor.Index])
							{
								string attrValue = "";
								for (int i = count; i > editor.Index + 1; i--)
								{
									string name = string.Format("{0}{1}:{2}:{3}:{4}:count", "Indexing:", childField.CategoryName, childField.SetName, i, childField.DisplayName);
									attrValue = string.Format("{0}{1}:{2}:{3}:{4}:count", "Indexing:", childField.CategoryName, childField.SetName, i - 1, childField.DisplayName);
									attrStack[name] = attrStack[attrValue];
								}
								attrValue = string.Format("{0}{1}:{2}:{3}:{4}:count", "Indexing:", childField.CategoryName, childField.SetName, editor.Index + 1, childField.DisplayName);
								attrStack[attrValue] = "";
							}
						}
					}

				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine(string.Format("Exception raised in UpdateRowAttributes : {0}", ex.Message), "7.LOGSEV");
			}
		}

		/// <summary>
		/// Order matters: stored attributes are shifted using the old count, then the field's rows
		/// change and the new count is persisted so RenderMask restores it. After re-rendering,
		/// changes are saved and the selection is accessed and reloaded.
		/// </summary>
		private void ChangeRowCount(object sender, int toAdd) {
			Editor editor = FindEditor(sender);
			if(editor != null) {
				UpdateAttribute(editor, toAdd);
				editor.Field.ChangeRowCount(editor.Index, toAdd);
				this.SaveRowCount(editor);
				this.RenderMask();
				this.SaveChanges(this.m_SelectedDocuments.Count);
				this.SelectDocuments(this.m_Selection);
				this.LoadSelectedDocuments();
				this.UpdateAll();
			}
		}

		private void addRow_Click(object sender, EventArgs e) {
			Trace.WriteLine("Add row - Start", "7.LOGSEV");
			ChangeRowCount(sender, +1);
			Trace.WriteLine("Add row - End", "7.LOGSEV");
		}

		private void removeRow_Click(object sender, EventArgs e) {
			ChangeRowCount(sender, -1);
		}

		/// <summary>
		/// Forces the add and remove row buttons to flat style whenever their visibility changes.
		/// </summary>
		private void button_VisibleChanged(object sender, EventArgs e) {
			Button button = sender as Button;
			if(button.FlatStyle != FlatStyle.Flat)
				button.FlatStyle = FlatStyle.Flat;
		}

		private void textBox_Enter(object sender, EventArgs e) {
			((TextBox)sender).SelectAll();
		}

		private void textBox_TextChanged(object sender, EventArgs e) {
			if(m_Updating > 0)
				return;
			m_FieldValidated = false;
		}

		/// <summary>
		/// A combo selection is validated immediately; the field name is published only for the
		/// duration of that validation.
		/// </summary>
		private void comboBox_SelectedIndexChanged(object sender, EventArgs e) {			
			if(m_Updating > 0)
				return;
			try
			{
				m_selectedComboBoxName = Indexing.GetFieldName(sender);
				m_FieldValidated = false;
				ValidateControl(sender);
			}
			catch (Exception ex)
			{
				Trace.WriteLine("Error while performing combo box selection changed event: " + ex.Message, "2.LOGSEV");
			}
			finally
			{
				m_selectedComboBoxName = string.Empty;
			}
		}

		/// <summary>
		/// Looks only at the control's own Tag, not its parent's; it returns an empty string when
		/// no editor is attached.
		/// </summary>
		internal static string GetFieldName(object sender)
		{
			string fieldName = string.Empty;
			try
			{
				Control control = sender as Control;
				if (control != null)
				{
					Editor editor = control.Tag as Editor;
					if (editor != null && editor.Field != null)
						fieldName = editor.Field.Name;
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine("Error while getting the field name associated with a control: " + ex.Message, "3.LOGSEV");
			}
			return fieldName;
		}

		private void checkbox_CheckStateChanged(Object sender, EventArgs e) {
			if(m_Updating > 0)
				return;
			m_FieldValidated = false;
			ValidateControl(sender);
		}

		/// <summary>
		/// Programmatic changes during updates are ignored; user changes are validated right away.
		/// </summary>
		private void picker_ValueChanged(Object sender, EventArgs e) {
			if(m_Updating > 0)
				return;
			m_FieldValidated = false;
			ValidateControl(sender);
		}

		/// <summary>
		/// Records the value when the calendar opens, so CloseUp can tell whether the user picked a
		/// different date.
		/// </summary>
		private void picker_DropDown(Object sender, EventArgs e) {
			DateTimePicker dtp = sender as DateTimePicker;
			m_dtInitialDateTime = dtp.Value;
		}

		private void picker_CloseUp(Object sender, EventArgs e) {
			DateTimePicker dtp = sender as DateTimePicker;
			if(!this.m_dtInitialDateTime.Equals(dtp.Value)) {
				this.m_FieldValidated = false;
				this.ValidateControl(sender);
			}
		}

		/// <summary>
		/// Saves edits to the outgoing documents before the selection changes, using the old
		/// selection count.
		/// </summary>
		private void m_Selection_BeforeSelectionChange(object sender) {
			SaveChanges(m_SelectedDocuments.Count);
		}

		/// <summary>
		/// Reacts only while this instance is saving and a selected document changed, reloading
		/// values so the editors show what was actually stored.
		/// </summary>
		private void PersistentStock_DocumentChange(object sender, IDocument[] documents) { // handler is only called for visible indexing
			if(m_Parent == null || !m_Parent.Visible)
				return;
			if(m_SavingChanges == 0)
				return;
			if(ContainsSelectedDocument(documents)) {
				this.LoadSelectedDocuments();
				this.UpdateAll();
			}
		}

		/// <summary>
		/// Rebuilds the lists only when the selection size changed, then enables or disables the
		/// document editors.
		/// </summary>
		private void PersistentStock_StockChange(object sender) {
			if(m_Selection.Count != m_SelectedDocuments.Count) {
				ListDocuments();
				if(m_SelectedDocuments.Count == 0)
					Disable();
				else
					Enable();
			}
		}

		/// <summary>
		/// Flushes pending document values when a document property changes; errors are logged, not
		/// thrown.
		/// </summary>
		private void m_Selection_DocPropertyChange(object sender) {
			try {
				bool documentDirty = m_CommonScriptContext.DocumentProxy.TestDirty();
				if(documentDirty) {
					using(new StockWriteLock(m_Selection.PersistentStock)) {
						m_CommonScriptContext.DocumentProxy.FlushBuffer();
					}
				}
			} catch(Exception ex) {
				Trace.WriteLine("Failed to update the document property value.", "2.LOGSEV");
				Trace.WriteLine(ex.ToString(), "2.LOGSEV");
			}
		}

		/// <summary>
		/// The dialog opens only when the field's UserSystem was loaded by LoadUserSystems; a group
		/// choice stores the group name and id, otherwise the user's.
		/// </summary>
		private void Indexing_UserSelectionClicked(object sender, EventArgs e) {
			Editor editor = FindEditor(sender as Control);
			if(editor != null && m_UserSystems.Contains(editor.Field.UserSystem)) {
				FormUserSelection dialog = new FormUserSelection(m_UserSystems[editor.Field.UserSystem] as IIndexingUser);
				if(dialog.ShowDialog(m_Parent) == DialogResult.OK) {
					if(dialog.SelectedMode == ESearchMode.Group) {
						(editor.Control as FieldTypeUserControl).User = dialog.SelectedGroup.GroupName;
						(editor.Control as FieldTypeUserControl).ID = dialog.SelectedGroup.GroupId;
					} else {
						(editor.Control as FieldTypeUserControl).User = dialog.SelectedUser.Username;
						(editor.Control as FieldTypeUserControl).ID = dialog.SelectedUser.UserId;
					}
					editor.Control.Focus();
				}
			}
		}

		/// <summary>
		/// Without an active session, the dialog is not shown and only a log line is written. The
		/// result is stored as name and node id joined by a dot.
		/// </summary>
		private void Indexing_RMClassBrowseClicked(object sender, EventArgs e)
		{
			Editor editor = FindEditor(sender as Control);
			if (editor != null)
			{
				FormClassificationBrowse dialog = new FormClassificationBrowse();
				if (!dialog.IsSessionActive())
				{
					Trace.WriteLine("RM Session = NULL", "4.LOGSEV");
					return;
				}
				if (dialog.ShowDialog(m_Parent) == DialogResult.OK)
				{
					(editor.Control as FieldTypeClassificationControl).RMCName = dialog.RMCName + "." + dialog.RMCNodeID;
					editor.Control.Focus();
				}
			}
		}

		/// <summary>
		/// Saves pending edits before the form closes, then tears down the mask controls.
		/// </summary>
		private void form_FormClosing(object sender, FormClosingEventArgs e) {
			if(m_Selection != null)
				SaveChanges(m_SelectedDocuments.Count);
			DisposeMask();
		}

		/// <summary>
		/// Walks up the parent chain and returns the first Form, or null when the control is not
		/// hosted in one.
		/// </summary>
		private Form SearchForm(Control control) {
			for(; control != null; control = control.Parent) {
				if(control is Form)
					return control as Form;
			}
			return null;
		}

		/// <summary>
		/// Loads by simple name taken from the file name, so the normal assembly probing rules
		/// apply rather than the path. Any failure is logged and gives null.
		/// </summary>
		private static Assembly LoadAssembly(string fileName) {
			try {
				AssemblyName assemblyName = new AssemblyName();
				assemblyName.Name = Path.GetFileNameWithoutExtension(fileName);
				return Assembly.Load(assemblyName);
			} catch(Exception e) {
				Trace.WriteLine("Loading of assembly failed: " + e.Message, "2.LOGSEV");
				return null;
			}
		}

		/// <summary>
		/// Scans this assembly's folder for ScanIndexingImport*.dll, skipping *_accessor.dll files.
		/// Every concrete class implementing IIndexingUser is created through its parameterless
		/// constructor and stored by UserSystem, so a later duplicate replaces an earlier one.
		/// Creation failures are ignored.
		/// </summary>
		private void LoadUserSystems() {
			string folderPath = Path.GetDirectoryName(this.GetType().Assembly.Location);
			string[] files = Directory.GetFiles(folderPath, "ScanIndexingImport*.dll");
			foreach(string fileName in files) {
				//MSTEST accessor dll has IIndexingUser types, they left exceptions in debug config.
				
				if(fileName.ToLower().EndsWith("_accessor.dll"))
				{
					System.Diagnostics.Trace.WriteLine("Ignore mstest accessor library " + fileName, "6.LOGSEV");
					continue;
				}
				
				Assembly assembly = LoadAssembly(fileName);
				if(assembly == null)
					continue;
				foreach(Type type in assembly.GetTypes()) {
					if(type.IsClass && !type.IsAbstract) {
						Type[] interfaces = type.GetInterfaces();
						if(Array.IndexOf(interfaces, typeof(IIndexingUser)) >= 0) {
							try {
								IIndexingUser usr = (IIndexingUser)Activator.CreateInstance(type);
								m_UserSystems[usr.UserSystem] = usr;
							} catch(Exception) {
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Takes the write lock only when the stock or document buffer is dirty.
		/// </summary>
		private void SaveChangesOfSingleSelection() {
			bool stockDirty = m_CommonScriptContext.StockProxy.TestDirty();
			bool documentDirty = m_CommonScriptContext.DocumentProxy.TestDirty();
			if(!stockDirty && !documentDirty)
				return;
			using(new StockWriteLock(m_Selection.PersistentStock)) {
				if(stockDirty)
					m_CommonScriptContext.StockProxy.FlushBuffer();
				if(documentDirty)
					m_CommonScriptContext.DocumentProxy.FlushBuffer();
			}
		}

		/// <summary>
		/// Returns null rather than an empty list when nothing is dirty. Names and values are
		/// copied, so they survive rebinding the proxy to each document.
		/// </summary>
		private List<IAttributeProxy> GetChangesOfMultipleSelection() {
			List<IAttributeProxy> attributes = null;
			foreach(IAttributeProxy attribute in m_CommonScriptContext.DocumentProxy.Attributes) {
				if(attribute.TestDirty()) {
					if(attributes == null)
						attributes = new List<IAttributeProxy>();
					attributes.Add(new AttributeProxy(attribute.Name, attribute.Value));
				}
			}
			return attributes;
		}

		/// <summary>
		/// Writes only the changed attributes into each document, so values that differ between
		/// documents and were not edited keep their own values.
		/// </summary>
		private void SaveChangesOfMultipleSelection(IDocument document, List<IAttributeProxy> changesOfMultipleSelection) {
			m_CommonScriptContext.DocumentProxy.SetDocument(m_Selection.PersistentStock, document);
			foreach(IAttributeProxy changes in changesOfMultipleSelection) {
				m_CommonScriptContext.DocumentProxy[changes.Name] = changes.Value;
			}
			m_CommonScriptContext.DocumentProxy.FlushBuffer();
		}

		/// <summary>
		/// Stock values are flushed once; document changes are applied to every selected document.
		/// The proxy stays bound to the last selected document afterwards.
		/// </summary>
		private void SaveChangesOfMultipleSelection() {
			bool stockDirty = m_CommonScriptContext.StockProxy.TestDirty();
			List<IAttributeProxy> changesOfMultipleSelection = GetChangesOfMultipleSelection();
			if(!stockDirty && changesOfMultipleSelection == null)
				return;
			using(new StockWriteLock(m_Selection.PersistentStock)) {
				if(stockDirty)
					m_CommonScriptContext.StockProxy.FlushBuffer();
				if(changesOfMultipleSelection != null) {
					foreach(IDocument document in m_SelectedDocuments) {
						SaveChangesOfMultipleSelection(document, changesOfMultipleSelection);
					}
				}
			}
		}

		/// <summary>
		/// Nested calls return at once. The active control is validated first, unless values are
		/// being loaded, so pending typing is included. Zero documents saves nothing; one flushes
		/// buffers directly; more spread the changed attributes over all documents.
		/// </summary>
		private void SaveChanges(int documentCount) {
			if(m_SavingChanges > 0)
				return;
			m_SavingChanges++;
			try {
				if(m_Collecting == 0) {
					Control activeControl = GetActiveControl();
					if(activeControl != null)
						ValidateControl(activeControl);
				}
				if(documentCount == 0) {
					// Nothing selected
				} else if(documentCount == 1) {
					SaveChangesOfSingleSelection();
				} else {
					SaveChangesOfMultipleSelection();
				}
			} catch(Exception ex) {
				Trace.WriteLine("Failed to save changes of indexing values", "2.LOGSEV");
				Trace.WriteLine(ex.ToString(), "2.LOGSEV");
			} finally {
				m_SavingChanges--;
			}
		}

		/// <summary>
		/// Errors are logged so that a failing editor does not break document selection.
		/// </summary>
		private void Enable() {
			try {
				foreach(Editor editor in m_Editors)
				{
					editor.Enable();
				}
			} catch(Exception ex) {
				Trace.WriteLine("Failed to enable indexing mask.", "2.LOGSEV");
				Trace.WriteLine(ex.ToString(), "2.LOGSEV");
			}
		}

		/// <summary>
		/// Global editors stay enabled, because they belong to the stock rather than to a document.
		/// </summary>
		private void Disable() {
			try {
				HideAllErrors();
				foreach(Editor editor in m_Editors)
				{
					if (!editor.IsGlobal)
						editor.Disable();
				}
			} catch(Exception ex) {
				Trace.WriteLine("Failed to disable indexing mask.", "2.LOGSEV");
				Trace.WriteLine(ex.ToString(), "2.LOGSEV");
			}
		}

		/// <summary>
		/// Read once per process. The Scan key under HKEY_LOCAL_MACHINE is tried first;
		/// CustomSettings is read only when that value is missing. "1" gives true, and any other
		/// value gives false.
		/// </summary>
		static public bool AllowIndexFieldInitChoices {
			get {
				if(Indexing.allowIndexFieldInitChoices == null) {
					Indexing.allowIndexFieldInitChoices = false;
					bool allow;
					bool f = RetrieveRegistryValue("SOFTWARE\\NORDAZA\\NORDAZA_ARCHIVE\\6.0\\Scan", "AllowIndexFieldInitChoices", out allow);
					if(!f)
						RetrieveRegistryValue("SOFTWARE\\NORDAZA\\NORDAZA_ARCHIVE\\6.0\\Scan\\HKLM\\CustomSettings", "AllowIndexFieldInitChoices", out allow);
					Indexing.allowIndexFieldInitChoices = allow;
				}
				return Indexing.allowIndexFieldInitChoices.Value;
			}
		}

		/// <summary>
		/// Read once per process from HKEY_LOCAL_MACHINE only; it stays false when the value is
		/// missing.
		/// </summary>
		static public bool ExecuteUpdateScriptForMultiselection {
			get {
				if(Indexing.executeUpdateScriptForMultiselection == null) {
					Indexing.executeUpdateScriptForMultiselection = false;
					bool allow = false;
					if(RetrieveRegistryValue("SOFTWARE\\NORDAZA\\NORDAZA_ARCHIVE\\6.0\\Scan", "ExecuteUpdateScriptForMultiselection", out allow))
						Indexing.executeUpdateScriptForMultiselection = allow;
				}
				return Indexing.executeUpdateScriptForMultiselection.Value;
			}
		}

		/// <summary>
		/// Reads HKEY_LOCAL_MACHINE. It returns true whenever a non-empty value exists, even one
		/// that cannot be parsed; value becomes true only for an integer equal to 1. Example: "2"
		/// is found and gives false, and "yes" is found, logged, and gives false.
		/// </summary>
		private static bool RetrieveRegistryValue(string regPath, string key, out bool value) {
			value = false;
			RegistryKey pKey = Registry.LocalMachine.OpenSubKey(regPath);
			if(pKey != null) {
				string sValue = (string)pKey.GetValue(key);
				if(!string.IsNullOrEmpty(sValue)) {
					Trace.WriteLine(string.Format(@"Registry key HKEY_LOCAL_MACHINE\{0}\{1}: '{2}'", regPath, key, sValue), "6.LOGSEV");
					try {
						int iValue = int.Parse(sValue);
						if(iValue == 1)
							value = true;
					} catch(Exception e) {
						Trace.WriteLine(string.Format(@"Invalid entry in registry key HKEY_LOCAL_MACHINE\{0}\{1}: {2}", regPath, key, e.Message), "2.LOGSEV");
					}
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// iData stays -1 unless parsing succeeds; a missing or empty value and a parse failure
		/// both return false. Example: "15" gives 15 and true, while "abc" gives -1, false and a
		/// log entry.
		/// </summary>
		private static bool RetrieveRegistryValue(bool bMachineHive, string regPath, string sValue, out int iData)
		{
			iData = -1;
			string sHive = "";
			RegistryKey pKey = null;
			if (bMachineHive)
			{
				pKey = Registry.LocalMachine.OpenSubKey(regPath);
				sHive = "HKEY_LOCAL_MACHINE";
			}
			else
			{
				pKey = Registry.CurrentUser.OpenSubKey(regPath);
				sHive = "HKEY_CURRENT_USER";
			}
			if (pKey != null)
			{
				try
				{
					string sData = (string)pKey.GetValue(sValue);
					if (!string.IsNullOrEmpty(sData))
					{
						iData = int.Parse(sData);
						return true;
					}
				}
				catch (Exception e)
				{
					Trace.WriteLine(string.Format(@"Invalid data in registry value {0}\{1}\{2}: {3}", sHive, regPath, sValue, e.Message), "2.LOGSEV");
				}
			}
			return false;
		}
	}
}
