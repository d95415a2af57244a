// Stand-in for RecoStar's imaging parameters (RecoStar.Parameter.Imaging): the image file reader
// and the image sequence and binarization operators of a full-page project. The native engine is
// outside code that no registry serves; the reader reads the pages of an image file with
// System.Drawing, the operators only hold what the suite sets on them.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;

namespace RecoStar.Parameter.Imaging
{
	/// <summary>Reads the pages of a (multi-page) image file, one-based.</summary>
	public class ImageFileReader : IDisposable
	{
		Image file;
		int next = 1;

		public void Open(string path)
		{
			file = Image.FromFile(path);
		}

		public int GetImageCount()
		{
			return file == null ? 0 : file.GetFrameCount(FrameDimension.Page);
		}

		public PImageWorkItem Read(int page)
		{
			file.SelectActiveFrame(FrameDimension.Page, page - 1);
			var bitmap = new Bitmap(file);
			bitmap.SetResolution(file.HorizontalResolution, file.VerticalResolution);
			return new PImageWorkItem(bitmap);
		}

		/// <summary>Reads the page after the one read last, the first at the start.</summary>
		public PImageWorkItem Read()
		{
			return Read(next++);
		}

		public void Close()
		{
			if (file != null)
				file.Dispose();
			file = null;
		}

		public void Dispose()
		{
			Close();
		}
	}

	/// <summary>A list of image operators run in turn.</summary>
	public class ImageSequence : PCollection
	{
	}

	/// <summary>The image processing of a full-page project: colour filter, binarization, then the binary sequence.</summary>
	public class ImageSequence2Operator : POperator
	{
		readonly Dictionary<string, PMember> members = new Dictionary<string, PMember>();

		public ImageSequence2Operator()
		{
			members["BinarizeOperator"] = new BinarizeTextOperator();
			members["BinaryImageSequence"] = new ImageSequence();
			members["ColorImageSequence"] = new ColorImageSequence();
			members["GrayImageSequence"] = new GrayImageSequence();
		}

		public ColorImageSequence ColorImageSequence { get { return Member("ColorImageSequence") as ColorImageSequence; } }

		public PMember LayoutOperator { get { return Member("LayoutOperator"); } }

		public PMember get_Member(string name)
		{
			return Member(name);
		}

		/// <summary>Puts an operator of the type in the named place, replacing the one there.</summary>
		public PMember InsertMember(string typeName, string name)
		{
			PMember member = POperator.Make(typeName);
			if (member != null)
				members[name] = member;
			return member;
		}

		public PMember BinarizeOperator { get { return Member("BinarizeOperator"); } }

		public ImageSequence BinaryImageSequence { get { return Member("BinaryImageSequence") as ImageSequence; } }

		PMember Member(string name)
		{
			PMember member;
			members.TryGetValue(name, out member);
			return member;
		}

		public void RemoveMember(string name)
		{
			members.Remove(name);
		}
	}

	public class BinarizeTextOperator : PMember
	{
		public enum EDoubleResolution { deodFalse, deodTrue }

		public EDoubleResolution DoubleResolution { get; set; }
	}
}

namespace RecoStar.Parameter.Imaging
{
	/// <summary>Writes images as the pages of one TIFF file.</summary>
	public class ImageFileWriter : IDisposable
	{
		string path;
		Bitmap first;
		EncoderParameters multiFrame;

		public void Open(string path)
		{
			this.path = path;
		}

		public void Write(PImageWorkItem image)
		{
			Bitmap page;
			using (System.IO.MemoryStream stream = image.SaveToMemoryStream("TIFF"))
				page = new Bitmap(stream);
			ImageCodecInfo tiff = Array.Find(ImageCodecInfo.GetImageEncoders(), c => c.MimeType == "image/tiff");
			if (first == null)
			{
				first = page;
				multiFrame = new EncoderParameters(1);
				multiFrame.Param[0] = new EncoderParameter(Encoder.SaveFlag, (long)EncoderValue.MultiFrame);
				first.Save(path, tiff, multiFrame);
			}
			else
			{
				multiFrame.Param[0] = new EncoderParameter(Encoder.SaveFlag, (long)EncoderValue.FrameDimensionPage);
				first.SaveAdd(page, multiFrame);
			}
		}

		public void Close()
		{
			if (first != null)
			{
				multiFrame.Param[0] = new EncoderParameter(Encoder.SaveFlag, (long)EncoderValue.Flush);
				first.SaveAdd(multiFrame);
				first.Dispose();
			}
			first = null;
		}

		public void Dispose()
		{
			Close();
		}
	}
}
