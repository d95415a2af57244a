using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DalmeVia.Common;
using Xunit;

namespace Enterprise.Tests
{
	/// <summary>
	/// The properties of a German invoice profile, opened as the project manager opens them:
	/// the profile's document type strategy shows the invoice properties dialog for its channel.
	/// </summary>
	[Collection("ProjectManager")]
	public class InvoicePropertiesDialogTests
	{
		/// <summary>
		/// A German invoice profile with its recognition project (a sitemap and the extraction
		/// configuration with the currency and unit tables), made the current profile.
		/// </summary>
		static ProjectDescriptor GermanProfile()
		{
			NormDesignerTests.EnsureDisplay();
			ProjectManagerTests.NewHome();
			ProjectManager manager = ProjectManager.Instance;
			manager.DatabaseConnectionNoCheck.Server = string.Empty;
			ProjectDescriptor profile = manager.CreateProject(new DE_InvoiceApplicationStrategy(), "Rechnungen", false);
			string recognition = Path.Combine(Path.GetDirectoryName(profile.RdaProjectFile), "Recognition");
			string extraction = Path.Combine(recognition, "Invoice", "extraction");
			Directory.CreateDirectory(extraction);
			File.WriteAllText(Path.Combine(recognition, profile.Id + "_Recognition.sitemap"), "<sitemap version='3.0'><components /><pipelines /></sitemap>");
			File.WriteAllText(Path.Combine(extraction, "configuration.xml"),
				"<components><component name='Application'><setting><ParseCultureList>de-DE</ParseCultureList></setting></component>" +
				"<tables><Translation name='currencies' /><Translation name='itemunits' /></tables></components>");
			manager.SetCurrentProject(profile);
			return profile;
		}

		/// <summary>
		/// Opens the current profile's properties and runs the steps on the shown dialog, one a
		/// tick; meanwhile a VAT rate dialog gets the rate and OK, and each message box is read
		/// into messages and closed.
		/// </summary>
		static DialogResult OpenProperties(List<string> messages, decimal vatRate, params Action<Form>[] steps)
		{
			OutputChannel channel = ProjectManager.Instance.CurrentProject.Project.OutputChannels.Single();
			InvoicePropertiesDialog dialog = null;
			Exception failure = null;
			int next = 0;
			bool busy = false;
			using (Timer timer = new Timer { Interval = 200 })
			{
				timer.Tick += delegate
				{
					Form[] shown = Application.OpenForms.Cast<Form>().Where(f => f.Visible).ToArray();
					VatRateDialog rate = shown.OfType<VatRateDialog>().FirstOrDefault();
					if (rate != null)
					{
						rate.VatRate = vatRate;
						((Button)rate.AcceptButton).PerformClick();
						return;
					}
					// a message box is modal; a window another test left open is not
					foreach (Form box in shown.Where(f => f.Modal && !(f is InvoicePropertiesDialog)))
					{
						// Mono's message box draws its text, which it keeps in a field
						var text = box.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
						messages.Add(box.Text + ": " + (text == null ? null : text.GetValue(box)));
						box.Close();
						return;
					}
					dialog = dialog ?? shown.OfType<InvoicePropertiesDialog>().FirstOrDefault();
					if (dialog == null || busy || next == steps.Length)
						return;
					busy = true;
					Action<Form> step = steps[next++];
					dialog.BeginInvoke((Action)delegate
					{
						try
						{
							step(dialog);
						}
						catch (Exception ex)
						{
							failure = ex;
							dialog.Close();
						}
						busy = false;
					});
				};
				timer.Start();
				DialogResult result = channel.Strategy.OpenPropertiesDialog(channel);
				Assert.Null(failure);
				Assert.NotNull(dialog);
				return result;
			}
		}

		static Action<Form> Type(string name, string text)
		{
			return dialog => dialog.Controls.Find(name, true).Single().Text = text;
		}

		static Action<Form> Click(string button)
		{
			return dialog => ((Button)dialog.Controls.Find(button, true).Single()).PerformClick();
		}

		static Action<Form> Show(string node)
		{
			return dialog => ((InvoicePropertiesDialog)dialog).MenuTreeNodeSelect(node);
		}

