namespace DrabeTix.ArtClient.Commands {
    public static class Candidates {
        #region Method
        /// <summary>
        /// These are const fields, so their values are compiled into any code that uses them, and
        /// every value must stay distinct to be told apart by string comparison.
        /// </summary>
        public const string Train = "command://Plugin/Art/Client/Candidate/Train";
        public const string Prev = "command://Plugin/Art/Client/Candidate/Prev";
        public const string Next = "command://Plugin/Art/Client/Candidate/Next";
        public const string NextTraining = "command://Plugin/Art/Client/Candidate/NextTraining";
        public const string AddFromHardDisc = "command://Plugin/Art/Client/Candidate/AddFromHardDisc";
        public const string AddFromTrainFolder = "command://Plugin/Art/Client/Candidate/AddFromTrainFolder";
        public const string DeleteAll = "command://Plugin/Art/Client/Candidate/DeleteAll";
        public const string Last = "command://Plugin/Art/Client/Candidate/Last";
        public const string First = "command://Plugin/Art/Client/Candidate/First";
        public const string ShowSample = "command://Plugin/Art/Client/Candidate/ShowSample";
        #endregion Method
    } // class Candidates
} // namespace DrabeTix.ArtClient.Commands
