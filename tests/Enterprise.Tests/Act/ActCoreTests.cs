using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using DrabeTix.Act.Core;
using DrabeTix.Act.Engine;
using Xunit;

namespace Enterprise.Tests
{
	public class ActCoreTests
	{
		[Fact]
		public void TrainedTextClassifierNamesTheCategoryOfANewText()
		{
			IClassifierFactory factory = ClassifierFactory.CreateClassifier(typeof(ClassifyEngine).Assembly.Location, "DrabeTix.Act.Core.ClassifyEngine");
			ITraining training = factory.GetTrainingInterface();
			training.StartTraining();
			training.AddDocument("Invoice", "inv1", "Invoice number 4711 total amount due VAT 19% payable within 30 days");
			training.AddDocument("Invoice", "inv2", "Invoice no 815 net amount VAT total amount due payment terms 14 days");
			training.AddDocument("Invoice", "inv3", "Invoice 1234 total amount including VAT payable by bank transfer");
			training.AddDocument("Reminder", "rem1", "Reminder: your payment is overdue, second dunning notice, please pay immediately");
			training.AddDocument("Reminder", "rem2", "Payment reminder overdue account dunning level two please settle immediately");
			training.AddDocument("Reminder", "rem3", "Final reminder overdue payment dunning notice settle your account now");
			training.FinishTraining();

			IClassification classification = factory.GetClassificationInterface();
			DocumentResult result = classification.ClassifyText(new ClassificationInput("Invoice 999 total amount due VAT payable within 30 days"));

			Assert.Equal(6, classification.NoOfDocuments);
			Assert.Equal("Invoice", result.PrimeResult.CategoryName);
		}

		// An index taken from a trained classifier and set into a new one classifies as before; an
		// index that holds another type (here an address) in place of a classifier is refused.
		[Fact]
		public void AClassifierIndexSetAgainClassifiesAndAForeignIndexIsRefused()
		{
			IClassifierFactory factory = ClassifierFactory.CreateClassifier(typeof(ClassifyEngine).Assembly.Location, "DrabeTix.Act.Core.ClassifyEngine");
			Train(factory.GetTrainingInterface());
			IClassifierFactory loaded = ClassifierFactory.CreateClassifier(typeof(ClassifyEngine).Assembly.Location, "DrabeTix.Act.Core.ClassifyEngine");
			loaded.GetPersistenceInterface().SetIndex(factory.GetPersistenceInterface().GetIndex());
			byte[] foreign;
			using (MemoryStream stream = new MemoryStream())
			{
				new BinaryFormatter().Serialize(stream, new Uri("http://localhost/"));
				foreign = stream.ToArray();
			}

			DocumentResult result = loaded.GetClassificationInterface().ClassifyText(new ClassificationInput("Invoice 999 total amount due VAT payable within 30 days"));
			Assert.Equal("Invoice", result.PrimeResult.CategoryName);
			Assert.Throws<SerializationException>(() => loaded.GetPersistenceInterface().SetIndex(foreign));
		}

		// A classifier saved with its header to a file loads back and classifies as before; a file
		// whose header is followed by another type (here an address) in place of the classifier is
		// refused.
		[Fact]
		public void AClassifierFileLoadsBackAndAForeignFileIsRefused()
		{
			ClassifyEngine engine = new ClassifyEngine();
			Train(engine);
			ActHeader header = new ActHeader();
			header.NoOfDocuments = 4;
			string folder = TestFiles.NewFolder();
			string file = Path.Combine(folder, "act.cache");
			string foreignFile = Path.Combine(folder, "foreign.cache");
			engine.Save(file, header);
			using (FileStream stream = File.Create(foreignFile))
			{
				BinaryFormatter formatter = new BinaryFormatter();
				formatter.Serialize(stream, header);
				formatter.Serialize(stream, new Uri("http://localhost/"));
			}
			object readHeader;

			ClassifyEngine loaded = ClassifyEngine.Load(file, header, null, out readHeader);
			Assert.Equal("Invoice", loaded.ClassifyText(new ClassificationInput("Invoice 999 total amount due VAT payable within 30 days")).PrimeResult.CategoryName);
			Assert.Throws<SerializationException>(() => ClassifyEngine.Load(foreignFile, header, null, out readHeader));
		}

		/// <summary>Trains the classifier on two invoices and two reminders.</summary>
		private static void Train(ITraining training)
		{
			training.StartTraining();
			training.AddDocument("Invoice", "inv1", "Invoice number 4711 total amount due VAT 19% payable within 30 days");
			training.AddDocument("Invoice", "inv2", "Invoice no 815 net amount VAT total amount due payment terms 14 days");
			training.AddDocument("Reminder", "rem1", "Reminder: your payment is overdue, second dunning notice, please pay immediately");
			training.AddDocument("Reminder", "rem2", "Payment reminder overdue account dunning level two please settle immediately");
			training.FinishTraining();
		}
	}
}
