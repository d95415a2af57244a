// Stand-in for the RecoStar OCR engine's project parameters (RecoStar.Parameter and
// RecoStar.Parameter.Recognition): the native engine is outside code that no registry serves.
// The operators and fields only hold what the suite sets on them; PProject.Work reads the zone,
// the character set and the kind of field when it runs.
using System;
using System.Collections.Generic;
using RecoStar.Parameter.Recognition;

namespace RecoStar.Parameter
{
	/// <summary>A member of a project's parameter tree, made by its type name.</summary>
	public class PMember
	{
		readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

		public object GetParameter(string name)
		{
			object value;
			parameters.TryGetValue(name, out value);
			return value;
		}

		protected T Set<T>(string name, T value)
		{
			parameters[name] = value;
			return value;
		}

		/// <summary>Makes the member that a type name stands for.</summary>
		internal static PMember Create(string typeName)
		{
			Type type = Type.GetType("RecoStar.Parameter.Recognition." + typeName);
			if (type == null || !typeof(PMember).IsAssignableFrom(type))
				throw new ArgumentException("Unknown member type " + typeName);
			return (PMember)Activator.CreateInstance(type, true);
		}
	}

	public class PZone
	{
		public enum EUnit { eMM }
		public enum EOffset { Image, GlobalRelativeOnComponent }

		public EUnit Unit { get; set; }
		public EOffset Offset { get; set; }
		/// <summary>Hundredths of the unit; a zone of no size is the whole image.</summary>
		public int Left { get; set; }
		public int Top { get; set; }
		public int Width { get; set; }
		public int Height { get; set; }
	}
}

namespace RecoStar.Parameter.Recognition
{
	public class FormOperator : PMember
	{
		public enum EResultCoordinates { WorkItem, SegmentationRectangle }

		public FormOperator() { Forms = new FormRecoOperators(this); }

		public FormRecoOperators Forms { get; private set; }
		public string Country { get; set; }
		/// <summary>The form type that a caller chooses for the next pages; empty for the default.</summary>
		public string ExternalFormType { get; set; }
		public EResultCoordinates ResultCoordinates { get; set; }

		/// <summary>The countries whose recognition data the engine holds.</summary>
		public static List<string> GetCountryListCDR()
		{
			return new List<string>(CountryInfo.Countries);
		}
	}

	public class FormRecoOperators : IEnumerable<RecoStar.Parameter.Recognition.FormRecoOperator>
	{
		readonly List<KeyValuePair<string, FormRecoOperator>> forms = new List<KeyValuePair<string, FormRecoOperator>>();
		readonly FormOperator owner;

		internal FormRecoOperators(FormOperator owner) { this.owner = owner; }

		public RecoStar.Parameter.Recognition.FormRecoOperator InsertFormRecoOperator(string name)
		{
			var form = new RecoStar.Parameter.Recognition.FormRecoOperator(owner);
			forms.Add(new KeyValuePair<string, RecoStar.Parameter.Recognition.FormRecoOperator>(name, form));
			return form;
		}

		public RecoStar.Parameter.Recognition.FormRecoOperator FormRecoOperator(string name)
		{
			return forms.Find(f => f.Key == name).Value;
		}

		public RecoStar.Parameter.Recognition.FormRecoOperator FormRecoOperator(int index)
		{
			return forms[index].Value;
		}

		internal IEnumerable<RecoStar.Parameter.Recognition.FormRecoOperator> All
		{
			get { foreach (var f in forms) yield return f.Value; }
		}

		public IEnumerator<RecoStar.Parameter.Recognition.FormRecoOperator> GetEnumerator()
		{
			return All.GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}

	public class FormRecoOperator : PMember
	{
		internal FormRecoOperator(FormOperator owner) { RecoOperators = new RecoOperators(owner); }

		public RecoOperators RecoOperators { get; private set; }
		public RecoStar.Parameter.Imaging.ImageSequence2Operator ImageProcessing { get; private set; } = new RecoStar.Parameter.Imaging.ImageSequence2Operator();
		public PMember FieldRegistration { get; private set; }

		/// <summary>Inserts the field registration (a box or mark search) of this form.</summary>
		public PMember InsertMember(string typeName, string name)
		{
			return FieldRegistration = PMember.Create(typeName);
		}
	}

	public class RecoOperators
	{
		internal readonly List<PRecoOperator> Items = new List<PRecoOperator>();
		readonly List<string> names = new List<string>();
		readonly FormOperator owner;

		internal RecoOperators(FormOperator owner) { this.owner = owner; }

		public PMember InsertMember(string typeName, string name)
		{
			var member = (PRecoOperator)PMember.Create(typeName);
			member.Form = owner;
			Items.Add(member);
			names.Add(name);
			return member;
		}

