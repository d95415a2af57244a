using System;

namespace DrabeTix.Runtime.HotFolders
{
    /// <summary>
    /// When a connector instance runs: on the checked week days, every AllMinutes (or AllHours),
    /// or once a day at Hour:Minute:Second.
    /// </summary>
    [Serializable]
    public class ConnectorSchedule
    {
        public Configuration.ConnectorSchedule.ModeType Mode = Configuration.ConnectorSchedule.ModeType.OnAllXHours;
        public bool Monday = true;
        public bool Tuesday = true;
        public bool Wednesday = true;
        public bool Thursday = true;
        public bool Friday = true;
        public bool Saturday = true;
        public bool Sunday = true;
        public int AllMinutes = 1;
        public int AllHours;
        public int Hour;
        public int Minute;
        public int Second;
    }
}

namespace DrabeTix.Runtime.HotFolders.Configuration
{
    public static class ConnectorSchedule
    {
        public enum ModeType
        {
            OnAllXHours,
            OnAtTime
        }
    }
}
