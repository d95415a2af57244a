/*
 * Builds setting keys by joining parts with backslashes, so MakeSettingKey("A", "B", "C") gives
 * "A\B\C".
 */
using System.Text;

namespace AlraVia.Customization.Model.Project.Serialize
{
    public static class UIProfileXmlUtil
    {
        /// <summary>
        /// At least one part is required because parts[0] is read before the loop, and a single
        /// part comes back unchanged.
        /// </summary>
        public static string MakeSettingKey(params string[] parts)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(parts[0]);
            for (int i = 1; i < parts.Length; ++i)
            {
                sb.Append("\\");
                sb.Append(parts[i]);
            }
            return sb.ToString();
        }
    }
}
