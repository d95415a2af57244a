using System;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Forms;
using AlraVia.Cafe;
using AlraVia.Cafe.Commands;
using AlraVia.Cafe.Config;
using AlraVia.Cafe.Controllers;
using AlraVia.Cafe.Events;
using AlraVia.Cafe.Model;
using AlraVia.Cafe.Options;
using AlraVia.Cafe.Views;
using Xunit;

namespace Enterprise.Tests
{
	/// <summary>
	/// The Cafe framework (PrivaRio) as an application joins it: a root controller reads the
	/// configuration, logs in its application controller and opens the main form; views and
	/// commands are then driven by the events that the views send.
	/// </summary>
	public class CafeTests : IClassFixture<CafeTests.Library>
	{
		/// <summary>
		/// One application for the tests of this class (Windows Forms keeps the idle handlers of
		/// an application for the life of the process); each test leaves the library as it found it.
		/// </summary>
		public class Library
		{
			public readonly CafeTestApplication App;

			public Library()
			{
				CafeTestApplication.EnsureDisplay();
				string config = CafeTestApplication.WriteConfig(TestFiles.NewFolder(),
					"<library name='City'><book name='b1' title='One'/><book name='b2' title='Two'/><book name='b3' title='Three'/></library>");
				App = new CafeTestApplication(config);
				Assert.True(App.Start(new string[0]));
				App.MainForm.Show();
				Pump();
			}
		}

		private readonly CafeTestApplication app;
		private readonly IController books;

		public CafeTests(Library library)
		{
			app = library.App;
			books = app.AppControllers[0].Children[0];
		}

		private static void Pump()
		{
			for (int i = 0; i < 20; i++)
			{
				Application.DoEvents();
				Application.RaiseIdle(EventArgs.Empty);
			}
		}

		private static T Find<T>(Control parent) where T : Control
		{
			foreach (Control child in parent.Controls)
			{
				T found = child as T ?? Find<T>(child);
				if (found != null)
					return found;
			}
			return null;
		}

		/// <summary>Runs the action that opens a modal dialog, and closes the dialog once it shows (with Cancel unless told); returns its title and page texts.</summary>
		private static string[] WithDialog(Action open, DialogResult result = DialogResult.Cancel)
		{
			string[] seen = null;
			Timer timer = new Timer { Interval = 100 };
			timer.Tick += delegate
			{
				Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal);
				if (dialog == null)
					return;
				timer.Stop();
				seen = new[] { dialog.GetType().Name, dialog.Text }.Concat(Texts(dialog)).ToArray();
				dialog.DialogResult = result;
			};
			timer.Start();
			open();
			timer.Dispose();
			Assert.NotNull(seen);
			return seen;
		}

		private static System.Collections.Generic.IEnumerable<string> Texts(Control parent)
		{
			foreach (Control child in parent.Controls)
			{
				yield return child.Text;
				foreach (string text in Texts(child))
					yield return text;
			}
		}

		private ToolStripItem MenuItem(int menu, string text)
		{
			ToolStripMenuItem item = (ToolStripMenuItem)Find<MenuStrip>(app.MainForm).Items[menu];
			return item.DropDownItems.Cast<ToolStripItem>().First(i => i.Text.StartsWith(text));
		}

		private string[] BookNames()
		{
			return books.ModelItemCollection.Cast<IModelItem>().Select(b => b.Identifier).ToArray();
		}

		private void Run(ICommand command)
		{
			books.ProcessAppEvent(new CommandEvent(books, command));
		}

		/// <summary>Undoes or redoes the last command the way the Undo and Redo actions do.</summary>
		private void Run(CommandEventMode mode)
		{
			ICommand command = mode == CommandEventMode.Undo ? app.CommandHistory.Undo(true) : app.CommandHistory.Redo(true);
			books.ProcessAppEvent(new CommandEvent(books, command, mode));
		}

		private void Select(IController controller, AreaType area)
		{
			SelectEventData data = new SelectEventData { SelectedAreaType = area };
			controller.ProcessAppEvent(area == AreaType.Navigation ? new SelectOpenEvent(this, data, controller) : new SelectEvent(this, data, controller));
			Pump();
		}

		[Fact]
		public void MainFormOpensWithMenusToolbarTreeAndAreas()
		{
			MenuStrip menu = Find<MenuStrip>(app.MainForm);
			Assert.Equal(new[] { "&File", "&Edit", "&View", "&Tools", "&Help" }, menu.Items.Cast<ToolStripItem>().Select(i => i.Text).ToArray());
			ToolStripMenuItem view = (ToolStripMenuItem)menu.Items[2];
			string[] viewItems = view.DropDownItems.Cast<ToolStripItem>().Select(i => i.Text).ToArray();
			foreach (string item in new[] { "&Back", "&Forward", "&Navigation", "&Properties", "&Assistance", "&Restore window layout" })
				Assert.Contains(item, viewItems);
			Assert.NotEmpty(Find<ToolStrip>(app.MainForm).Items);

			CafeTreeView tree = Find<CafeTreeView>(app.MainForm);
			Assert.Equal("Library", tree.Nodes[0].Text);
			Assert.NotNull(Find<ListAreaView>(app.MainForm));
			Assert.NotNull(Find<PropertiesAreaView>(app.MainForm));
			Assert.NotNull(Find<HelpAreaView>(app.MainForm));
			Assert.True(app.MainForm.Visible);
		}

