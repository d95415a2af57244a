/*
 * A modal dialog lets the user pick a classification node from a tree that an enumerator object
 * fills in. The enumerator is loaded at run time from a separate assembly and called only through
 * reflection. The constructor loads that assembly, creates the enumerator and fills a combo box
 * with four list kinds. Choosing a kind clears the tree and has the enumerator add root nodes for
 * it, and expanding a node fetches its children on demand. Selecting a node enables the OK button
 * only if its classItem tag is selectable, and clicking OK stores the node's text and id for the
 * caller to read through RMCName and RMCNodeID.
 */
using System;
using System.Reflection;
using System.IO;
using System.Drawing;
using System.Diagnostics;
using System.ComponentModel;
using System.Windows.Forms;
using Nordaza.Clients.CommonLibrary;
using Nordaza.Scan.App;

namespace Nordaza.Scan.Indexing
{
	public class FormClassificationBrowse : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TreeView m_cltree;
		private System.Windows.Forms.Button button2;
		private System.Windows.Forms.Button btnImport;
		private System.Windows.Forms.ImageList imageList1;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		#region buildDom
		/// <summary>
		/// Loaded once from an embedded resource when the type is first used, before any instance
		/// is constructed.
		/// </summary>
		static Image RMImage = Image.FromStream( Assembly.GetExecutingAssembly().GetManifestResourceStream("Nordaza.Scan.Indexing.rmclassification.gif"));
		/// <summary>
		/// Set only by btnImport_Click, so it stays null until OK is clicked with a node selected.
		/// </summary>
		public string m_Classification;
		/// <summary>
		/// Holds the classItem.Id boxed as object, and stays null if the selected node had no
		/// classItem tag.
		/// </summary>
		public object m_RMCNodeId;

		/// <summary>
		/// The enumerator instance created from m_typeInterfaceEnumerator; every call on it goes
		/// through InvokeMember by method name.
		/// </summary>
		object m_objLLClassEnumerator;
		Type m_typeInterfaceEnumerator;
		/// <summary>
		/// Loads by simple name only, so the directory is dropped and normal probing resolves it:
		/// "C:\App\ScanExtensionLivelink.dll" becomes "ScanExtensionLivelink".
		/// </summary>
		static private Assembly LoadAssembly(string fileName)
		{
			AssemblyName an = new AssemblyName();
			an.Name = Path.GetFileNameWithoutExtension( fileName );
			
			return Assembly.Load( an );
		}

		private System.Windows.Forms.ComboBox m_ClassList;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.GroupBox groupBox2;

		public FormClassificationBrowse()
		{
			InitializeComponent();
			Icon = Icons.App;

			String cMyPath = Application.StartupPath +"\\ScanExtensionLivelink.dll";
			Assembly _assembly = FormClassificationBrowse.LoadAssembly( cMyPath );			
			// Passing true makes a missing type throw here in the constructor instead of leaving a
			// null type for later calls.
			m_typeInterfaceEnumerator = _assembly.GetType("Nordaza.Scan.Extension.Livelink.RMClassEnumerator", true /* throw if not found */);
			m_objLLClassEnumerator = Activator.CreateInstance(m_typeInterfaceEnumerator);
	
			// These localized strings are compared again in m_ClassList_SelectedIndexChanged, so
			// both places must use the same keys.
			m_ClassList.Items.Add( StringTable.GetString("Browse Classification" ) );
			m_ClassList.Items.Add( StringTable.GetString("My Favorites" ) ); 
			m_ClassList.Items.Add( StringTable.GetString("User Pick List" ) );
			m_ClassList.Items.Add( StringTable.GetString("Group Pick List" ) );
			m_ClassList.Text  = StringTable.GetString("Browse Classification" );
		}

		public bool IsSessionActive()
		{
			bool fStatus = false;
			// No IgnoreCase flag is given, so the method name must match exactly, and the result
			// is unboxed, so a non-bool return throws InvalidCastException.
			fStatus = (bool)m_typeInterfaceEnumerator.InvokeMember(
				"ISSessionActive", BindingFlags.DeclaredOnly | 
				BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.InvokeMethod,
				null, m_objLLClassEnumerator, null);
			if( !fStatus )
			{
				return false;
			}

			return true;
		}
		#endregion

		public string RMCName 
		{ get { return m_Classification; }}

