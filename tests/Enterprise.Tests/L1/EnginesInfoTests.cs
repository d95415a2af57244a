using System.Collections.Generic;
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
	}
}
