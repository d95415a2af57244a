using System.Collections.Generic;
using System.IO;
using System.Text;
using DrabeTix.Modules.Engines.Info;
using RsoApi;
using Xunit;

namespace Enterprise.Tests
{
	public class EnginesInfoTests
	{
		[Fact]
		public void RecoStarConfigurationGivesStoredLanguagesTheirCurrentNames()
		{
			// Languages as a project of an earlier version stored them, as the image transformer's
			// editor hands them over.
			List<Language> stored = new List<Language> { new Language("ENGLAND", "England"), new Language("CZECHIA", "Czechia"), new Language("GERMANY", "Germany") };

			List<Language> migrated;
			using (OcrEngineConfigurationRecostar configuration = new OcrEngineConfigurationRecostar())
				migrated = configuration.Migrate(stored);

			Assert.NotSame(stored, migrated);
			Assert.Equal(new[] { "UnitedKingdom", "CzechRepublic", "Germany" }, migrated.ConvertAll(l => l.Name).ToArray());
			Assert.Equal("UNITED_KINGDOM", migrated[0].TechnicalId);
		}

		[Fact]
		public void RecoStarConfigurationMigratesAListWhoseOnlyOldNameIsHongkong()
		{
			List<Language> stored = new List<Language> { new Language("HONGKONG", "Hongkong"), new Language("GERMANY", "Germany") };

			List<Language> migrated;
			using (OcrEngineConfigurationRecostar configuration = new OcrEngineConfigurationRecostar())
				migrated = configuration.Migrate(stored);

			Assert.Equal(new[] { "ChinaTraditionalHK", "Germany" }, migrated.ConvertAll(l => l.Name).ToArray());
		}

		[Fact]
		public void SecureXmlLoadsAndSavesAProjectWhoseDeclarationIsStandalone()
		{
			string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".ipj");
			File.WriteAllText(file, "<?xml version=\"1.0\" encoding=\"utf-8\" standalone=\"yes\"?>\n<project><item luid=\"8076\" value=\"M&#228;rz\"/></project>", new UTF8Encoding(false));
			try
			{
				SecureXml project = new SecureXml(file);
				Assert.NotNull(project.Load().SelectSingleNode("//item[@luid='8076']"));
				project.Save();
				Assert.Contains("M&#228;rz", File.ReadAllText(file));
			}
			finally
			{
				File.Delete(file);
			}
		}
	}
}
