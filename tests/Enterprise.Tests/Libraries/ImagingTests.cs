using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using Xunit;

namespace Enterprise.Tests
{
	public class XImagingDiagTests
	{
		[Fact]
		public void SpoilerWastesAndFragmentsMemoryUntilDisposed()
		{
			int heapMax = XImagingDiag.MemorySpoiler.iHeapMax;
			StringWriter trace = new StringWriter();
			TextWriterTraceListener listener = new TextWriterTraceListener(trace);
			Trace.Listeners.Add(listener);
			XImagingDiag.MemorySpoiler.iHeapMax = 100;
			try
			{
				using (XImagingDiag.MemorySpoiler spoiler = new XImagingDiag.MemorySpoiler(2))
				{
					spoiler.Run(10);
					spoiler.Info();
				}
			}
			finally
			{
				XImagingDiag.MemorySpoiler.iHeapMax = heapMax;
				Trace.Listeners.Remove(listener);
			}
			Assert.Contains("custom heap 2 MB, 5 blockers of 10 MB held", trace.ToString());
		}
	}

	public class ImagingConfigTests
	{
		unsafe delegate int LoadCfgFile(ushort* fileName);
		delegate int Count();
		unsafe delegate int GetCodecName(int codecIndex, ushort* codecName, int maxNumberOfChars);

		static T Function<T>(string name) where T : class
		{
			MethodInfo method = Type.GetType("Module1, Imaging.Config", true).GetMethod(name, BindingFlags.Static | BindingFlags.NonPublic);
			return (T)(object)Delegate.CreateDelegate(typeof(T), method);
		}

		[Fact]
		public unsafe void CodecsAreReadFromTheConfigurationFile()
		{
			string file = Path.Combine(TestFiles.NewFolder(), "codecs.xml");
			File.WriteAllText(file, "<ImagingConfig><Codec FormatName=\"TIFF\" FileExtension=\".tif\"><Decode Library=\"tiff.so\" Entry=\"Decode\" Description=\"TIFF reader\"/></Codec>" +
				"<Codec FormatName=\"JPEG\" FileExtension=\".jpg\"/><ShortConversion InFormat=\"JPEG\" OutFormat=\"PDF\" Library=\"pdf.so\" Entry=\"Wrap\"/></ImagingConfig>");
			fixed (char* name = file)
				Assert.Equal(1, Function<LoadCfgFile>("ImgCfg_LoadCfgFile")((ushort*)name));
			Assert.Equal(2, Function<Count>("ImgCfg_GetNumberCodecs")());
			Assert.Equal(1, Function<Count>("ImgCfg_GetNumberShortConversions")());
			GetCodecName getCodecName = Function<GetCodecName>("ImgCfg_GetCodecName");
			ushort* buffer = stackalloc ushort[16];
			Assert.Equal(1, getCodecName(1, buffer, 16));
			Assert.Equal("JPEG", new string((char*)buffer));
			Assert.Equal(-1, getCodecName(2, buffer, 16));
			Assert.Equal(-4, getCodecName(0, buffer, 4));
		}
	}
}
