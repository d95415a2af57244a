/*
 * Holds five source-name strings as public instance fields; they are neither const nor static, so
 * each instance can overwrite them.
 */
namespace DrabeTix.IdsKernel
{
public class FieldSource
{
public string Image = "(Image)";

public string SystemDate = "System.Date";

public string SystemDocumentId = "System.DocumentId";

public string SystemDocumentName = "System.DocumentName";

public string SystemTime = "System.Time";
}
}
