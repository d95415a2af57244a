// Stand-in for the system information dialogs of Nordaza.Scan.Sysinfo: the machine's figures
// (MachineInfo) and a short processor benchmark (MachineTest), each in a plain text window.
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace Nordaza.Scan.Sysinfo
{
	public class MachineInfo : Form
	{
		public MachineInfo()
		{
			Text = "System Information";
			Size = new Size(500, 300);
			TextBox text = new TextBox();
			text.Multiline = true;
			text.ReadOnly = true;
			text.Dock = DockStyle.Fill;
			text.Text = string.Join(Environment.NewLine, new[] {
				"OS: " + Environment.OSVersion,
				"64-bit process: " + Environment.Is64BitProcess,
				"CPU: " + Query.GetCpuCapabilities(),
				"Locale: " + Query.GetLocaleInfo(),
				"CLR: " + Environment.Version });
			Controls.Add(text);
		}
	}

	public class MachineTest : Form
	{
		public MachineTest()
		{
			Text = "Benchmark";
			Size = new Size(400, 150);
			Label result = new Label();
			result.Dock = DockStyle.Fill;
			result.TextAlign = ContentAlignment.MiddleCenter;
			Stopwatch watch = Stopwatch.StartNew();
			double sum = 0;
			for (int i = 1; i < 20000000; i++)
				sum += Math.Sqrt(i);
			watch.Stop();
			result.Text = string.Format("20 million square roots: {0} ms", watch.ElapsedMilliseconds);
			Controls.Add(result);
		}
	}
}
