/*
 * Declares file loading and saving, optionally with a header and a wait dialog, plus getting and
 * setting the index as bytes.
 */
namespace DrabeTix.Act.Core
{
	public interface IPersistence
	{
		bool Load(string fileName);
		void Save(string fileName);
		bool Load(string fileName, object header, IWaitDialog waitDialog, out object readHeader);
		void Save(string fileName, object header);
		byte[] GetIndex();
		void SetIndex(byte[] invertedIndex);
	}
}