		[Fact]
		public void OpeningACollectionListsItsItemsAndSelectingOneShowsItsPropertyView()
		{
			Select(books, AreaType.Navigation);
			CafeListView list = Find<CafeListView>(Find<ListAreaView>(app.MainForm));
			Assert.Equal(new[] { "b1", "b2", "b3" }, list.Items.Cast<CafeListViewItem>().Select(i => i.Controller.ModelItem.Identifier).OrderBy(t => t).ToArray());
			Assert.True(list.Visible);

			Select(books.Children[1], AreaType.List);
			Assert.Same(books.Children[1], app.AppState.SelectedItems[0]);
			BasePropertyView propertyView = Find<BasePropertyView>(Find<PropertiesAreaView>(app.MainForm));
			Assert.Equal("Book", propertyView.Title);
			Assert.True(propertyView.Visible);
		}

		[Fact]
		public void CreateCommandAddsTheItemToModelAndXmlAndUndoRedoFollow()
		{
			CafeTestBook book = new CafeTestBook();
			book.Identifier = "b4";
			Run(new CreateModelItemCommand(books, books.ModelItemCollection, book));
			Assert.Equal(new[] { "b1", "b2", "b3", "b4" }, BookNames());
			Assert.Equal(4, books.Children.Count);
			System.Xml.XmlNode libraryNode = ((CafeTestLibrary)app.AppControllers[0].ModelItem).XmlNode;
			Assert.Equal(4, libraryNode.SelectNodes("book").Count);

			Run(CommandEventMode.Undo);
			Assert.Equal(new[] { "b1", "b2", "b3" }, BookNames());
			Assert.Equal(3, libraryNode.SelectNodes("book").Count);
			Run(CommandEventMode.Redo);
			Assert.Equal(new[] { "b1", "b2", "b3", "b4" }, BookNames());
			Run(CommandEventMode.Undo);
		}

		[Fact]
		public void DeleteCommandRemovesTheItemAndUndoPutsItBackInPlace()
		{
			IModelItem b2 = books.ModelItemCollection[1];
			Run(new DeleteModelItemCommand(books, books.ModelItemCollection, b2));
			Assert.Equal(new[] { "b1", "b3" }, BookNames());

			Run(CommandEventMode.Undo);
			Assert.Equal(new[] { "b1", "b2", "b3" }, BookNames());
		}

		[Fact]
		public void MoveCommandMovesTheItemAndUndoMovesItBack()
		{
			IModelItem b1 = books.ModelItemCollection[0];
			Run(new MoveModelItemCommand(books, books.ModelItemCollection, b1, 2, 0, 2));
			Assert.Equal(new[] { "b2", "b3", "b1" }, BookNames());

			Run(CommandEventMode.Undo);
			Assert.Equal(new[] { "b1", "b2", "b3" }, BookNames());
		}

		[Fact]
		public void ModifyCommandChangesTheItemAndUndoRestoresIt()
		{
			CafeTestBook b1 = (CafeTestBook)books.ModelItemCollection[0];
			CafeTestBook changed = (CafeTestBook)b1.Clone();
			changed.Title = "First";
			Run(new ModifyModelItemCommand("Rename", books, b1, changed));
			Assert.Equal("First", b1.Title);

			Run(CommandEventMode.Undo);
			Assert.Equal("One", b1.Title);
		}

		[Fact]
		public void ANoteWithAnAmpersandIsStoredAsText()
		{
			CafeTestBook book = (CafeTestBook)CafeTestLibrary.Load("<library name='L'><book name='b1'/></library>").Books[0];
			book.Note = "Tom & Jerry <2>";
			Assert.Equal("Tom & Jerry <2>", book.XmlNode["note"].InnerText);
			Assert.Equal("Tom & Jerry <2>", book.Note);
		}

		[Fact]
		public void AnInvalidBookMarksItsCollectionAndStopsTheSave()
		{
			AbstractController book = (AbstractController)books.Children[1];
			book.ValidateErrorType = ValidateErrorType.Invalid;
			try
			{
				((AbstractController)books).RefreshErrorState();
				Assert.Equal(ValidateErrorType.Invalid, books.ValidateErrorType);
				Assert.False(((AbstractAppController)app.AppControllers[0]).CanSave);
			}
			finally
			{
				book.ValidateErrorType = ValidateErrorType.None;
				((AbstractController)books).RefreshErrorState();
			}
		}

		[Fact]
		public void UndoMenuCommandRunsItsHandler()
		{
			Run(new DeleteModelItemCommand(books, books.ModelItemCollection, books.ModelItemCollection[0]));
			Assert.Equal(new[] { "b2", "b3" }, BookNames());
			Pump();

			ToolStripItem undo = MenuItem(1, "&Undo");
			Assert.True(undo.Enabled);
			undo.PerformClick();
			Assert.Equal(new[] { "b1", "b2", "b3" }, BookNames());
		}
	

