using System.CodeDom.Compiler;
using System.Configuration;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using MapTempo.Properties;

namespace MapTempo.Properties
{
    [GeneratedCode("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "16.8.1.0")]
    internal sealed class Settings : ApplicationSettingsBase
    {
        public static Settings Default
        {
            get
            {
                return Settings.defaultInstance;
            }
        }

        [UserScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("9")]
        public byte MIDIChannel
        {
            get
            {
                return (byte)this["MIDIChannel"];
            }
            set
            {
                this["MIDIChannel"] = value;
            }
        }

        [DebuggerNonUserCode]
        [DefaultSettingValue("36")]
        [UserScopedSetting]
        public byte Beat4NoteNo
        {
            get
            {
                return (byte)this["Beat4NoteNo"];
            }
            set
            {
                this["Beat4NoteNo"] = value;
            }
        }

        [DefaultSettingValue("38")]
        [UserScopedSetting]
        [DebuggerNonUserCode]
        public byte Beat3NoteNo
        {
            get
            {
                return (byte)this["Beat3NoteNo"];
            }
            set
            {
                this["Beat3NoteNo"] = value;
            }
        }

        [UserScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("41")]
        public byte Beat2NoteNo
        {
            get
            {
                return (byte)this["Beat2NoteNo"];
            }
            set
            {
                this["Beat2NoteNo"] = value;
            }
        }

        [UserScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("42")]
        public byte Beat1NoteNo
        {
            get
            {
                return (byte)this["Beat1NoteNo"];
            }
            set
            {
                this["Beat1NoteNo"] = value;
            }
        }

        [UserScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("True")]
        public bool OutputTimeSignature
        {
            get
            {
                return (bool)this["OutputTimeSignature"];
            }
            set
            {
                this["OutputTimeSignature"] = value;
            }
        }

        private static Settings defaultInstance = (Settings)SettingsBase.Synchronized(new Settings());
    }
}
