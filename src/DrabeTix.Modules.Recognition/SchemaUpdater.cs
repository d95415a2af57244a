using System;
using DrabeTix.Data.Xml.Schema;

namespace DrabeTix.Modules.Recognition
{
	/// <summary>
	/// Takes the fields of a recognition project into the schema: each field that is not the
	/// project's own (internal or full page) and that the schema's document type lacks is added.
	/// </summary>
	public class SchemaUpdater : IDisposable
	{
		private DataSchema schema;
		private string internalFieldsPattern;
		private string projectPath;

		public void Init(DataSchema schema, string internalFieldsPattern, string projectPath)
		{
			this.schema = schema;
			this.internalFieldsPattern = internalFieldsPattern;
			this.projectPath = projectPath;
		}

		public void Update()
		{
			SchemaItem documentType = schema.RootType;
			if (documentType == null)
				throw new InvalidOperationException("The schema has no document type.");
			schema.OnUpdating();
			using (RecostarEngine engine = new RecostarEngine(projectPath))
			{
				foreach (string fieldName in engine.FieldNames)
				{
					if (!RecognitionHelper.IsInternalField(fieldName, internalFieldsPattern) && documentType.Children[fieldName] == null)
						documentType.Children.Add(new ElementItem(schema, fieldName, "Field"));
				}
			}
		}

		public void Dispose()
		{
			schema = null;
		}
	}
}
