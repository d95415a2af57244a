/*
 * Builds and parses the "Domain\Name(Type)" text form of principals. Parsing splits on the
 * backslash and both parentheses and picks the parts by how many pieces come out. The "(unknown)"
 * domain given to placeholder principals marks a name as unknown.
 */
using System;

namespace AlraVia.Customization.UserManagement
{
    public class UserManagementUtil
    {
        /// <summary>
        /// Splitting on all three characters turns "Sales\Staff(Group)" into four pieces, the last
        /// one empty after the closing parenthesis.
        /// </summary>
        private static readonly char[] principalSeparators = new char[] { '\\', '(', ')' };
        /// <summary>
        /// Constructs the fullqualified name for a principal: "Domain\PrincipalName(TypeDisplayName)".
        /// </summary>
        public static string BuildFullQualifiedName(Principal principal)
        {
            if (principal == null)
                throw new ArgumentNullException("principal");

            if (principal != null)
                return String.Format("{0}\\{1}({2})", principal.Domain, principal.Name, principal.DisplayNamePrincipalType);
            return null;
        }
        /// <summary>
        /// Constructs the fullqualified name for a principal: "Domain\PrincipalName(TypeDisplayName)".
        /// </summary>
        public static string BuildFullQualifiedName(PrincipalParts parts)
        {
            if (parts.Domain == null)
                throw new ArgumentNullException("parts.Domain");
            if (parts.Name == null)
                throw new ArgumentNullException("parts.Name");
            if (parts.Type == null)
                throw new ArgumentNullException("parts.Type");

            return String.Format("{0}\\{1}({2})", parts.Domain, parts.Name, parts.Type);
        }
        /// <summary>
        /// Splits the fullqualified name of a principal
        /// </summary>
        public static PrincipalParts SplitFullQualifiedName(string name)
        {
            if (name == null)
                throw new ArgumentNullException("name");

            string[] parts = name.Split(principalSeparators);

            PrincipalParts result = new PrincipalParts();
            // The piece count selects the layout. 4 is "Sales\Staff(Group)" and 5 is the same with
            // a leading backslash, as in "\Sales\Staff(Group)". 6 is "(unknown)\42(Group)", where
            // the domain is rebuilt with its parentheses and the type dropped, and 7 is that form
            // with a leading backslash. Any other count, such as a bare "Staff", throws
            // ArgumentException.
            switch (parts.Length)
            {
                case 4: // normal pricipal-name
                    result.Domain = parts[0];
                    result.Name = parts[1];
                    result.Type = parts[2];
                    break;
                case 5: // extended notation for notation and extended syntax
                    result.Domain = parts[1];
                    result.Name = parts[2];
                    result.Type = parts[3];
                    break;
                case 6: // parts[0] and parts[2] are empty strings, because name starts with principalSeparator
                    result.Domain = String.Format("({0})", parts[1]);
                    result.Name = parts[3];
                    result.Type = String.Empty;
                    break;
                case 7: // parts[0] and parts[2] are empty strings, because name starts with principalSeparator
                    result.Domain = String.Format("({0})", parts[2]);
                    result.Name = parts[4];
                    result.Type = String.Empty;
                    break;

                default:
                    throw new ArgumentException(name);
            }
            return result;
        }
        /// <summary>
        /// Checks if the fullqualified name referes to a unknown principal
        /// </summary>
        public static bool IsUnknownFullQualifiedName(string name)
        {
            if (name == null)
                throw new ArgumentNullException("name");

            PrincipalParts parts = SplitFullQualifiedName(name);
            return IsUnknown(parts);
        }
        /// <summary>
        /// Checks if the fullqualified name referes to a unknown principal
        /// </summary>
        public static bool IsUnknown(PrincipalParts parts)
        {
            if (parts.Domain == null)
                throw new ArgumentNullException("parts.Domain");

            // Exact, case-sensitive comparison with the domain that CreateInvalidPrincipal and its
            // variants give placeholders.
            return parts.Domain == "(unknown)";
        }
    }
}
