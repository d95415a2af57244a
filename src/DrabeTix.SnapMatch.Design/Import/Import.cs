/*
 * A user control that chooses an import source by ImportTypes name and shows the matching child
 * editor, FileImport or SqlServerImport, in panelControlHolder. The ImportParameters setter gives
 * the whole object to the file editor and its SqlImportParameters to the SQL editor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using DrabeTix.SnapMatch.Core;
using DrabeTix.SnapMatch.Engine;

namespace DrabeTix.SnapMatch.Design.Import
{
	/// <summary>
	/// Summary description for Import.
	/// </summary>
	public partial class Import : System.Windows.Forms.UserControl
	{
		private DrabeTix.SnapMatch.Design.Import.FileImport importFromFile;
		private DrabeTix.SnapMatch.Design.Import.SqlServerImport sqlServerImport;

		public Import()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			comboBoxImportType.Items.AddRange(Enum.GetNames(typeof(ImportTypes)));

			this.importFromFile = new DrabeTix.SnapMatch.Design.Import.FileImport();
			this.importFromFile.Dock = DockStyle.Fill;
			panelControlHolder.Controls.Add(importFromFile);

			// Created up front but not added to the panel; it appears only once SqlServer is
			// chosen.
			this.sqlServerImport = new DrabeTix.SnapMatch.Design.Import.SqlServerImport();
			this.sqlServerImport.Dock = DockStyle.Fill;
		}

		public ImportParameters ImportParameters
		{
			get {
				return importParametersBindingSource.DataSource as ImportParameters;
			}
			set {
				importParametersBindingSource.DataSource = value;
				importFromFile.FileImportParameters = value;
				// The getter reads the object back from the binding source rather than from a
				// separate field.
				sqlServerImport.SqlImportParameters = value.SqlImportParameters;
			}
		}

		private void comboBoxImportType_SelectedIndexChanged(object sender, EventArgs e) {
			switch ((ImportTypes)Enum.Parse(typeof(ImportTypes), comboBoxImportType.SelectedItem.ToString())) {
				case ImportTypes.File:
					// Controls.Clear only detaches the current child without disposing it, so both
					// editors are kept and reused on each switch. Enum values without a case leave
					// the panel unchanged.
					panelControlHolder.Controls.Clear();
					panelControlHolder.Controls.Add(importFromFile);
					break;
				case ImportTypes.SqlServer:
					panelControlHolder.Controls.Clear();
					panelControlHolder.Controls.Add(sqlServerImport);
					break;
			}
		}
	}
}
