using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DrabeTix.Data.Xml.Norm;
using DrabeTix.Data.Xml.Norm.Design;
using DrabeTix.Rules.DataTypeLocator;
using DrabeTix.Rules.DataTypeLocator.Asia.Norm.Actions;
using DrabeTix.Rules.OcrNorm;
using Xunit;

namespace Enterprise.Tests
{
	public class NormDesignerTests
	{
		[DllImport("libc")]
		static extern int setenv(string name, string value, int overwrite);

		/// <summary>
		/// Window controls need a display: without one, an Xvfb server is started on a free display
		/// and ended when this process ends. The window system reads DISPLAY from the process
		/// environment, which only setenv changes.
		/// </summary>
		internal static void EnsureDisplay()
		{
			if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("DISPLAY")))
				return;
			int number = 400;
			while (File.Exists("/tmp/.X" + number + "-lock"))
				number++;
			// The server ends when this process is gone.
			string watch = string.Format("Xvfb :{0} -nolisten tcp & x=$!; while kill -0 {1} 2>/dev/null; do sleep 1; done; kill $x", number, Process.GetCurrentProcess().Id);
			Process.Start(new ProcessStartInfo("sh", "-c \"" + watch + "\"") { UseShellExecute = false });
			// Wait until the server listens on its socket.
			for (int i = 0; i < 100 && !File.Exists("/tmp/.X11-unix/X" + number); i++)
				Thread.Sleep(100);
			setenv("DISPLAY", ":" + number, 1);
			Environment.SetEnvironmentVariable("DISPLAY", ":" + number);
		}

		[Fact]
		public void SequenceHostOpensTheDesignerOfEachAction()
		{
			EnsureDisplay();
			Normalization norm = new Normalization();
			NormSequence sequence = new NormSequence(norm, "Invoice");
			norm.Sequences.Add(sequence);
			NormAction[] actions = new NormAction[]
			{
				new AmountNormAction(norm, "Amount"), new DateNormAction(norm, "Date"), new CurrencyNormAction(norm, "Currency"),
				new PhraseNormAction(norm, "Phrase"), new OcrNormAction(norm, "Rules"), new ReplaceRegexAction(norm, "Regex"),
				new ReplaceToUpperAction(norm, "Upper"), new ReplaceStringAction(norm, "Replace"), new LocateRegexAction(norm, "Locate"),
				new AsianDate(norm, "Asian Date"), new JapaneseDate(norm, "Japanese Date"), new JapaneseAmount(norm, "Japanese Amount"),
				new StandardLocateNormSequence(norm, "Standard"), new LocateNormSequence(norm, "Locate Sequence"),
				new NormLocateNormSequence(norm, "Norm Locate"), new RegExAction(norm, "Match"), new FormatAction(norm, "Format")
			};
			string[] designers =
			{
				"AmountNormActionDesigner", "DateNormActionDesigner", "CurrencyNormActionDesigner",
				"PhraseNormActionDesigner", "OcrNormActionControl", "ReplaceRegexActionDesigner",
				"ReplaceToUpperActionDesigner", "ReplaceStringActionDesigner", "LocateRegexActionDesigner",
				"AsianDateDesigner", "JapaneseDateDesigner", "JapaneseAmountDesigner",
				"StandardLocateNormSequenceDesigner", "LocateNormSequenceDesigner",
				"NormLocateNormSequenceDesigner", "NormRegExDesigner", "NormFormatDesigner"
			};
			foreach (NormAction action in actions)
				sequence.Actions.Add(action);

			using (Form form = new Form())
			{
				NormSequenceControl host = new NormSequenceControl();
				host.Dock = DockStyle.Fill;
				form.Controls.Add(host);
				host.Init(norm, sequence);
				form.Show();
				Assert.Equal("NormSequenceDesigner", host.ActionDesigner.GetType().Name);

				TreeNodeCollection nodes = host.TreeControl.ActionsTreeView.Nodes[0].Nodes;
				Assert.Equal(actions.Length, nodes.Count);
				for (int i = 0; i < actions.Length; i++)
				{
					host.TreeControl.ActionsTreeView.SelectedNode = nodes[i];
					Control designer = host.ActionDesigner;
					Assert.Equal(designers[i], designer.GetType().Name);
					PropertyInfo settings = designer.GetType().GetProperty("Settings");
					Assert.Same(actions[i], settings.GetValue(designer, null));
				}

				// The regex designer writes its boxes into the action it edits.
				host.TreeControl.ActionsTreeView.SelectedNode = nodes[5];
				Control patternBox = host.ActionDesigner.Controls.Find("textBoxPattern", true)[0];
				patternBox.Text = @"\s+";
				Assert.Equal(@"\s+", ((ReplaceRegexAction)actions[5]).Pattern);
			}
		}
	}
}
