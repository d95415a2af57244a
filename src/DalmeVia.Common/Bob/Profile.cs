/*
 * Pairs a scenario name with a GUID and displays itself as the scenario name.
 */
using DalmeVia.Common;
using System;
using System.Windows;

namespace Bob
{
    public class Profile {
        public Profile() {}
        public Profile(String scenario, Guid guid)
        {
            this.scenario = scenario;
            this.guid = guid;
        }
        public Guid guid { get; set; }
        public String scenario { get; set; }

        public override string ToString()
        {
            // After the parameterless constructor, scenario is null, so this returns null.
            return scenario;
        }
    }
}
