// Stand-in for the document extraction engine's binary template file reader and writer.
using System.IO;
using System.Text;

namespace Renrilio.Torravo.DocumentExtraction.Core
{
	public class BinaryDataWriter : BinaryWriter
	{
		public BinaryDataWriter(Stream output) : base(output, Encoding.UTF8)
		{
		}
	}

	public class BinaryDataReader : BinaryReader
	{
		public BinaryDataReader(Stream input) : base(input, Encoding.UTF8)
		{
		}
	}
}
