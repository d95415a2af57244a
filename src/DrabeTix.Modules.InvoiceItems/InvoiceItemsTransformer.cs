namespace DrabeTix.Modules.InvoiceItems
{
	/// <summary>
	/// Transformer for reorganizing the invoice items
	/// </summary>
	[global::DrabeTix.Runtime.ComponentDescription("InvoiceItems", "Transformer", "Improves table content.", "Sample Imaging Vendor")]
	public class InvoiceItemsTransformer : global::DrabeTix.Runtime.Processor.BaseTransformer, global::DrabeTix.Runtime.IConfigurable2<global::DrabeTix.Modules.InvoiceItems.InvoiceItemsSettings>, global::DrabeTix.Runtime.IConfigurableBase
	{

		#region Fields

		/// <summary>
		/// The settings
		/// </summary>
		private global::DrabeTix.Modules.InvoiceItems.InvoiceItemsSettings settings;
		/// <summary> The trace </summary>
		private static readonly global::DrabeTix.Diagnostics.Tracing.ITrace trace = global::DrabeTix.Diagnostics.Tracing.TraceManager.GetTracer(typeof(global::DrabeTix.Modules.InvoiceItems.InvoiceItemsTransformer));

		#endregion


		#region IConfigurable

		/// <summary>
		/// Configures the specified settings.
		/// </summary>
		/// <param name="settings">The settings.</param>
		public void Configure(global::DrabeTix.Modules.InvoiceItems.InvoiceItemsSettings settings)
		{
			this.settings = settings;
		}

		#endregion

		#region Override: Transform

		/// <summary>
		/// Transforms the specified data.
		/// </summary>
		/// <param name="data">The data.</param>
		/// <param name="parameters">The Sitemap parameters.</param>
		/// <returns>The modified xml data.</returns>
		public override global::System.Xml.XmlDocument transform(global::System.Xml.XmlDocument data, global::DrabeTix.Runtime.Sitemap.IParameters parameters)
		{
			if (this.settings == null)
				this.settings = new global::DrabeTix.Modules.InvoiceItems.InvoiceItemsSettings();
			// copy to pool

			global::DrabeTix.Data.Xml.DataPool pool = new global::DrabeTix.Data.Xml.DataPool(data);
			// One InvoiceItems instance serves every document in the pool, so anything it keeps
			// between calls carries over from one document to the next.
			DrabeTix.Modules.InvoiceItems.InvoiceItems transformerII = new InvoiceItems();
			// The root node is cast to Field to reach its documents, so a root of another node
			// type throws InvalidCastException before any document is handled.
			foreach (global::DrabeTix.Data.Xml.Document doc in ((global::DrabeTix.Data.Xml.Field)pool.RootNode).Documents)
			{
				// The mode is read for each document, but the settings object is not changed
				// inside the loop, so all documents take the same branch.
				if (settings.AutoMode)
					transformerII.InterpretInvoiceItems(doc);
				else
					transformerII.InterpretInvoiceItems(doc, settings.InvoiceItemsField, settings.InvoiceTotalField);
			}


			// The result is read back from the pool, which holds the documents the loop changed.
			return pool.XmlDocument;
		}

		#endregion
	}
}
