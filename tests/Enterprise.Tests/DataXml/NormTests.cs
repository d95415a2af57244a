using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using DrabeTix.Data.Xml.Norm;
using Xunit;

namespace Enterprise.Tests
{
	public class NormTests
	{
		[Fact]
		public void NormModulesGetUniqueNamesReportChangesAndTravelAsXml()
		{
			var norm = new Normalization();
			var first = new NormModule(norm);
			var second = new NormModule(norm);
			Assert.Equal(new[] { "Module1", "Module2" }, new[] { first.Name, second.Name });
			Assert.Same(second, norm.Modules["Module2"]);

			var changes = new List<string>();
			first.PropertyChanged += (s, e) => changes.Add(e.PropertyName);
			var task = new NormTask(first);
			first.Tasks.Add(task);
			task.Targets.Add(new NormTarget("InvoiceDate"));
			first.Name = "Dates";
			Assert.Equal(new[] { "Tasks", "Name" }, changes.ToArray());

			var serializer = new XmlSerializer(typeof(NormModule));
			var text = new StringWriter();
			serializer.Serialize(text, first);
			var read = (NormModule)serializer.Deserialize(new StringReader(text.ToString()));
			Assert.Equal("Dates", read.Name);
			Assert.Equal(first.Id, read.Id);
			Assert.Equal("InvoiceDate", read.Tasks[0].Targets[0].Name);
			Assert.Null(read.Normalization);
		}
	}
}