		[Fact]
		public void OkSavesTheChangedPropertiesOfAGermanInvoiceProfileAndCancelKeepsThem()
		{
			try
			{
				ProjectDescriptor profile = GermanProfile();
				var messages = new List<string>();
				Assert.Equal(DialogResult.OK, OpenProperties(messages, 19m,
					Type("txtDescription", "Eingangsrechnungen"),
					Show("Fields\\Predefined Fields\\Amounts\\VAT Rates"), Click("btnAddVatRate"),
					Click("btnOk")));
				Assert.Empty(messages);
				// as the validation client's application settings do: OK saves the profile
				ProjectManager.Instance.CurrentProject.Project.Save(true);

				// a fresh manager reads them back
				ProjectManager.Instance.Close();
				ProjectDescriptor read = ProjectManager.Instance.GetProjectDescriptor(profile.Id);
				Assert.Equal("Eingangsrechnungen", read.Description);
				Assert.Equal(new[] { 19m }, ((InvoiceDocumentTypeStrategy)read.Project.OutputChannels.Single().Strategy).VatRates);

				ProjectManager.Instance.SetCurrentProject(read);
				Assert.Equal(DialogResult.Cancel, OpenProperties(messages, 7m,
					Type("txtDescription", "Ausgangsrechnungen"),
					Show("Fields\\Predefined Fields\\Amounts\\VAT Rates"), Click("btnAddVatRate"),
					Click("btnCancel")));
				// Cancel closes the profile and reads it again
				ProjectManager.Instance.CloseCurrentProject();
				read.ReloadProject();
				ProjectManager.Instance.SetCurrentProject(read);
				Assert.Equal(new[] { 19m }, ((InvoiceDocumentTypeStrategy)read.Project.OutputChannels.Single().Strategy).VatRates);
				ProjectManager.Instance.Close();
				read = ProjectManager.Instance.GetProjectDescriptor(profile.Id);
				Assert.Equal("Eingangsrechnungen", read.Description);
				Assert.Equal(new[] { 19m }, ((InvoiceDocumentTypeStrategy)read.Project.OutputChannels.Single().Strategy).VatRates);
			}
			finally
			{
				ProjectManagerTests.ForgetHome();
			}
		}

		/// <summary>
		/// A translation table of the invoice currency's rule, loaded into the translation dialog
		/// with its own title, shows as currencies: the one the table names is active with its
		/// notation.
		/// </summary>
		[Fact]
		public void TranslationTableOfTheInvoiceCurrencyShowsItsCurrencies()
		{
			try
			{
				ProjectDescriptor profile = GermanProfile();
				File.WriteAllText(Path.Combine(Path.GetDirectoryName(profile.RdaProjectFile), "Recognition", "Invoice", "extraction", "CurrencyNames.xml"),
					"<Translation><Translate From='Euro' To='EUR' /></Translation>");
				NormField rule = new NormField();
				rule.Add("InvoiceCurrency");
				using (var dialog = new WordTranslationDialog { normField = rule })
				{
					dialog.loadTranslationList("CurrencyNames");
					Assert.Contains(dialog.Table2, dialog.Controls.Cast<Control>());
					DataGridViewRow euro = dialog.Table2.Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells[1].Value == "EUR");
					Assert.Equal(true, euro.Cells[0].Value);
					Assert.Equal("Euro", euro.Cells[2].Value.ToString());
				}
			}
			finally
			{
				ProjectManagerTests.ForgetHome();
			}
		}

		[Fact]
		public void OkWithoutAVatRateIsRefusedAndTheDialogStaysOpen()
		{
			try
			{
				ProjectDescriptor profile = GermanProfile();
				string description = profile.Description;
				var messages = new List<string>();
				Assert.Equal(DialogResult.Cancel, OpenProperties(messages, 0m,
					Type("txtDescription", "Eingangsrechnungen"), Click("btnOk"), Click("btnCancel")));
				Assert.Equal(new[] { "Warning: Please enter a valid VAT rate." }, messages);
				ProjectManager.Instance.Close();
				Assert.Equal(description, ProjectManager.Instance.GetProjectDescriptor(profile.Id).Description);
			}
			finally
			{
				ProjectManagerTests.ForgetHome();
			}
		}
	}
}
