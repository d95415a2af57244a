/*
 * Mutable value struct grouping three strings: domain, name and type.
 */
using System;

namespace AlraVia.Customization.UserManagement
{
    public struct PrincipalParts
    {
        public string Domain;
        public string Name;
        public string Type;
    }
}
