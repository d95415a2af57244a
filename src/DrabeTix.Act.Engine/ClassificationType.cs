/*
 * Selects classification by text or image; Vote gets an empty result and becomes "Unknown".
 */
namespace DrabeTix.Act.Engine
{
    public enum ClassificationType
    {
        Text,
        Image,
        Vote
    }
}
