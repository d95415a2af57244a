using System.Drawing;

namespace DrabeTix.Art.Engine
{
	/// <summary>
	/// Wraps a Kernel.PageBox, copying its rectangle, page number, file name, orientation and
	/// line boxes when constructed.
	/// </summary>
	public class PageBox
	{
		private Rectangle rect;
		private int pageNumber;
		private string fileName;
		private int orientation;
		private LineBox[] lineBoxes;

		internal PageBox(Kernel.PageBox kernelPageBox)
		{
			this.rect = kernelPageBox.Rectangle;
			this.pageNumber = kernelPageBox.PageNumber;
			this.fileName = kernelPageBox.FileName;
			this.orientation = kernelPageBox.Orientation;
			this.lineBoxes = LineBox.Convert(kernelPageBox.LineBoxes);
		}

		public Rectangle Rect { get { return rect; } }
		public int PageNumber { get { return pageNumber; } }
		public string FileName { get { return fileName; } }
		public int Orientation { get { return orientation; } }
		public LineBox[] LineBoxes { get { return lineBoxes; } }

		/// <summary>
		/// Produces one wrapper per kernel page in the same order.
		/// </summary>
		public static PageBox[] Convert(Kernel.PageBox[] kernelPageBoxes)
		{
			PageBox[] pageBoxes = new PageBox[kernelPageBoxes.Length];
			for (int i = 0; i < kernelPageBoxes.Length; i++)
				pageBoxes[i] = new PageBox(kernelPageBoxes[i]);
			return pageBoxes;
		}
	}

	/// <summary>
	/// Wraps a Kernel.LineBox, copying its rectangle, text, confidence and word boxes when
	/// constructed.
	/// </summary>
	public class LineBox
	{
		private Rectangle rect;
		private string str;
		private int conf;
		private WordBox[] wordBoxes;

		internal LineBox(Kernel.LineBox kernelLineBox)
		{
			this.rect = kernelLineBox.Rectangle;
			this.str = kernelLineBox.String;
			this.conf = kernelLineBox.Confidence;
			this.wordBoxes = WordBox.Convert(kernelLineBox.WordBoxes);
		}

		public Rectangle Rect { get { return rect; } }
		public string String { get { return str; } }
		public int Conf { get { return conf; } }
		public WordBox[] WordBoxes { get { return wordBoxes; } }

		public static LineBox[] Convert(Kernel.LineBox[] kernelLineBoxes)
		{
			LineBox[] lineBoxes = new LineBox[kernelLineBoxes.Length];
			for (int i = 0; i < kernelLineBoxes.Length; i++)
				lineBoxes[i] = new LineBox(kernelLineBoxes[i]);
			return lineBoxes;
		}
	}
}
