namespace MapTempo
{
    /// <summary>
    /// 画面初期表示用定数
    /// </summary>
    public class Constants
    {
        /// <summary>
        /// Screen defaults, used by the MIDISetting constructor. Keep these equal to the Settings
        /// defaults.
        /// </summary>
        public const int MIDIChannelDef = 9;
        public const int Beat4NoteNoDef = 36;
        public const int Beat3NoteNoDef = 38;
        public const int Beat2NoteNoDef = 41;
        public const int Beat1NoteNoDef = 42;

        public const string DefaultDispText = "Please drop a SMF file.";

        /// <summary>
        /// Microseconds per quarter note. 60,000,000 / 500,000 = 120 BPM, the SMF default when no
        /// tempo event is present.
        /// </summary>
        public const uint DefaultTempoMicroSec = 500000;
        public const uint DefaultTimeDivision = 48;
        public const uint NoteTimeLowLimit = 60000;
    }
}