		public FullPageField InsertFullPageField(string name) { return (FullPageField)InsertMember("FullPageField", name); }
		public IcrField InsertIcrField(string name) { return (IcrField)InsertMember("IcrField", name); }
		public BarCodeField InsertBarCodeField(string name) { return (BarCodeField)InsertMember("BarCodeField", name); }
		public CheckBoxField InsertCheckBoxField(string name) { return (CheckBoxField)InsertMember("CheckBoxField", name); }

		public PRecoOperator PRecoOperator(int index) { return Items[index]; }

		/// <summary>The names the fields were inserted under.</summary>
		public string[] Names { get { return names.ToArray(); } }

		public PRecoOperator get_PRecoOperator(string name) { int i = names.IndexOf(name); return i < 0 ? null : Items[i]; }
	}

	public class PFieldOperator : PMember
	{
		public PFieldOperator() { Zone = new PZone(); }

		public PZone Zone { get; private set; }
	}

	/// <summary>A field that recognises; its character sets are those of the form operator's country.</summary>
	public class PRecoOperator : PFieldOperator
	{
		internal FormOperator Form;

		public CharacterSets CharacterSets { get { return new CharacterSets(Form == null ? null : Form.Country); } }
	}

	public class CharacterSets
	{
		const string Latin = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz .,:;-+/()%&'\"!?*#@";

		readonly string country;

		internal CharacterSets(string country) { this.country = country ?? ""; }

		/// <summary>The set a field reads unless told otherwise.</summary>
		public string Default
		{
			get { return Latin + CountryInfo.LettersOf(country); }
		}

		/// <summary>All the engine can read for the country, currency symbols included.</summary>
		public string Maximum
		{
			get { return Default + "€$£¥₩₫₹₺"; }
		}
	}

	/// <summary>Countries the engine knows, and which of them it can read together.</summary>
	public static class CountryInfo
	{
		internal static readonly string[] Countries =
		{
			"UNITED_STATES", "UNITED_KINGDOM", "GERMANY", "AUSTRIA", "SWITZERLAND", "FRANCE", "ITALY", "SPAIN",
			"NETHERLANDS", "SWEDEN", "POLAND", "CZECH_REPUBLIC", "RUSSIA", "GREECE", "TURKEY",
			"JAPAN", "KOREA", "CHINA_SIMPLIFIED", "CHINA_TRADITIONAL", "THAILAND", "THAILAND_ENGLISH", "VIETNAM"
		};

		internal static string LettersOf(string country)
		{
			if (country.Contains("GERMANY") || country.Contains("AUSTRIA") || country.Contains("SWITZERLAND"))
				return "ÄÖÜäöüß";
			if (country.Contains("FRANCE"))
				return "ÀÂÇÉÈÊËÎÏÔÙÛàâçéèêëîïôùû";
			if (country.Contains("RUSSIA"))
				return "АБВГДЕЖЗИЙКЛМНОПРСТУФХЦЧШЩЪЫЬЭЮЯабвгдежзийклмнопрстуфхцчшщъыьэюя";
			if (country.Contains("GREECE"))
				return "ΑΒΓΔΕΖΗΘΙΚΛΜΝΞΟΠΡΣΤΥΦΧΨΩαβγδεζηθικλμνξοπρστυφχψω";
			if (country.Contains("THAILAND"))
				return "กขคงจฉชซญดตถทธนบปผพฟภมยรลวศสหอฮะาำิีึืุูเแโใไ";
			return "";
		}

		/// <summary>Countries of one script can be read together; East Asian ones only alone.</summary>
		public static bool IsCombinable(string countryA, string countryB)
		{
			if (countryA == countryB)
				return true;
			return Script(countryA) == Script(countryB) && Script(countryA) != "asian";
		}

		static string Script(string country)
		{
			if (country.StartsWith("JAPAN") || country.StartsWith("KOREA") || country.StartsWith("CHINA"))
				return "asian";
			if (country.StartsWith("THAILAND"))
				return "thai";
			if (country.StartsWith("RUSSIA"))
				return "cyrillic";
			if (country.StartsWith("GREECE"))
				return "greek";
			return "latin";
		}
	}

	public class IcrField : PRecoOperator
	{
		public enum ENumberOfLines { eSegmentAndSkipFirst = -3, eLLSHP = -2, eLLS1 = -1 }
		public enum EBoundaryHandling { BH_OFF, BH_INVERSE_AND_HOLE }
		public enum EReaderSelection { RecoStar = 1, AEGReader = 2, Voter = 3 }
		public enum EFont { Unknown = -1 }
		public enum ESyntaxMode { Alphanumerical = 1 }
		public enum ELogicalContext { LC_OFF, LC_ON }
		public enum ETrigramMode { TM_OFF, TM_STANDARD }
		public enum EHandprintHeight { Undefined = -1 }
		public enum EMachinetypeHeight { Undefined = -1 }
		public enum EHandprintPitch { Undefined = -1 }
		public enum EMachinetypePitch { Undefined = -1 }
		public enum EMinConfidence { Undefined = -1 }

