using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using DalmeVia.Common;
using Xunit;

namespace Enterprise.Tests
{
	public class NormFieldTests
	{
		// A copied rule is written back with its steps in their order and its status text last.
		[Fact]
		public void CopiedRuleIsWrittenWithItsStepsAndStatusText()
		{
			XmlDocument rules = new XmlDocument();
			rules.LoadXml("<component name='Number'><setting name='Extraction'><NormField name='Check' description='Number check'>" +
				"<Message>Number missing</Message><TransChars from='O' to='0' /><Length min='1' /></NormField></setting></component>");
			NormField copy = new NormField(rules.SelectSingleNode("//NormField")).Clone();

			XmlNode written = copy.ResultNode(new XmlDocument()).SelectSingleNode("setting/NormField");

			Assert.Equal(new[] { "TransChars", "Length", "Message" }, written.ChildNodes.Cast<XmlNode>().Select(step => step.Name).ToArray());
			Assert.Equal("Number missing", written.SelectSingleNode("Message").InnerText);
		}

		// Saving the rules of a manager opened on a project file leaves the shipped template as it was.
		[Fact]
		public void SavingAProjectsRulesKeepsTheTemplate()
		{
			string template = Path.Combine(Path.GetDirectoryName(typeof(NormFieldManager).Assembly.Location), "pluginsBob", "BobTemplates", "configurationBobTemplate.xml");
			byte[] shipped = File.ReadAllBytes(template);
			string project = Path.Combine(TestFiles.NewFolder(), "project.rpj");
			File.WriteAllText(project, "<ProjectData><OutputChannels><OutputChannel><Strategy><Cultures>de-DE</Cultures></Strategy><NormFieldComponents><components>" +
				"<component name='Total'><setting><NormField name='ExpSAP' description='Total export'><Length min='1' /></NormField></setting></component>" +
				"</components></NormFieldComponents></OutputChannel></OutputChannels></ProjectData>");
			try
			{
				new NormFieldManager(project).saveConfigurationXml(null);

				Assert.Equal(shipped, File.ReadAllBytes(template));
			}
			finally
			{
				if (!File.ReadAllBytes(template).SequenceEqual(shipped))
					File.WriteAllBytes(template, shipped);
			}
		}

		// A rule of a readonly step imported from a file goes to the step's _Cust copy, where it can be edited.
		[Fact]
		public void RuleOfAReadonlyStepIsImportedEditable()
		{
			NormDesignerTests.EnsureDisplay();
			string folder = TestFiles.NewFolder();
			string file = Path.Combine(folder, "rules.xml");
			File.WriteAllText(file, "<components><component name='Total'><setting name='Extraction'><NormField name='Validation' description='Total check'>" +
				"<Length min='1' /></NormField></setting></component></components>");
			// the dialog opens in the folder the settings remember, not in a missing one of an earlier run
			object settings = typeof(NormFieldManager).Assembly.GetType("DalmeVia.Common.Properties.Settings").GetProperty("Default").GetValue(null);
			settings.GetType().GetProperty("OpenFilePath").SetValue(settings, folder);
			NormFieldManager manager = new NormFieldManager(0);
			// the user, on a thread of its own: names the file in the open dialog and presses Open
			var user = new Thread(() =>
			{
				for (int i = 0; i < 300; i++)
				{
					Thread.Sleep(100);
					Form dialog;
					try { dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "DialogForm" && f.Visible && f.IsHandleCreated); }
					catch (InvalidOperationException) { continue; }
					if (dialog == null)
						continue;
					object open = dialog.GetType().GetField("owner", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dialog);
					dialog.Invoke((Action)(() =>
					{
						((ComboBox)typeof(FileDialog).GetField("fileNameComboBox", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(open)).Text = file;
						((Button)typeof(FileDialog).GetField("openSaveButton", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(open)).PerformClick();
					}));
					return;
				}
			}) { IsBackground = true };
			user.Start();

			manager.ImportNormfields();

			NormField imported = manager.NormFieldList.Single(nf => nf.Description == "Total check");
			Assert.Equal("Validation_Cust", imported.StepName);
			Assert.False(imported.Ronly);
		}
	}
}