		[Fact]
		public void EditEventOpensTheEditDialogWithTheItemsPropertyView()
		{
			IController book = books.Children[0];
			ControllerCollection toEdit = new ControllerCollection();
			toEdit.Add(book);
			string[] dialog = WithDialog(() => book.ProcessAppEvent(
				new EditModelItemEvent(this, book, toEdit, book.Descriptor.ViewDescriptors, "Edit book", true)));
			Assert.Equal("GenericDialogForm", dialog[0]);
			Assert.Equal("Edit book", dialog[1]);
		}

		[Fact]
		public void OptionsMenuCommandOpensTheOptionsDialogWithTheMessagesPage()
		{
			string[] dialog = WithDialog(() => MenuItem(3, "&Options").PerformClick());
			Assert.Equal("OptionsForm", dialog[0]);
			Assert.Contains(dialog.Skip(2), t => !string.IsNullOrEmpty(t));
		}

		[Fact]
		public void ConfigurationWithACommentBeforeTheRootDescriptorLoads()
		{
			string config = CafeTestApplication.WriteConfig(TestFiles.NewFolder(), "<library name='City'/>");
			System.IO.File.WriteAllText(config, System.IO.File.ReadAllText(config).Replace("<DocModeler version='16.1.0'>", "<DocModeler version='16.1.0'><!-- the library -->"));
			ControllerDescriptor root = new DescriptorSerializer(typeof(ControllerDescriptor)).Deserialize(config, false) as ControllerDescriptor;
			Assert.NotNull(root);
			Assert.Equal("root", root.ClassName);
		}

		[Fact]
		public void EvalCallsAMethodWithEmptyParentheses()
		{
			IModelItem b1 = books.ModelItemCollection[0];
			Assert.Equal(b1.ToString(), EvalModelItem.GetObjectPropertyFromItem(b1, "ToString()"));
		}

		/// <summary>A persistent option with no default value, stored nowhere yet.</summary>
		private class NoDefaultOption : AbstractOption
		{
			public NoDefaultOption()
			{
				id = "CafeTests.NoDefault";
				type = typeof(string);
			}
		}

		[Fact]
		public void AnOptionWithoutDefaultValueIsAdded()
		{
			OptionManager manager = new OptionManager();
			NoDefaultOption option = new NoDefaultOption();
			manager.AddOption(option);
			Assert.Same(option, manager.GetOption("CafeTests.NoDefault"));
		}

		/// <summary>A persistent list of folders that no options page shows.</summary>
		private class FoldersOption : AbstractOption
		{
			public FoldersOption()
			{
				id = "CafeTests.Folders";
				type = typeof(StringCollection);
			}
		}

		[Fact]
		public void OptionsClosedWithOkAreSaved()
		{
			FoldersOption folders = new FoldersOption();
			IXCafe.OptionManager.AddOption(folders);
			string folder = "Scans" + Environment.TickCount;
			folders.Value = new StringCollection { folder };
			WithDialog(() => MenuItem(3, "&Options").PerformClick(), DialogResult.OK);
			UserSettings settings = new UserSettings();
			Assert.Equal(folder, settings.GetEntry("Options", "CafeTests.Folders"));
			settings.Close();
		}

		[Fact]
		public void AFolderListWithASpaceReadsBackAsSaved()
		{
			OptionManager manager = new OptionManager();
			FoldersOption folders = new FoldersOption();
			manager.AddOption(folders);
			folders.Value = new StringCollection { @"C:\My Scans", @"D:\Archive" };
			UserSettings settings = new UserSettings();
			manager.Save(settings);
			settings.Close();

			FoldersOption read = new FoldersOption();
			new OptionManager().AddOption(read);
			Assert.Equal(new[] { @"C:\My Scans", @"D:\Archive" }, ((StringCollection)read.Value).Cast<string>());
		}

		[Fact]
		public void AViewHandlerSetOnTheMainControllerAppliesTheChanges()
		{
			CafeMainController main = new CafeMainController(app.AppState, app);
			main.ViewHandler = new ViewHandler(app.AppState, "Other");
			Assert.True(main.ApplyChanges());
			Assert.Equal("Other", main.ApplicationName);
		}

		[Fact]
		public void AControllerWithoutItemLeavesThePropertyViewEmpty()
		{
			using (BasePropertyView view = new BasePropertyView())
			{
				view.Controller = new AbstractController(null, null, app.AppState, books.Children[0].Descriptor, books);
				Assert.Equal(0, view.ModelItemCollection.Count);
			}
		}

		[Fact]
		public void AreaMenuCommandHidesAndShowsTheArea()
		{
			HelpAreaView assistance = Find<HelpAreaView>(app.MainForm);
			MenuItem(2, "&Assistance").PerformClick();
			Pump();
			Assert.False(assistance.Parent.Visible);
			MenuItem(2, "&Assistance").PerformClick();
			Pump();
			Assert.True(assistance.Parent.Visible);
		}
	}
}