		public string CharacterSet { get; set; }
		public ENumberOfLines NumberOfLines { get; set; }
		public EBoundaryHandling TopBoundaryHandling { get; set; }
		public EBoundaryHandling BottomBoundaryHandling { get; set; }
		public EReaderSelection ReaderSelection { get; set; }
		public EFont Font { get; set; }
		public ESyntaxMode SyntaxMode { get; set; }
		public ELogicalContext LogicalContext { get; set; }
		public ETrigramMode TrigramMode { get; set; }
		public string DictionaryFileName { get; set; }
		public EHandprintHeight HandprintHeight { get; set; }
		public EMachinetypeHeight MachinetypeHeight { get; set; }
		public EHandprintPitch HandprintPitch { get; set; }
		public EMachinetypePitch MachinetypePitch { get; set; }
		public EMinConfidence HandprintMinConfidence { get; set; }
		public EMinConfidence MachinetypeMinConfidence { get; set; }
		public string PassThrough { get; set; }
	}

	public class FullPageField : PRecoOperator
	{
		public enum ERestrictOutputToCharacterSet { RC_OFF, RC_SET, Off = RC_OFF }
		public enum ENumberOfLines { eLLSHP = -2, eLLS1 = -1 }
		public enum EFont { FO_NO, FO_M }
		public enum ESyntaxMode { SE_STANDARD = 0, Alphanumerical = 1, Numerical = 3 }
		public enum ELogicalContext { LC_OFF, LC_ON }
		public enum ETrigramMode { TM_OFF, TM_STANDARD }
		public enum EMachinetypeHeight { Undefined = -1 }
		public enum EMachinetypePitch { Undefined = -1 }
		public enum EMinConfidence { Undefined = -1 }
		public enum EProcessingMode { eETextOnly, eOCROnly, eVote, eETextOCR, ETextOnly = eETextOnly, OCROnly = eOCROnly, Vote = eVote, ETextOrOCR = eETextOCR }
		public enum EFontFamilyRecognition { NoRecognition, FontModeOnly }

		public string CharacterSet { get; set; }
		public ERestrictOutputToCharacterSet RestrictOutputToCharacterSet { get; set; }
		public ENumberOfLines NumberOfLines { get; set; }
		public EFont Font { get; set; }
		public ESyntaxMode SyntaxMode { get; set; }
		public ELogicalContext LogicalContext { get; set; }
		public ETrigramMode TrigramMode { get; set; }
		public string DictionaryFileName { get; set; }
		public EMachinetypeHeight MachinetypeHeight { get; set; }
		public EMachinetypePitch MachinetypePitch { get; set; }
		public EMinConfidence MachinetypeMinConfidence { get; set; }
		public IcrField.EReaderSelection ReaderSelection { get; set; }
		public EProcessingMode ProcessingMode { get; set; }
		public EFontFamilyRecognition FontFamilyRecognition { get; set; }
		public string PassThrough { get; set; }
	}

	public class FullPageOperator : PMember
	{
		public enum EResultCoordinates { eImage, eField }

		public FullPageField TextField { get; private set; }
		public RecoStar.Parameter.Imaging.ImageSequence2Operator ImageProcessing { get; private set; } = new RecoStar.Parameter.Imaging.ImageSequence2Operator();
		public EResultCoordinates ResultCoordinates { get; set; }
		public string Country { get; set; }

		public FullPageField InsertFullPageField()
		{
			return TextField = new FullPageField();
		}
	}

	public class DetectHandWritingField : PRecoOperator { }

	public class BoxReadField : PRecoOperator { }

	public class BoxSearchField : PMember
	{
		public enum EBoxMinSpace { Undefined = -1 }

		public BoxSearchField()
		{
			Set("Zone", new PZone());
			ResultGeometry = new ResultGeometry();
			BoxAreas = new BoxAreas();
		}

		public PZone Zone { get { return (PZone)GetParameter("Zone"); } }
		public EBoxMinSpace BoxMinSpace { get; set; }
		public bool Closed { get; set; }
		public ResultGeometry ResultGeometry { get; private set; }
		public BoxAreas BoxAreas { get; private set; }
	}

	public class ResultGeometry
	{
		public int PositionX { get; set; }
		public int PositionY { get; set; }
		public int HorizontalX { get; set; }
		public int VerticalY { get; set; }
	}

	public class BoxAreas
	{
		readonly Dictionary<string, object> items = new Dictionary<string, object>();

		public void InsertBoxArea(string name) { items[name] = new BoxArea(); }
		public void InsertBoxAreaDistance(string name) { items[name] = new BoxAreaDistance(); }
		public object PBoxAreaItem(string name) { return items[name]; }
	}

