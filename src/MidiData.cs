/*
 * Defines the data types for tempo mapping from MIDI input: output settings, message type codes,
 * the running state of a tempo analysis, one decoded event, and lookup tables for channel and note
 * selection lists. MIDISetting owns its own COutTimesignature, so the timesignature output flag
 * travels with the rest of the settings. LogOut and COutTimesignature raise PropertyChanged with
 * their property name after each change, so a bound WPF view re-reads the value. The two
 * dictionary classes fill fixed key-to-label maps in their constructors.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;

namespace MapTempo
{
    /// <summary>
    /// MIDI設定値
    /// </summary>
    public class MIDISetting
    {
        /// <summary>
        /// Plain public fields, readable and writable by any caller. The note numbers and the
        /// channel use the same key ranges as NoteNumberDic and MidiChannelDic.
        /// </summary>
        public byte m_bMIDIChannel;
        public byte m_bBeat4NoteNo;
        public byte m_bBeat3NoteNo;
        public byte m_bBeat2NoteNo;
        public byte m_bBeat1NoteNo;
        public COutTimesignature m_cOutTimeSignature;

        public MIDISetting()
        {
            // These defaults must match the Settings defaults. Channel 9 is zero-based and is
            // listed as "10ch" in MidiChannelDic.
            this.m_bMIDIChannel = Constants.MIDIChannelDef;
            this.m_bBeat4NoteNo = Constants.Beat4NoteNoDef;
            this.m_bBeat3NoteNo = Constants.Beat3NoteNoDef;
            this.m_bBeat2NoteNo = Constants.Beat2NoteNoDef;
            this.m_bBeat1NoteNo = Constants.Beat1NoteNoDef;
            // A fresh COutTimesignature starts at true, so each new setting enables timesignature
            // output until changed.
            this.m_cOutTimeSignature = new COutTimesignature();
        }
    }

    /// <summary>
    /// テンポ計算情報
    /// </summary>
    public enum TEMPOANALYZESTATUS
    {
        eWaitFirstNote,           //最初のノートON待ち状態
        eAnalyze                  //テンポ解析状態
    };

    /// <summary>
    /// Holds values from three groups in one type: channel message status codes in the upper nibble
    /// (0x80 to 0xE0), system and meta marker bytes (240 to 255), and SMF meta event types (3, 47,
    /// 81, 88). A value must be compared against the byte it belongs to. For channel messages the
    /// channel sits in the low nibble, which MIDIEvent keeps apart in m_bChannel.
    /// </summary>
    public enum SmfMidiMessageType
    {
        eMidiNoteOff = 0x80,         //ノートオフ
        eMidiNoteOn = 0x90,         //ノートオン
        eMidiPolyKeyPressure = 0xa0,         //ポリキー
        eMidiControlChange = 0xb0,         //コントロールチェンジ
        eMidiProgramChange = 0xc0,         //プログラムチェンジ
        eMidiAfterTouch = 0xd0,         //チャンネルアフタタッチ
        eMidiPitchBendChange = 0xe0,         //ピッチベンド
        eMidiSystemMessage = 240,

        eMidiEndofSystemMessage = 247,
        eMidiTimingClock = 248,
        eMidiActiveSensing = 254,

        eSmfMetaMessage = 255,

        eMetaEventTrackName = 3,

        eSmfEndofTrack = 47,

        eMidiSystemMessageTempo = 81,

        eMidiSystemMessageTimeSignature = 88,

    };

    public class CTEMPOCALCINFO
    {
        public TEMPOANALYZESTATUS m_eAnalyzeStatus;            //テンポ計算ステータス
        public uint m_uiTempoMicroSec;                         //現在テンポ(マイクロ秒)
        public byte m_bNextTempoNoteCount;                     //次テンポ計算開始ノート数
        public uint m_uiNextTempoOutTick;                      //次テンポノート出力開始タイミング
        public uint m_uiPreviousNoteTick;                      //1つ前のノートオン絶対時間
        public uint m_uiNextElapsedTime;                       //次小節及び拍線у契擦兇任晨椒苧颪特
        public byte m_bTimeSignature;                          //拍子(分子:分母)
        public uint m_uiBarCount;                              //小節カウンタ

        /// <summary>
        /// テンポ計算情報のクラス新規作成
        /// </summary>
        public CTEMPOCALCINFO()
        {
            // Analysis begins idle, waiting for the first note on before any tempo is derived.
            this.m_eAnalyzeStatus = TEMPOANALYZESTATUS.eWaitFirstNote;
            this.m_uiTempoMicroSec = Constants.DefaultTempoMicroSec;
            // The first tempo calculation is set to start after four notes.
            this.m_bNextTempoNoteCount = 4;
            this.m_uiNextTempoOutTick = 0;
            this.m_uiPreviousNoteTick = 0;
            this.m_uiNextElapsedTime = 0;
            this.m_bTimeSignature = 0;
            // Bar counting is one-based, while every tick field starts at zero.
            this.m_uiBarCount = 1;                    //カウンタの初期値(小節番号1開始)
        }

    }

    /// <summary>
    /// ログ出力表示用プロパティクラス
    /// </summary>
    public class LogOut : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Holds the whole log. m_sText builds a new string from it on each read, so every change
        /// notice makes a bound view copy the full text.
        /// </summary>
        private StringBuilder m_psText;

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        private void RaisePropertyChanged(string propertyName)
        {
            // Without subscribers the event is null, and this check lets updates run before any
            // binding exists.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        public LogOut()
        {
            m_psText = new StringBuilder();
            // ClearText also removes this default text, and nothing adds it back afterwards.
            m_psText.Append(Constants.DefaultDispText);
        }

        /// <summary>
        /// The property name is passed as a string in AppendLine and ClearText, so renaming this
        /// property must also change those strings.
        /// </summary>
        public string m_sText
        {
            get { return m_psText.ToString(); }
        }

        public void AppendLine(string in_Str)
        {
            // Adds a line break after each entry, so the next entry starts on its own line.
            m_psText.AppendLine(in_Str);
            RaisePropertyChanged("m_sText");
        }

        public void ClearText()
        {
            m_psText.Clear();
            RaisePropertyChanged("m_sText");
        }
    }

    /// <summary>
    ///テンポ画面表示用プロパティクラス/タイムシグナチャーを出力するかどうかの設定変更時のために
    /// </summary>
    public class COutTimesignature : System.ComponentModel.INotifyPropertyChanged
    {
        private bool m_pbOutTimeSignature;

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        private void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        public COutTimesignature()
        {
            this.m_pbOutTimeSignature = true;
        }

        public bool m_bOutTimeSignature
        {
            get
            {
                return m_pbOutTimeSignature;
            }

            set
            {
                this.m_pbOutTimeSignature = value;
                // Raised on every set, even when the value stays the same.
                RaisePropertyChanged("m_bOutTimeSignature");
            }
        }
    }


    /// <summary>
    /// MIDIイベント情報
    /// </summary>
    public class MIDIEvent
    {
        public uint m_uiAbsoluteTick;          //絶対時間
        /// <summary>
        /// The only property in this class. WPF binding reads properties and not fields, so only
        /// this member can be bound directly.
        /// </summary>
        public SmfMidiMessageType m_eEventType { get; set; }        //イベント種別
        public byte m_bChannel;                //チャンネル番号
        public byte m_bNoteNo;                 //ノート番号
        public byte m_bVelocity;               //ベロシティ
        public uint m_uiTempoMicroSec;         //テンポ(マイクロ秒)
        public byte m_bTimeSigTopNumber;       //拍子分子
        public byte m_bTimeSigBottomNumber;    //拍子分母
        public byte m_bTimeSigMidiClockCount;  //メトロノームクリック間隔
        public byte m_bTimeSig32NoteCount;     //拍子の四分音符個数
    }

    public class MidiChannelDic
    {
        public Dictionary<int, string> MidiChDic { get; set; }

        public MidiChannelDic()
        {
            // Keys are zero-based channel numbers from 0 to 15, and labels are one-based, for
            // example key 0 is "1ch" and key 15 is "16ch". A stored channel byte is used as the
            // key without conversion.
            MidiChDic = new Dictionary<int, string>(){
                    { 0, "1ch" },
                    { 1, "2ch" },
                    { 2, "3ch" },
                    { 3, "4ch" },
                    { 4, "5ch" },
                    { 5, "6ch" },
                    { 6, "7ch" },
                    { 7, "8ch" },
                    { 8, "9ch" },
                    { 9, "10ch" },
                    { 10, "11ch" },
                    { 11, "12ch" },
                    { 12, "13ch" },
                    { 13, "14ch" },
                    { 14, "15ch" },
                    { 15, "16ch" }
            };
        }
    }

    public class NoteNumberDic
    {
        public Dictionary<int, string> NoteNoDic { get; set; }

        public NoteNumberDic()
        {
            // Keys and labels are both the MIDI note number, 0 to 127. For example, key 36 is
            // shown as "36".
            NoteNoDic = new Dictionary<int, string>();
            for (int i = 0; i < 128; i++)
            {
                NoteNoDic.Add(i, i.ToString());
            }
        }
    }
}
