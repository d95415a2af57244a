/*
 * Declares read-write plugin settings: target entity type, target property type, display property
 * and an integer fetch limit.
 */
namespace Nordaza.Scan.Extension.ECR
{
    public interface IPluginData
    {
        string TargetEntityType
        {
            get;
            set;
        }
        string TargetPropertyType
        {
            get;
            set;
        }
        string DisplayProperty
        {
            get;
            set;
        }
        int Fetchlimit
        {
            get;
            set;
        }
    }
}