	public class BoxArea
	{
		public enum ESize { Undefined = -1 }

		public ESize Width { get; set; }
		public ESize Height { get; set; }
		public int BoxCount { get; set; }
	}

	public class BoxAreaDistance
	{
		public enum EDistance { Undefined = -1 }

		public EDistance Distance { get; set; }
	}

	public class CheckBoxField : PRecoOperator
	{
		public enum ECheckBoxSize { Undefined = -1 }
		public enum EPreprinted { Unknown }
		public enum EMarkMode { Cross }

		public CheckBoxField()
		{
			HorizontalDistances = new CheckBoxDistanceDescriptions();
			VerticalDistances = new CheckBoxDistanceDescriptions();
		}

		public ECheckBoxSize CheckBoxMinWidth { get; set; }
		public ECheckBoxSize CheckBoxMaxWidth { get; set; }
		public ECheckBoxSize CheckBoxMinHeight { get; set; }
		public ECheckBoxSize CheckBoxMaxHeight { get; set; }
		public int Confidence { get; set; }
		public EPreprinted Preprinted { get; set; }
		public EMarkMode MarkMode { get; set; }
		public CheckBoxDistanceDescriptions HorizontalDistances { get; private set; }
		public CheckBoxDistanceDescriptions VerticalDistances { get; private set; }
	}

	public class CheckBoxDistanceDescriptions
	{
		readonly Dictionary<string, RecoStar.Parameter.Recognition.CheckBoxDistanceDescription> items = new Dictionary<string, RecoStar.Parameter.Recognition.CheckBoxDistanceDescription>();

		public void InsertCheckBoxDistanceDescription(string name) { items[name] = new RecoStar.Parameter.Recognition.CheckBoxDistanceDescription { Name = name }; }
		public RecoStar.Parameter.Recognition.CheckBoxDistanceDescription CheckBoxDistanceDescription(string name) { return items[name]; }
	}

	public class CheckBoxDistanceDescription
	{
		public enum EDistance { Undefined = -1 }

		public string Name { get; internal set; }
		public EDistance Distance { get; set; }
		public int Count { get; set; }
	}

	public class MarkSearchField : PMember
	{
		public enum EType { Unknown }
		public enum ESearchObjectSize { eDontCheck = -1 }

		public MarkSearchField()
		{
			Set("Zone", new PZone());
			ResultPosition = new ResultPosition();
		}

		public PZone Zone { get { return (PZone)GetParameter("Zone"); } }
		public EType Type { get; set; }
		public ESearchObjectSize SearchObjectMinWidth { get; set; }
		public ESearchObjectSize SearchObjectMaxWidth { get; set; }
		public ESearchObjectSize SearchObjectMinHeight { get; set; }
		public ESearchObjectSize SearchObjectMaxHeight { get; set; }
		public ResultPosition ResultPosition { get; private set; }
	}

	public class ResultPosition
	{
		public int X { get; set; }
		public int Y { get; set; }
	}

	public class BarCodeField : PRecoOperator
	{
		public enum ESpotFilter { On, Off, Automatic, User_Defined }
		public enum ESearchOrder { SmallMediumLarge, SmallLargeMedium, MediumSmallLarge, MediumLargeSmall, LargeSmallMedium, LargeMediumSmall }

		public BarCodeField() { BarCodeTypes = new FlagList(); }

		public FlagList BarCodeTypes { get; private set; }
		public int NumberBarCodes { get; set; }
		public bool VerifyChecksum { get; set; }
		public bool FixedLength { get; set; }
		public int Length { get; set; }
		public int ImageQuality { get; set; }
		public ESpotFilter SpotFilter { get; set; }
		public ESearchOrder SearchOrder { get; set; }
		public bool HorizontalBarCodes { get; set; }
		public bool VerticalBarCodes { get; set; }
		public bool SkewedBarCodes { get; set; }
		public double UserDefinedWidth { get; set; }
		public double UserDefinedHeight { get; set; }
	}

	/// <summary>The barcode symbologies the engine reads, each switched on or off by name.</summary>
	public class FlagList
	{
		static readonly string[] Names =
		{
			"Code11", "Code128", "Codabar", "Cip", "Code39", "ExtendedDataMegaCode", "Industrial_2_of_5",
			"Interleaved_2_of_5", "Matrix_2_of_5", "MacroDataMatrix", "MacroPdf417", "Ean8", "Ean13",
			"Postnet", "QR", "RandomWeigth", "Stroke", "Upca", "Upce"
		};

		readonly bool[] values = new bool[Names.Length];

		public int GetFlagIndex(string name)
		{
			int index = Array.IndexOf(Names, name);
			if (index < 0)
				throw new ArgumentException("Unknown flag " + name);
			return index;
		}

		public void SetFlagValue(int index, bool value) { values[index] = value; }
	}
}
