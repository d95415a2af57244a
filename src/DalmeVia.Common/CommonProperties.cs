/*
 * Serializable field flags and a default value. New instances are Enabled, with Hidden and NotNull
 * false and an empty DefaultValue.
 */
using System;

namespace DalmeVia.Common
{
    [Serializable]
    public class CommonProperties : ICommonProperties
    {
        public CommonProperties()
        {
            DefaultValue = string.Empty;
            Enabled = true;
        }

        public bool Hidden { get; set; }
        public string DefaultValue { get; set; }
        public bool NotNull { get; set; }
        public bool Enabled { get; set; }
    }
}
