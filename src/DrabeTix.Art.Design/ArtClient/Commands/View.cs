/*
 * Holds the command URI strings that name the Art client's views: beamer, fields, field zone, art
 * manager and candidate summary.
 */
namespace DrabeTix.ArtClient.Commands
{
	public static class View
	{
		public const string Beamer = "command://Module/Art/Client/View/Beamer";
		public const string Fields = "command://Module/Art/Client/View/Fields";
		public const string FieldImage = "command://Module/Art/Client/View/FieldZone";
		public const string ArtRepository = "command://Module/Art/Client/View/ArtManager";
        public const string CandidateSummary = "command://Module/Art/Client/View/CandidateSummary";
    }
}
