using System;
using System.IO;
using System.Xml;
using DrabeTix.Data.Xml;
using DrabeTix.Data.Xml.Classes;
using DrabeTix.Data.Xml.Schema;
using DrabeTix.Data.Xml.ETextExtensions;
using DrabeTix.Dispatch.FileIO;
using Xunit;

namespace Enterprise.Tests
{
	public class DataXmlTests
	{
		[Fact]
		public void PagedWriteThroughFileStreamReplacesALongerFile()
		{
			string file = Path.Combine(TestFiles.NewFolder(), "out.bin");
			File.WriteAllBytes(file, new byte[10000]);
			PagedWriteThroughFileStream stream = new PagedWriteThroughFileStream(file);
			stream.Write(new byte[4096], 0, 4096);
			stream.Close();
			Assert.Equal(4096, new FileInfo(file).Length);
		}

		[Fact]
		public void RemovingETextKeepsTheNextPageOfATiff()
		{
			// Little-endian TIFF: page 1 (width 1, e-text of 8 bytes at 38), page 2 at 46 (width 2).
			byte[] tiff = new byte[64];
			byte[] header = { 0x49, 0x49, 42, 0, 8, 0, 0, 0, 2, 0,
				0x00, 0x01, 3, 0, 1, 0, 0, 0, 1, 0, 0, 0,
				0x00, 0x81, 7, 0, 8, 0, 0, 0, 38, 0, 0, 0,
				46, 0, 0, 0 };
			byte[] page2 = { 1, 0, 0x00, 0x01, 3, 0, 1, 0, 0, 0, 2, 0, 0, 0, 0, 0, 0, 0 };
			header.CopyTo(tiff, 0);
			page2.CopyTo(tiff, 46);

			byte[] cleaned;
			Assert.True(ETextRemover.RemoveEText(tiff, out cleaned));
			TiffReader reader = new TiffReader(cleaned);
			Assert.Equal(2, reader.IFDs.Count);
			Assert.Equal(2u, reader.IFDs[1].IFDEntries[0].ValueOffset);
		}

		[Fact]
		public void ClassTreeHasANodeForATypeExtendingDocumentType()
		{
			string xsd = Path.Combine(TestFiles.NewFolder(), "schema.xsd");
			File.WriteAllText(xsd, "<xs:schema xmlns:xs=\"http://www.w3.org/2001/XMLSchema\">" +
				"<xs:complexType name=\"invoiceType\"><xs:complexContent><xs:extension base=\"documentType\"><xs:sequence>" +
				"<xs:element name=\"Number\" type=\"fieldType\"/></xs:sequence></xs:extension></xs:complexContent></xs:complexType></xs:schema>");
			ClassTree tree = new ClassTree(new DataSchema(xsd), false);
			Assert.Contains(tree.Nodes, node => node.Name == "invoiceType" && node.IsDocumentType);
		}

		[Fact]
		public void SequencedChildGoesAfterTheChildrenBeforeIt()
		{
			DataPool pool = new DataPool();
			Field field = new Field(pool, "Number", "R-4711");
			field.GetSequencedXmlChildNode("sources");
			field.GetSequencedXmlChildNode("annotations");
			XmlNodeList children = field.InnerXmlNode.ChildNodes;
			Assert.Equal("annotations", children[children.Count - 1].Name);
		}
	}
}