		public object RMCNodeID
		{ get { return m_RMCNodeId; }}

		
		private void btnImport_Click(object sender, System.EventArgs e)
		{
			try
			{
				// With no node selected this throws, the catch logs it, and both result fields
				// keep their previous values.
				m_Classification = m_cltree.SelectedNode.Text;
				// A node without a classItem tag still sets the name but leaves m_RMCNodeId
				// unchanged.
				if( m_cltree.SelectedNode.Tag is classItem)
				{
					m_RMCNodeId = ((classItem)m_cltree.SelectedNode.Tag).Id;
				}
				else
				{
					Trace.WriteLine("FormClassificationBrowse.btnImport_Click_NullReferenceError: m_cltree.SelectedNode.Tag is not a classItem.", "2.LOGSEV");
				}
			}
			catch( Exception E )
			{
				Trace.WriteLine( E.Message, "2.LOGSEV" );
			}
		}

		private void label1_Click(object sender, System.EventArgs e)
		{
		}

		private void m_ClassList_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			try
			{
				// Disabled first so nothing stays importable while the tree is rebuilt; only
				// m_cltree_AfterSelect enables it again.
				btnImport.Enabled = false;
				// Each branch passes a different list key ("Favorites", "All", "User", "Group") as
				// the second argument of EnumeratorItems.
				if( m_ClassList.Text == StringTable.GetString("My Favorites" ) )
				{
					m_cltree.Nodes.Clear();
					try
					{
						bool fResult = (bool)m_typeInterfaceEnumerator.InvokeMember(
							"EnumeratorItems", BindingFlags.DeclaredOnly | 
							BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.InvokeMethod,
							null, m_objLLClassEnumerator, new Object[] { m_cltree.Nodes,  "Favorites" } );
					}
					catch( Exception E )
					{
						Trace.WriteLine( E.Message, "2.LOGSEV" );
						// The outer catch logs a second time and the cleared tree stays empty.
						throw new Exception();
					}
				}			
				else if( m_ClassList.Text == StringTable.GetString("Browse Classification" ) )
				{
					m_cltree.Nodes.Clear();	
					try
					{
						bool fResult = (bool)m_typeInterfaceEnumerator.InvokeMember(
							"EnumeratorItems", BindingFlags.DeclaredOnly | 
							BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.InvokeMethod,
							null, m_objLLClassEnumerator, new Object[] { m_cltree.Nodes, "All" } );
					}
					catch( Exception E )
					{
						Trace.WriteLine( E.Message, "2.LOGSEV" );
						throw new Exception();
					}
				}			
				else if( m_ClassList.Text == StringTable.GetString("User Pick List" ) )
				{
					m_cltree.Nodes.Clear();	
					try
					{
						bool fResult = (bool)m_typeInterfaceEnumerator.InvokeMember(
							"EnumeratorItems", BindingFlags.DeclaredOnly | 
							BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.InvokeMethod,
							null, m_objLLClassEnumerator, new Object[] { m_cltree.Nodes, "User"} );
					}
					catch( Exception E )
					{
						Trace.WriteLine( E.Message, "2.LOGSEV" );
						throw new Exception();
					}
				}
				else if( m_ClassList.Text == StringTable.GetString("Group Pick List" ) )
				{
					m_cltree.Nodes.Clear();	
					try
					{
						bool fResult = (bool)m_typeInterfaceEnumerator.InvokeMember(
							"EnumeratorItems", BindingFlags.DeclaredOnly | 
							BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.InvokeMethod,
							null, m_objLLClassEnumerator, new Object[] { m_cltree.Nodes, "Group"} );
					}
					catch( Exception E )
					{
						Trace.WriteLine( E.Message, "2.LOGSEV" );
						throw new Exception();
					}
				}
			}
			catch( Exception E )
			{
				Trace.WriteLine( E.Message, "2.LOGSEV" );
			}
		}

		/// <summary>
		/// Children are fetched lazily: an unchecked classItem on the first child means the
		/// children are not loaded yet, so the enumerator receives the parent node and that child's
		/// Id. The node being expanded must have at least one child.
		/// </summary>
		private void m_cltree_BeforeExpand(object sender, System.Windows.Forms.TreeViewCancelEventArgs e)
		{
			if (e.Node.FirstNode.Tag is classItem)
			{
				if( !((classItem)e.Node.FirstNode.Tag).Checked)
				{
					this.Cursor = Cursors.WaitCursor;
					bool fResult = (bool)m_typeInterfaceEnumerator.InvokeMember(
						"EnumeratorItems", BindingFlags.DeclaredOnly | 
						BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.InvokeMethod,
						null, m_objLLClassEnumerator, new Object[] { e.Node, ((classItem)e.Node.FirstNode.Tag).Id } );
					this.Cursor = Cursors.Default;
				}
			}
			else
			{
				Trace.WriteLine("FormClassificationBrowse.m_cltree_BeforeExpand_NullReferenceError: e.Node.FirstNode.Tag is not a classItem.", "2.LOGSEV");
			}
		}

		private void m_cltree_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{			
			if (e.Node.Tag is classItem)
			{
				// The button state follows the Selectable flag of each newly selected node.
				if(((classItem)e.Node.Tag).Selectable)
				{
					btnImport.Enabled = true;	
				}
				else
				{
					btnImport.Enabled = false;	
				}
			}
			else
			{
				Trace.WriteLine("FormClassificationBrowse.m_cltree_AfterSelect: e.Node.Tag is not a classItem.", "2.LOGSEV");
			}
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The components container owns imageList1, so disposing it also releases the image
			// list.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormClassificationBrowse));
			this.label1 = new System.Windows.Forms.Label();
			this.m_cltree = new System.Windows.Forms.TreeView();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.button2 = new System.Windows.Forms.Button();
			this.btnImport = new System.Windows.Forms.Button();
			this.m_ClassList = new System.Windows.Forms.ComboBox();
			this.label2 = new System.Windows.Forms.Label();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.SuspendLayout();
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			this.label1.Click += new System.EventHandler(this.label1_Click);
			// 
			// m_cltree
			// 
			resources.ApplyResources(this.m_cltree, "m_cltree");
			this.m_cltree.ImageList = this.imageList1;
			this.m_cltree.Name = "m_cltree";
			this.m_cltree.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.m_cltree_BeforeExpand);
			this.m_cltree.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.m_cltree_AfterSelect);
			// 
			// imageList1
			// 
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			this.imageList1.Images.SetKeyName(0, "rmclassification.gif");
			// 
			// button2
			// 
			resources.ApplyResources(this.button2, "button2");
			this.button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.button2.Name = "button2";
			this.button2.UseVisualStyleBackColor = true;
			// 
			// btnImport
			// 
			resources.ApplyResources(this.btnImport, "btnImport");
			this.btnImport.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnImport.Name = "btnImport";
			this.btnImport.UseVisualStyleBackColor = true;
			this.btnImport.Click += new System.EventHandler(this.btnImport_Click);
			// 
			// m_ClassList
			// 
			resources.ApplyResources(this.m_ClassList, "m_ClassList");
			this.m_ClassList.FormattingEnabled = true;
			this.m_ClassList.Name = "m_ClassList";
			this.m_ClassList.SelectedIndexChanged += new System.EventHandler(this.m_ClassList_SelectedIndexChanged);
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// groupBox2
			// 
			resources.ApplyResources(this.groupBox2, "groupBox2");
			this.groupBox2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.TabStop = false;
			// 
			// FormClassificationBrowse
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.m_ClassList);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.m_cltree);
			this.Controls.Add(this.button2);
			this.Controls.Add(this.btnImport);
			this.MaximizeBox = false;
			this.Name = "FormClassificationBrowse";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}

	/// <summary>
	/// Tag object attached to each tree node. Name, Id and ClassType are fixed at construction,
	/// Checked starts false, and Selectable decides whether the node can be imported.
	/// </summary>
	public class classItem	
	{
		public readonly string Name;
		public readonly int Id;
		public readonly string ClassType;
		private bool bIsChecked;
		private bool bSelectable;
		public classItem(string name, int id, string classtype, bool selectable )
		{
			this.Name = name;
			this.Id = id;
			this.ClassType = classtype;
			this.bIsChecked = false;
			this.bSelectable = selectable;
		}

		/// <summary>
		/// A false value is what makes m_cltree_BeforeExpand ask the enumerator for child nodes.
		/// </summary>
		public bool Checked
		{
			get 
			{ 
				return bIsChecked; 
			}
			set 
			{ 
				bIsChecked = value; 
			}
		}
		/// <summary>
		/// Returns Name unchanged.
		/// </summary>
		public string DisplayName
		{
			get 
			{
				return Name;
			}
		}

		public bool Selectable
		{
			get 
			{
				return bSelectable;
			}
			set 
			{ 
				bSelectable = value; 
			}
		}
	}
}
