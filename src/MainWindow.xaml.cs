/*
 * Converts a Standard MIDI File that contains marker notes on a chosen channel into a new
 * single-track file whose tempo map follows the real time between those markers. OpenFile drives
 * the work: it reads the marker and tempo settings from the combo boxes, parses every track with
 * readMidiFile and readTrack into m_MidiEventList, sorts by absolute tick, and runs TempoAnalyze
 * to fill m_OutMidiEventList. SaveSmf then writes that list next to the input as "_Tempo.mid",
 * using MakeSmfMessage and MakeDiffTick for each event. The input's time division is kept in
 * m_uiTimeDivision between reading and analysis, while the output always uses
 * Constants.DefaultTimeDivision. Settings are loaded from Properties.Settings at startup, saved on
 * close, and files arrive by drag-and-drop or a system-menu open dialog.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

namespace MapTempo
{
    /// <summary>
    /// MainWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class MainWindow : Window
    {
        //SMF格納用
        public List<MIDIEvent> m_MidiEventList = new List<MIDIEvent>();
        /// <summary>
        /// Events built by TempoAnalyze for the output file. OpenFile clears it after saving, so
        /// each file starts from an empty list.
        /// </summary>
        public List<MIDIEvent> m_OutMidiEventList = new List<MIDIEvent>();
        /// <summary>
        /// Channel, marker note numbers and time-signature flag. readUIMidiSetting refreshes it
        /// from the combo boxes before each file is processed, and checkTempoMarkNoteType reads it
        /// during both parsing and analysis.
        /// </summary>
        public MIDISetting m_cMidiSetting = new MIDISetting();
        private MidiChannelDic m_cMidiChannelDic = new MidiChannelDic();
        private NoteNumberDic m_cNoteNumberDic = new NoteNumberDic();
        /// <summary>
        /// Log shown in TxtBoxLog through its DataContext. OpenFile clears it for each file, then
        /// appends the path, errors and one line per measured bar.
        /// </summary>
        private LogOut m_cLogOut = new LogOut();
        /// <summary>
        /// Kept after OnSourceInitialized so the hook that receives system-menu commands stays
        /// attached to the window.
        /// </summary>
        private HwndSource hwndSource;
        /// <summary>
        /// Win32 message sent when a system-menu item is chosen. The hook compares its wParam with
        /// the command IDs below.
        /// </summary>
        private const int WM_SYSCOMMAND = 0x112;
        private const int MF_SEPARATOR = 0x800;
        /// <summary>
        /// Command IDs given to AppendMenu in MainWindowLoaded. hwndSourceHook matches wParam
        /// against these values.
        /// </summary>
        private const int SMF_OPEN = 100;
        private const int ABOUTMAPTEMPO = 101;
        /// <summary>
        /// Ticks per quarter note of the file last read. readMidiFile overwrites it from the
        /// header, and TempoAnalyze divides by it to turn tick spans into microseconds.
        /// </summary>
        public uint m_uiTimeDivision;//時間分解能
        /// <summary>
        /// Binding comes first because setUIMidiSetting selects values by key, and those keys only
        /// exist once ItemsSource is set. The saved settings must also be loaded before they are
        /// shown on screen.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();
            this.MainWindowFrame.Title = "MapTempo";
            m_MidiEventList.Clear();
            m_OutMidiEventList.Clear();
            setTextBoxDragDropHandler();
            setUiBinding();
            if (!readDefaultSetting(m_cMidiSetting))
            {
                MessageBox.Show("Setting Read Error.");
            }
            setUIMidiSetting(m_cMidiSetting);
            m_uiTimeDivision = Constants.DefaultTimeDivision;
        }
        //=================SMF格納 CallBack=================
        //---SMF格納関数 開始---//
        /**
         * <summary>
         * SMF→TempoMap型式格納用
         * </summary>
         */
        private void OpenFile(string in_strFilename)
        {
            // Starts a fresh log for this file and writes its path as the first line.
            m_cLogOut.ClearText();
            m_cLogOut.AppendLine(in_strFilename);
            //数値読み取り
            readUIMidiSetting(m_cMidiSetting);
            // Only a ".mid" extension, in any letter case, is accepted. Other files are logged and
            // skipped before anything is read.
            if (!Path.GetExtension(in_strFilename).ToUpper().Equals(".MID"))
            {//拡張子判別
                m_cLogOut.AppendLine("Not a MIDI file.");
                return;
            }
            //MIDIファイルの読み取り
            bool bTempoMarkEventFlg = false;
            // A read error or a file with no marker notes clears the partly filled input list, so
            // the next file starts empty.
            if (!this.readMidiFile(in_strFilename, m_MidiEventList, ref bTempoMarkEventFlg))
            {
                m_MidiEventList.Clear();
                m_cLogOut.AppendLine("Read Error.");
                return;
            }
            // With no marker note in any track, there is nothing to measure and no output file is
            // written.
            if (!bTempoMarkEventFlg)
            {
                m_MidiEventList.Clear();
                m_cLogOut.AppendLine("Tempo Marknote does Not Exists.");
                return;
            }
            //絶対TICK時間によるソート
            m_MidiEventList.Sort(
                delegate (MIDIEvent a, MIDIEvent b)
                {
                    // Events from all tracks were appended track by track, so this sort merges
                    // them into one time line. TempoAnalyze depends on that order to measure the
                    // span between consecutive events.
                    return (int)(a.m_uiAbsoluteTick - b.m_uiAbsoluteTick);
                }
            );
            //Tempo出力処理
            TempoAnalyze(m_MidiEventList, m_OutMidiEventList);
            //絶対TICK時間によるソート
            m_OutMidiEventList.Sort(
                delegate (MIDIEvent a, MIDIEvent b)
                {
                    return (int)(a.m_uiAbsoluteTick - b.m_uiAbsoluteTick);
                }
            );
            // The output goes in the input's folder with "_Tempo" added before the extension. For
            // example, "song.mid" becomes "song_Tempo.mid".
            string strFolder = Path.GetDirectoryName(in_strFilename);
            string strNoextFileName = Path.GetFileNameWithoutExtension(in_strFilename);
            string strOutputFilePath = strFolder + @"\" + strNoextFileName + "_Tempo.mid";
            // Sorting above is needed here because SaveSmf writes each event's delta from the
            // previous written event.
            this.SaveSmf(strOutputFilePath, m_OutMidiEventList);
            //イベントリスト破棄
            m_MidiEventList.Clear();
            // Both lists are emptied so the next file does not mix in events from this one.
            m_OutMidiEventList.Clear();
        }

        /// <summary>
        /// Walks the sorted input events, which are marker notes and tempo changes. Each marker
        /// note-on closes the bar opened by the previous marker. The real time of that bar, in
        /// microseconds, is summed across any tempo changes inside it, then divided by the previous
        /// marker's beat count to give a tempo per quarter note. Output bars are laid out on a
        /// fixed grid of Constants.DefaultTimeDivision ticks per beat. Each bar gets a tempo event,
        /// an optional time signature, and a copy of the marker note. The first marker only starts
        /// timing, so the last marked bar gets no tempo.
        /// </summary>
        private void TempoAnalyze(List<MIDIEvent> in_InputListEvent, List<MIDIEvent> out_MidiEvent)
        {
            int iRecordNum = in_InputListEvent.Count();
            // Keeps the analysis state: waiting or analysing, the tick of the last timestamp, the
            // time summed so far, the current tempo, the output tick, the bar number, and the beat
            // count and time signature last seen.
            CTEMPOCALCINFO cTempoCalcInfo = new CTEMPOCALCINFO();
            for (int l_iFromListNum = 0; l_iFromListNum < iRecordNum; l_iFromListNum++)
            {
                MIDIEvent cInputEvent = in_InputListEvent[l_iFromListNum];
                switch (cInputEvent.m_eEventType)
                {
                // Note-offs carry no timing information here; only note-ons mark bar starts.
                case SmfMidiMessageType.eMidiNoteOff:
                    break;
                case SmfMidiMessageType.eMidiSystemMessageTempo:
                    // While a bar is open, the time from the last timestamp up to this tempo
                    // change is added at the old tempo, and the timestamp moves here. The new
                    // tempo then applies to the rest of the bar. Before the first marker, the
                    // tempo is only stored.
                    if (TEMPOANALYZESTATUS.eWaitFirstNote != cTempoCalcInfo.m_eAnalyzeStatus)
                    {//タイムスタンプを起こした
                        // This is the same tick-to-time formula as in the note-on branch. For
                        // example, 960 ticks at 500000 µs per quarter with a division of 480 gives
                        // 1000000 µs.
                        uint l_uiDiffTick = cInputEvent.m_uiAbsoluteTick - cTempoCalcInfo.m_uiPreviousNoteTick;//前データとの時間差分
                        cTempoCalcInfo.m_uiNextElapsedTime +=
                            (uint)((((ulong)cTempoCalcInfo.m_uiTempoMicroSec) * l_uiDiffTick) / m_uiTimeDivision);
                        cTempoCalcInfo.m_uiPreviousNoteTick = cInputEvent.m_uiAbsoluteTick;//タイムスタンプの絶対時刻更新
                    }
                    // Every tempo event updates the tempo used for later spans, whether or not a
                    // bar is open.
                    cTempoCalcInfo.m_uiTempoMicroSec = cInputEvent.m_uiTempoMicroSec;//更新
                    break;
                case SmfMidiMessageType.eMidiNoteOn:
                    //拍子記号判別
                    byte TempoMarkNoteCount = checkTempoMarkNoteType(cInputEvent.m_bChannel, cInputEvent.m_bNoteNo);
                    // A result of 0 means a wrong channel or an unmatched note, so the event is
                    // ignored. Otherwise the value is the number of beats in the bar that this
                    // marker opens.
                    if (0 < TempoMarkNoteCount)
                    {//処理すべきノートナンバー検出→テンポ出力
                        // The first marker only starts timing at its tick. Output starts at tick 0
                        // with bar 1, and nothing is emitted for the previous bar because there is
                        // none.
                        if (TEMPOANALYZESTATUS.eWaitFirstNote == cTempoCalcInfo.m_eAnalyzeStatus)
                        {//Analyzeモードでなかった場合
                            cTempoCalcInfo.m_uiPreviousNoteTick = cInputEvent.m_uiAbsoluteTick;
                            cTempoCalcInfo.m_eAnalyzeStatus = TEMPOANALYZESTATUS.eAnalyze;
                            cTempoCalcInfo.m_uiNextTempoOutTick = 0;
                            cTempoCalcInfo.m_uiBarCount = 1;
                        }
                        else
                        {//Analyzeモードだった場合
                            // Adds the last part of the bar, from the last timestamp to this
                            // marker. The multiply is done in 64 bits so that tempo times ticks
                            // cannot overflow 32 bits.
                            uint l_uiDiffTick = cInputEvent.m_uiAbsoluteTick - cTempoCalcInfo.m_uiPreviousNoteTick;//前データとの時間差分
                            ulong uiBigElapsedTime =
                                (((ulong)cTempoCalcInfo.m_uiTempoMicroSec) * l_uiDiffTick) / m_uiTimeDivision;
                            cTempoCalcInfo.m_uiNextElapsedTime += (uint)uiBigElapsedTime;
                            cTempoCalcInfo.m_uiPreviousNoteTick = cInputEvent.m_uiAbsoluteTick;//タイムスタンプの絶対時刻更新

                            //イベント作成
                            MIDIEvent cOutTempoEvent = new MIDIEvent();
                            // The tempo event is placed at the start of the bar being closed on
                            // the output grid, not at the input tick.
                            cOutTempoEvent.m_uiAbsoluteTick = cTempoCalcInfo.m_uiNextTempoOutTick;
                            cOutTempoEvent.m_eEventType = SmfMidiMessageType.eMidiSystemMessageTempo;
                            // The bar's total time divided by its beat count gives microseconds
                            // per quarter. For example, a 4-beat bar lasting 2000000 µs gives
                            // 500000 µs, which is 120 BPM.
                            cOutTempoEvent.m_uiTempoMicroSec =
                                cTempoCalcInfo.m_uiNextElapsedTime / cTempoCalcInfo.m_bNextTempoNoteCount;
                            //テンポ規定値比較
                            if (Constants.NoteTimeLowLimit < cOutTempoEvent.m_uiTempoMicroSec)
                            {//テンポ規定値下限比較……1bpsの規定値下限未満のテンポ検出時は書き出さない
                                // Only tempos longer than NoteTimeLowLimit, 60000 µs per beat
                                // (1000 BPM), are written. A bar that is too short gets an error
                                // line in the log and no tempo event.
                                out_MidiEvent.Add(cOutTempoEvent);
                            }
                            //テンポ表示
                            string cTempoStr;
                            // Each log line holds a zero-padded bar number and the beats over 4,
                            // followed by either the BPM or an error.
                            if (Constants.NoteTimeLowLimit >= cOutTempoEvent.m_uiTempoMicroSec)
                            {//テンポ規定値下限比較……1bpsの規定値下限未満のテンポ検出時は書き出さない
                                cTempoStr = String.Format(
                                    "{0:000}:{1}/4 Error. Elapsed Time Too Short.",
                                    cTempoCalcInfo.m_uiBarCount, cTempoCalcInfo.m_bNextTempoNoteCount);
                            }
                            else
                            {
                                // 60000000 µs per minute divided by µs per beat gives BPM. For
                                // example, 500000 gives 120, which the format prints as "120".
                                float tempoBpm = 60000000.0f / cOutTempoEvent.m_uiTempoMicroSec;
                                cTempoStr = String.Format(
                                    "{0:000}:{1}/4 {2:#.####}",
                                    cTempoCalcInfo.m_uiBarCount, cTempoCalcInfo.m_bNextTempoNoteCount, tempoBpm);
                            }
                            m_cLogOut.AppendLine(cTempoStr);
                            cTempoCalcInfo.m_uiBarCount++;
                            // Moves the output grid past the closed bar. For example, 4 beats × 48
                            // ticks puts the next bar 192 ticks later.
                            cTempoCalcInfo.m_uiNextTempoOutTick +=
                                (cTempoCalcInfo.m_bNextTempoNoteCount * Constants.DefaultTimeDivision);
                        }
                        // This runs for both the first and later markers. It starts timing the new
                        // bar and records its beat count for the division at the next marker.
                        cTempoCalcInfo.m_uiNextElapsedTime = 0;
                        cTempoCalcInfo.m_bNextTempoNoteCount = TempoMarkNoteCount;

                        //拍子記号が変わったかチェック
                        if (TempoMarkNoteCount != cTempoCalcInfo.m_bTimeSignature)
                        {
                            // A time signature is only emitted when the beat count differs from
                            // the last one. It is placed at the start of the new bar, on the same
                            // tick as the marker copy.
                            cTempoCalcInfo.m_bTimeSignature = TempoMarkNoteCount;
                            //イベント作成
                            MIDIEvent outMidiEventTimeSign = new MIDIEvent();
                            outMidiEventTimeSign.m_uiAbsoluteTick = cTempoCalcInfo.m_uiNextTempoOutTick;
                            outMidiEventTimeSign.m_eEventType = SmfMidiMessageType.eMidiSystemMessageTimeSignature;
                            outMidiEventTimeSign.m_bTimeSigTopNumber = TempoMarkNoteCount;
                            // By the SMF meta event layout, the denominator is a power of two, so
                            // 2 means quarter notes. 24 MIDI clocks per click and 8 thirty-second
                            // notes per quarter are the usual values.
                            outMidiEventTimeSign.m_bTimeSigBottomNumber = 2;
                            outMidiEventTimeSign.m_bTimeSigMidiClockCount = 24;
                            outMidiEventTimeSign.m_bTimeSig32NoteCount = 8;
                            //リスト格納
                            out_MidiEvent.Add(outMidiEventTimeSign);
                        }

                        //アクセントノートオンデータ作成
                        MIDIEvent outMidiEventOn = new MIDIEvent();
                        outMidiEventOn.m_uiAbsoluteTick = cTempoCalcInfo.m_uiNextTempoOutTick;
                        outMidiEventOn.m_eEventType = SmfMidiMessageType.eMidiNoteOn;
                        outMidiEventOn.m_bChannel = cInputEvent.m_bChannel;
                        outMidiEventOn.m_bNoteNo = cInputEvent.m_bNoteNo;
                        outMidiEventOn.m_bVelocity = cInputEvent.m_bVelocity;
                        out_MidiEvent.Add(outMidiEventOn);
                        //アクセントノートオフデータ作成
                        MIDIEvent outMidiEventOff = new MIDIEvent();
                        // The copied marker lasts 24 ticks, which is half a beat at the output
                        // division of 48.
                        outMidiEventOff.m_uiAbsoluteTick = cTempoCalcInfo.m_uiNextTempoOutTick + 24;
                        outMidiEventOff.m_eEventType = SmfMidiMessageType.eMidiNoteOff;
                        outMidiEventOff.m_bChannel = cInputEvent.m_bChannel;
                        outMidiEventOff.m_bNoteNo = cInputEvent.m_bNoteNo;
                        outMidiEventOff.m_bVelocity = 0;
                        out_MidiEvent.Add(outMidiEventOff);
                    }
                    break;
                default:
                    break;
                }
            }

            //シーケンスエンドを作成する
            MIDIEvent outMidiEventEOT = new MIDIEvent();
            // The track ends 192 ticks, four output beats, after the start of the last bar that
            // was opened. If no marker was found, this is tick 192.
            outMidiEventEOT.m_uiAbsoluteTick = cTempoCalcInfo.m_uiNextTempoOutTick + 192;
            outMidiEventEOT.m_eEventType = SmfMidiMessageType.eSmfEndofTrack;
            out_MidiEvent.Add(outMidiEventEOT);
            return;
        }

        /// <summary>
        /// Maps a channel and note to the beat count set in the combo boxes: 1, 2, 3 or 4. Any
        /// other channel or note gives 0. If two beat settings share one note number, the first
        /// match in the order 1, 2, 3, 4 wins.
        /// </summary>
        private byte checkTempoMarkNoteType(byte in_Channel, byte in_NoteNo)
        {
            byte l_TempoMarkNoteCount = 0;
            // The channel must match as well. The same note on another channel returns 0.
            if (m_cMidiSetting.m_bMIDIChannel == in_Channel) {
                if (in_NoteNo == m_cMidiSetting.m_bBeat1NoteNo)
                {
                    l_TempoMarkNoteCount = 1;
                }
                else if (in_NoteNo == m_cMidiSetting.m_bBeat2NoteNo)
                {
                    l_TempoMarkNoteCount = 2;
                }
                else if (in_NoteNo == m_cMidiSetting.m_bBeat3NoteNo)
                {
                    l_TempoMarkNoteCount = 3;
                }
                else if (in_NoteNo == m_cMidiSetting.m_bBeat4NoteNo)
                {
                    l_TempoMarkNoteCount = 4;
                }
                else
                {
                    l_TempoMarkNoteCount = 0;
                }
            }
            return l_TempoMarkNoteCount;
        }

        //---TempoMap型式格納関数 終了---//

        /**
         * <summary>
         * 標準SMF読み込み関数
         * </summary>
         */
        private bool readMidiFile(string in_strFilename , List<MIDIEvent> in_InputListEvent, ref bool in_bTempoMarkEventExist) {
            // Reads the 14-byte header, then each track chunk in turn, and appends the events
            // readTrack keeps to the shared list. Any exception is caught and its message logged,
            // and the method returns false. The flag becomes true if any track held a marker note.
            // It also overwrites m_uiTimeDivision with the file's division.
            bool bRetVal = false;
            in_bTempoMarkEventExist = false;
            try {
                using (FileStream fs = new FileStream(in_strFilename , FileMode.Open , FileAccess.Read)) {
                    // The header is the 4-byte tag, the 4-byte length and three 2-byte fields.
                    // Only the track count and the division are used.
                    byte[] bHeaderBuf = new byte[14];
                    fs.Read(bHeaderBuf , 0 , bHeaderBuf.Length);//ヘッダチャンク読み込み
                    // Header fields are big-endian. For example, bytes 00 02 give 2 tracks, and 01
                    // E0 in bytes 12–13 give a division of 480.
                    int trackCount = (bHeaderBuf[10] << 8) + (bHeaderBuf[11]);//トラック数
                    m_uiTimeDivision = ((uint)bHeaderBuf[12] << 8) + ((uint)bHeaderBuf[13]);//時間分解能(TICK時間)
                    for (int l_iTrackCount = 0; l_iTrackCount < trackCount; l_iTrackCount++) {
                        byte[] bTrackData = new byte[8];
                        fs.Read(bTrackData, 0, bTrackData.Length);//トラックチャンク
                        // The chunk length is a 32-bit big-endian value at bytes 4–7 of the 8-byte
                        // chunk header. The 4-byte tag itself is not checked.
                        uint uiTrackLength = ((uint)bTrackData[4] << 24) + ((uint)bTrackData[5] << 16)
                            + ((uint)bTrackData[6] << 8) + (uint)bTrackData[7];
                        // A length running past the end of the file throws before allocation. The
                        // catch below then logs it, and the method returns false.
                        if (uiTrackLength > fs.Length - fs.Position)
                            throw new InvalidDataException("Track length exceeds file size.");
                        byte[] bMidiData = new byte[uiTrackLength];//トラックチャンク後のデータバッファ
                        fs.Read(bMidiData, 0, bMidiData.Length);
                        // The flag is only raised, never lowered, so one track with markers is
                        // enough for the whole file.
                        if (this.readTrack(bMidiData, in_InputListEvent))
                            in_bTempoMarkEventExist = true;
                        bTrackData = null;
                        bMidiData = null;
                    }
                    fs.Close();
                    bRetVal = true;
                }
            }
            catch (Exception ex) {
                m_cLogOut.AppendLine(ex.Message);
            }
            return bRetVal;
        }

        /**
         * <summary>
         * トラック解析関数
         * </summary>
         * <remarks>
         * ListEvent引数に結果出力。
         * 特定のMidiNoteがあればtrueを返す。
         * </remarks>
         */
        private bool readTrack(byte[] in_pbData , List<MIDIEvent> in_MidiEventList) {
            // Parses one track's event bytes. It keeps absolute ticks by summing deltas and
            // follows running status. Only marker note events and tempo events are added to the
            // list. All other events are skipped by their size. Returns true if any marker note-on
            // or note-off was seen.
            bool bRetVal = false;

            int iPos = 0;
            uint uiDeltaTick;
            uint uiAbsoluteTick = 0;
            byte bStatusByte = 0;
            // Each pass reads one delta then one event. The parsing relies on every event leaving
            // iPos at the next delta.
            while (iPos < in_pbData.Length) {
                uiDeltaTick = ReadDeltaData(in_pbData, ref iPos);
                uiAbsoluteTick += uiDeltaTick;
                // A byte below 0x80 is a data byte, so the last channel status is reused and iPos
                // stays on that data byte.
                byte thisByte = in_pbData[iPos];
                if (0x80 > thisByte) {//ランニングステータスか判定
                    thisByte = bStatusByte;//ステータスバイト引き継ぎ
                }
                else {
                    // System and meta status bytes (high nibble F) are not stored as running
                    // status, so the channel status before them stays in effect.
                    if ((0xF0 & thisByte) != 0xF0) {
                        bStatusByte = thisByte;//ステータスバイト保持
                    }
                    iPos++;
                }
                byte MessageType = (byte)(0xF0 & thisByte);
                byte MidiChannel = (byte)(0x0F & thisByte);
                switch (MessageType) {
                    case (byte)SmfMidiMessageType.eMidiNoteOff:
                    case (byte)SmfMidiMessageType.eMidiNoteOn:
                        // iPos now points at the first data byte, the note number, with the
                        // velocity right after it.
                        byte bNoteNo = (byte)(0x7F & in_pbData[iPos]);
                        // Only notes matching a marker setting are stored. Other notes are still
                        // skipped by their two data bytes.
                        if (0 < checkTempoMarkNoteType(MidiChannel, bNoteNo)) {
                            bRetVal = true;//テンポ規定値存在判別
                            MIDIEvent myEvent = new MIDIEvent();
                            myEvent.m_bChannel = MidiChannel;
                            myEvent.m_bNoteNo = bNoteNo;
                            myEvent.m_bVelocity = (byte)(0x7F & in_pbData[iPos + 1]);
                            myEvent.m_uiAbsoluteTick = uiAbsoluteTick;
                            myEvent.m_eEventType = (SmfMidiMessageType)MessageType;
                            //ベロシティ 0 はNoteOff
                            if (myEvent.m_bVelocity == 0){
                                myEvent.m_eEventType = SmfMidiMessageType.eMidiNoteOff;
                            }
                            in_MidiEventList.Add(myEvent);
                        }
                        iPos += 2;
                        break;
                    // Messages with two data bytes are skipped.
                    case (byte)SmfMidiMessageType.eMidiPolyKeyPressure:
                    case (byte)SmfMidiMessageType.eMidiControlChange:
                    case (byte)SmfMidiMessageType.eMidiPitchBendChange:
                        iPos += 2;
                        break;
                    // Messages with one data byte are skipped.
                    case (byte)SmfMidiMessageType.eMidiProgramChange:
                    case (byte)SmfMidiMessageType.eMidiAfterTouch:
                        iPos += 1;
                        break;
                    case (byte)SmfMidiMessageType.eMidiSystemMessage:
                        // For a meta event, iPos is on the type byte. The length byte follows,
                        // then the data.
                        if ((byte)SmfMidiMessageType.eSmfMetaMessage == thisByte) {
                            byte MetaEventType = in_pbData[iPos];
                            switch (MetaEventType) {
                                case (byte)SmfMidiMessageType.eMidiSystemMessageTempo://テンポ通知
                                    MIDIEvent midiEventTempo = new MIDIEvent();
                                    midiEventTempo.m_uiAbsoluteTick = uiAbsoluteTick;
                                    midiEventTempo.m_eEventType = (SmfMidiMessageType)MetaEventType;
                                    // Tempo is a 24-bit big-endian value in µs per quarter after
                                    // the type and length bytes. For example, 07 A1 20 gives
                                    // 500000.
                                    midiEventTempo.m_uiTempoMicroSec =
                                        (((uint)in_pbData[iPos+2]) << 16)
                                        + (((uint)in_pbData[iPos+3]) << 8)
                                        + ((uint)in_pbData[iPos+4]);
                                    in_MidiEventList.Add(midiEventTempo);
                                    break;
                                case (byte)SmfMidiMessageType.eMidiSystemMessageTimeSignature://拍子記号通知
                                    // The time signature fields are read into a new event object.
                                    MIDIEvent midiEventTimeSignature = new MIDIEvent();
                                    midiEventTimeSignature.m_uiAbsoluteTick = uiAbsoluteTick;
                                    midiEventTimeSignature.m_eEventType = (SmfMidiMessageType)MetaEventType;
                                    midiEventTimeSignature.m_bTimeSigTopNumber = in_pbData[iPos + 2];
                                    midiEventTimeSignature.m_bTimeSigBottomNumber = in_pbData[iPos + 3];
                                    midiEventTimeSignature.m_bTimeSigMidiClockCount = in_pbData[iPos + 4];
                                    midiEventTimeSignature.m_bTimeSig32NoteCount = in_pbData[iPos + 5];
                                    break;
                            }
                            // Steps past the type byte so the length can be read next as a
                            // variable-length value.
                            iPos++;
                        }
                        // SysEx and meta events are skipped by their variable-length length. Other
                        // system bytes skip one byte.
                        if (((byte)SmfMidiMessageType.eMidiSystemMessage <= thisByte) &&
                            ((byte)SmfMidiMessageType.eMidiEndofSystemMessage >= thisByte) ||
                            (byte)SmfMidiMessageType.eSmfMetaMessage == thisByte)
                        {
                            // SysEx and meta events are skipped by their variable-length length;
                            // the length check keeps the skip inside the track buffer.
                            uint uiCount = this.ReadDeltaData(in_pbData, ref iPos);
                            // The length check keeps the skip inside the track buffer, and the
                            // catch in readMidiFile handles the exception.
                            if (uiCount > (uint)(in_pbData.Length - iPos))
                                throw new InvalidDataException("Event length exceeds track size.");
                            iPos += (int)uiCount;
                        } else {
                            iPos += 1;
                        }
                        break;
                    default:
                        iPos += 1;
                        break;
                }
            }
            return bRetVal;
        }

        /**
         * <summary>
         * SMFデータ読み込み関数
         * </summary>
         */
        private uint ReadDeltaData(byte[] in_pbData , ref int ref_pos) {
            // Decodes a variable-length quantity: 7 bits per byte, most significant first, with
            // the high bit set on each byte except the last. For example, 81 00 gives 128, and
            // ref_pos ends after the last byte.
            uint bRetVal = (in_pbData[ref_pos] & (uint)0x7F);
            ref_pos++;
            // The loop tests the byte just consumed, so it stops right after the first byte whose
            // high bit is clear.
            while (0x80 <= in_pbData[ref_pos - 1]) {
                bRetVal = (bRetVal << 7) + (in_pbData[ref_pos] & (uint)0x7F);
                ref_pos++;
            }
            return bRetVal;
        }
        //---標準MIDI読み込み関数 終了---//

        /**
         * <summary>
         * 標準SMF書き込み関数
         * </summary>
         */
        private bool SaveSmf(string in_FileName, List<MIDIEvent> out_MidiEvent)
        {
            // Writes a format-0 file with one track at Constants.DefaultTimeDivision ticks per
            // quarter. The events must already be sorted by tick. The track length is written as a
            // placeholder and patched once all events are out. Errors are logged and return false.
            bool bRetVal = false;

            try {
                using (BinaryWriter bw = new BinaryWriter(File.Create(in_FileName))) {
                    bw.Write(ASCIIEncoding.UTF8.GetBytes("MThd"));//ヘッダチャンク 開始ハートビート
                    // BinaryWriter writes little-endian, so SMF fields are byte-swapped first. For
                    // example, 6 is written as 00 00 00 06.
                    bw.Write(ConvertEndianUInt32(6));                   //ヘッダチャンク 長さ
                    bw.Write(ConvertEndianUInt16(0));                   //ヘッダチャンク フォーマット種別
                    bw.Write(ConvertEndianUInt16(1));                   //ヘッダチャンク トラック数
                    // The output division is fixed at 48, matching the grid TempoAnalyze used for
                    // the output ticks.
                    bw.Write(ConvertEndianUInt16((UInt16)Constants.DefaultTimeDivision));//ヘッダチャンク 時間分解能
                    bw.Write(ASCIIEncoding.UTF8.GetBytes("MTrk"));//トラックチャンク 開始ハートビート
                    // Records where the length field sits so it can be overwritten after the body
                    // is written.
                    long TrackLengthPtr = bw.BaseStream.Position;
                    bw.Write(ConvertEndianUInt32(0));                   //トラックチャンク長さ（バッファ作成のみ行い、長さは最後に算出する）
                    uint MidiLength = 0;

                    // This is a name meta event with delta 0 and a 5-byte text. It comes before
                    // the events and counts toward the track length.
                    byte[] bMIDITrackName = new byte[9];
                    bMIDITrackName[0] = 0;
                    bMIDITrackName[1] = (byte)SmfMidiMessageType.eSmfMetaMessage;
                    bMIDITrackName[2] = (byte)SmfMidiMessageType.eMetaEventTrackName;
                    bMIDITrackName[3] = 0x05;
                    bMIDITrackName[4] = 0x54;
                    bMIDITrackName[5] = 0x45;
                    bMIDITrackName[6] = 0x4D;
                    bMIDITrackName[7] = 0x50;
                    bMIDITrackName[8] = 0x4F;
                    bw.Write(bMIDITrackName);
                    MidiLength += (uint)bMIDITrackName.Count();

                    //データ本体の書き出し
                    int iMidiEventCount = out_MidiEvent.Count();
                    // This is the tick of the last event actually written. Deltas are measured
                    // from it, so a skipped event's time carries into the next written event.
                    int iPreviousMidiEventTick = 0;
                    for (int i = 0; i < iMidiEventCount; i++) {
                        MIDIEvent myMidiEvent = out_MidiEvent[i];
                        byte[] bMidiMessage = new byte[10];
                        int l_intrefDiffTick = 0;
                        byte iMessageLen = MakeSmfMessage(myMidiEvent, iPreviousMidiEventTick, ref bMidiMessage, ref l_intrefDiffTick);
                        // A length of 0 means nothing was written, as for a suppressed time
                        // signature or an unknown type. The previous tick is not advanced then.
                        if (0 < iMessageLen)
                        {
                            bw.Write(bMidiMessage, 0, iMessageLen);
                            MidiLength += iMessageLen;
                            iPreviousMidiEventTick += l_intrefDiffTick;
                        }
                    }
                    //バッファマーキング
                    long ptr = bw.BaseStream.Position;
                    // Goes back to the placeholder to store the body length, which counts the
                    // bytes after the 8-byte chunk header.
                    bw.BaseStream.Position = TrackLengthPtr;
                    bw.Write(ConvertEndianUInt32(MidiLength));
                    //バッファポインタの復帰
                    bw.BaseStream.Position = ptr;

                    bRetVal = true;
                }
            }
            catch (Exception ex) {
                m_cLogOut.AppendLine(ex.Message);
                bRetVal = false;
            }
            return bRetVal;
        }
        //---標準SMF 書き込み関数 終了---//
        /**
         * <summary>
         * SMFメッセージ作成関数
         * </summary>
         * <remarks>
         * out_intrefDiffTickには可変長データ実値が返る
         * 戻り値byte[]データ長を返却
         * </remarks>
         */
        private byte MakeSmfMessage(MIDIEvent in_cMidiEvent
            , int in_iPreviousTick, ref byte[] out_bMidiMessage, ref int out_intrefDiffTick)
        {
            // The delta is measured from the last written tick. A negative delta from unsorted
            // input becomes 0, so the event is written at the previous tick.
            out_intrefDiffTick = (int)((long)in_cMidiEvent.m_uiAbsoluteTick - in_iPreviousTick);
            if (0 > out_intrefDiffTick)
                out_intrefDiffTick = 0;
            // The variable-length delta goes first, and the status and data bytes follow at iPtr.
            int iPtr = MakeDiffTick((uint)out_intrefDiffTick, ref out_bMidiMessage);
            switch (in_cMidiEvent.m_eEventType) {
                case SmfMidiMessageType.eMidiNoteOff:
                    out_bMidiMessage[iPtr] = (byte)((byte)SmfMidiMessageType.eMidiNoteOff + (0x0F & in_cMidiEvent.m_bChannel));
                    out_bMidiMessage[iPtr + 1] = in_cMidiEvent.m_bNoteNo;
                    out_bMidiMessage[iPtr + 2] = in_cMidiEvent.m_bVelocity;
                    iPtr += 3;
                    break;
                case SmfMidiMessageType.eMidiNoteOn:
                    out_bMidiMessage[iPtr] = (byte)((byte)SmfMidiMessageType.eMidiNoteOn + (0x0F & in_cMidiEvent.m_bChannel));
                    out_bMidiMessage[iPtr + 1] = in_cMidiEvent.m_bNoteNo;
                    out_bMidiMessage[iPtr + 2] = in_cMidiEvent.m_bVelocity;
                    iPtr += 3;
                    break;
                case SmfMidiMessageType.eMidiSystemMessageTempo:
                    out_bMidiMessage[iPtr] = (byte)SmfMidiMessageType.eSmfMetaMessage;
                    out_bMidiMessage[iPtr + 1] = (byte)SmfMidiMessageType.eMidiSystemMessageTempo;
                    // A tempo meta event is the status, type, length 3, then a 24-bit big-endian
                    // value. For example, 500000 is written as 07 A1 20.
                    out_bMidiMessage[iPtr + 2] = 0x03;    //長さ 3Byte固定
                    out_bMidiMessage[iPtr + 3] = (byte)(0xFF & (in_cMidiEvent.m_uiTempoMicroSec >> 16));
                    out_bMidiMessage[iPtr + 4] = (byte)(0xFF & (in_cMidiEvent.m_uiTempoMicroSec >> 8));
                    out_bMidiMessage[iPtr + 5] = (byte)(0xFF & (in_cMidiEvent.m_uiTempoMicroSec));
                    iPtr += 6;
                    break;
                case SmfMidiMessageType.eMidiSystemMessageTimeSignature:
                    // When the time-signature check box is off, returning 0 makes SaveSmf write
                    // nothing for this event.
                    if (m_cMidiSetting.m_cOutTimeSignature.m_bOutTimeSignature) {//拍子記号出力フラグ
                        out_bMidiMessage[iPtr] = (byte)SmfMidiMessageType.eSmfMetaMessage;
                        out_bMidiMessage[iPtr + 1] = (byte)SmfMidiMessageType.eMidiSystemMessageTimeSignature;
                        out_bMidiMessage[iPtr + 2] = 0x04;    //長さ 4Byte固定
                        out_bMidiMessage[iPtr + 3] = in_cMidiEvent.m_bTimeSigTopNumber;
                        out_bMidiMessage[iPtr + 4] = in_cMidiEvent.m_bTimeSigBottomNumber;
                        out_bMidiMessage[iPtr + 5] = in_cMidiEvent.m_bTimeSigMidiClockCount;
                        out_bMidiMessage[iPtr + 6] = in_cMidiEvent.m_bTimeSig32NoteCount;
                        iPtr += 7;
                    } else {
                        // The delta bytes already in the buffer are ignored because the returned
                        // length is 0.
                        iPtr = 0;
                    }
                    break;
                case SmfMidiMessageType.eSmfEndofTrack:
                    out_bMidiMessage[iPtr] = (byte)SmfMidiMessageType.eSmfMetaMessage;
                    out_bMidiMessage[iPtr + 1] = (byte)SmfMidiMessageType.eSmfEndofTrack;
                    out_bMidiMessage[iPtr + 2] = 0x00;    //長さ 0Byte固定
                    iPtr += 3;
                    break;
                default:
                    // Other event types return 0 and are not written.
                    iPtr = 0;
                    break;
            }
            return (byte)iPtr;
        }
        /// <summary>
        /// Encodes a tick delta as a variable-length quantity of 1 to 4 bytes, with the high bit
        /// set on every byte except the last. For example, 200 becomes 81 48. Values at or above
        /// 0x200000 use four bytes, and only the low 28 bits fit.
        /// </summary>
        private byte MakeDiffTick(uint in_lDiffTick , ref byte[] out_bData) {
            byte bRetVal;
            if (0x80 > in_lDiffTick) {
                out_bData[0] = (byte)(0x7F & in_lDiffTick);
                bRetVal = 1;
            }
            else if (0x4000 > in_lDiffTick) {
                out_bData[0] = (byte)(0x80 | (0x7F & (in_lDiffTick >> 7)));
                out_bData[1] = (byte)(0x7F & (in_lDiffTick));
                bRetVal = 2;
            }
            else if (0x200000 > in_lDiffTick) {
                out_bData[0] = (byte)(0x80 | (0x7F & (in_lDiffTick >> 14)));
                out_bData[1] = (byte)(0x80 | (0x7F & (in_lDiffTick >> 7)));
                out_bData[2] = (byte)(0x7F & (in_lDiffTick));
                bRetVal = 3;
            }
            else {
                out_bData[0] = (byte)(0x80 | (0x7F & (in_lDiffTick >> 21)));
                out_bData[1] = (byte)(0x80 | (0x7F & (in_lDiffTick >> 14)));
                out_bData[2] = (byte)(0x80 | (0x7F & (in_lDiffTick >> 7)));
                out_bData[3] = (byte)(0x7F & (in_lDiffTick));
                bRetVal = 4;
            }
            return bRetVal;
        }
        //---標準MIDI 可変長タイムスタンプ作成関数 終了---//

        /**
         * <summary>
         * エンディアン変更 32Bit参照用
         * </summary>
         */
        private uint ConvertEndianUInt32(uint in_Uint32Value) {
            // Reverses the byte order so that BinaryWriter's little-endian write puts the value on
            // disk big-endian, as SMF requires.
            return ((in_Uint32Value >> 24) & 0x000000FF) | ((in_Uint32Value >> 8) & 0x0000FF00)
                | ((in_Uint32Value << 8) & 0x00FF0000) | ((in_Uint32Value << 24) & 0xFF000000);
        }
        /**
         * <summary>
         * エンディアン変更 16Bit参照用
         * </summary>
         */
        private UInt16 ConvertEndianUInt16(UInt16 in_UInt16Value) {
            // This is the 16-bit form. For example, 48 (0x0030) becomes 0x3000, which is written
            // as 00 30.
            return (UInt16)(((in_UInt16Value >> 8) & 0x00FF) | ((in_UInt16Value << 8) & 0xFF00));
        }
        /**
         * <summary>
         * リアルタイムメッセージか否か判別
         * </summary>
         */
        private bool checkRealTimeMessage(byte in_bMessageByte) {
            bool bRetVal;
            // True for status bytes from timing clock to active sensing, inclusive.
            if (((byte)SmfMidiMessageType.eMidiTimingClock <= in_bMessageByte)
                && ((byte)SmfMidiMessageType.eMidiActiveSensing >= in_bMessageByte))
                bRetVal = true;
            else
                bRetVal = false;
            return bRetVal;
        }

        //=================SMF格納 CallBack 終了=================

        /**
         * <summary>
         * メインフォーム終了時 イベントハンドラ
         * </summary>
         */
        private void MainWindowClosed(object sender, EventArgs e)
        {
            // Takes the current combo box values and saves them as user settings, so they come
            // back on the next start.
            m_cLogOut.ClearText();
            //数値読み取り
            readUIMidiSetting(m_cMidiSetting);
            if (!saveDefaultSetting(m_cMidiSetting)) {
                MessageBox.Show("Setting Save Error.");
            }
        }

        /**
         * <summary>
         * テキストボックスへのファイルドラッグオーバー時 イベントハンドラ
         * </summary>
         */
        private void TxtBoxLogDropOver(object sender, DragEventArgs e)
        {
            // Only file drops are accepted. Other data shows the no-drop cursor.
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                e.Effects = DragDropEffects.All;
            }
            else
            {
                e.Effects = DragDropEffects.None;
            }
            // The event is left unhandled so the TextBox's own drag processing still runs.
            e.Handled = false;
        }

        /**
         * <summary>
         * テキストボックスへのドロップ時 イベントハンドラ
         * </summary>
         */
        private void TxtBoxLogDrop(object sender, DragEventArgs e)
        {
            // Only the first dropped file is processed. An empty drop is ignored.
            string[] fileName = (string[])e.Data.GetData(DataFormats.FileDrop);
            if (fileName == null || fileName.Length == 0)
                return;
            this.OpenFile(fileName[0]);
        }

        /**
         * MainWindowLoadedイベントハンドラ
         * Windows初期化完了時処理 メニュー乗っ取り
         */
        private void MainWindowLoaded(object sender, RoutedEventArgs e)
        {
            // The Win32 handle exists once the window has loaded. The system menu gets a separator
            // and two commands whose IDs the hook below handles.
            WindowInteropHelper wih = new WindowInteropHelper(this);
            IntPtr hWnd = GetSystemMenu(wih.Handle, 0);
            AppendMenu(hWnd, MF_SEPARATOR, 0, null);
            AppendMenu(hWnd, 0, SMF_OPEN, "SMF Open");
            AppendMenu(hWnd, 0, ABOUTMAPTEMPO, "About MapTempo");
        }

        /**
         * ソース初期化処理
         * WndProcオーバーライド処理
         */
        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);

            // The hook routes window messages to hwndSourceHook so the added system-menu commands
            // can be handled.
            hwndSource = PresentationSource.FromVisual(this) as HwndSource;
            if (hwndSource != null)
                hwndSource.AddHook(hwndSourceHook);
        }

        /// <summary>
        /// Handles the two added system-menu commands. The open command shows a dialog and runs
        /// OpenFile on the chosen file. The about command shows the assembly's product version.
        /// </summary>
        private IntPtr hwndSourceHook(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == WM_SYSCOMMAND) {
                if (wParam.ToInt32() == SMF_OPEN) {
                    var ofd = new OpenFileDialog();
                    ofd.Filter = "Standard MIDI File(.mid)|*.mid|All File(*.*)|*.*";
                    if (ofd.ShowDialog() == true) {
                        this.OpenFile(ofd.FileName);
                    }
                } else if (wParam.ToInt32() == ABOUTMAPTEMPO) {
                    FileVersionInfo ver =
                        FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
                    MessageBox.Show(
                        String.Format("Map Tempo Version{0}", ver.ProductVersion),
                        "About");
                }
            }
            // handled is never set, so every message, including these commands, still goes on to
            // default processing.
            return IntPtr.Zero;
        }

        /**
         * UIバインディング構築
         */
        private void setUiBinding()
        {
            // Each combo box lists the key/value pairs of a dictionary. readUIMidiSetting relies
            // on that item type when it reads the selection.
            this.ComB_MidiChannel.ItemsSource = m_cMidiChannelDic.MidiChDic;
            ComB_Beat4NoteNo.ItemsSource = m_cNoteNumberDic.NoteNoDic;
            ComB_Beat3NoteNo.ItemsSource = m_cNoteNumberDic.NoteNoDic;
            ComB_Beat2NoteNo.ItemsSource = m_cNoteNumberDic.NoteNoDic;
            ComB_Beat1NoteNo.ItemsSource = m_cNoteNumberDic.NoteNoDic;
            // The log box and the time-signature check box bind to these objects, so changes to
            // them show in the UI without extra code.
            TxtBoxLog.DataContext = m_cLogOut;
            CB_TimeSignature.DataContext = m_cMidiSetting.m_cOutTimeSignature;
        }

        /**
         * TextBoxへのD&D操作を有効にする
         */
        private void setTextBoxDragDropHandler() {
            // Passing true lets these handlers run even after the TextBox has already marked the
            // drag events as handled.
            TxtBoxLog.AddHandler(UIElement.DragOverEvent, new DragEventHandler(TxtBoxLogDropOver), true);
            TxtBoxLog.AddHandler(UIElement.DropEvent, new DragEventHandler(TxtBoxLogDrop), true);
        }
    
        /**
         * <summary>
         * 既存設定読み込み
         * </summary>
         */
        private bool readDefaultSetting(MIDISetting in_MidiSetting) {
            // Copies the user-scoped settings into the given object. Any exception returns false,
            // and the constructor then shows an error.
            bool bRetVal = false;
            try {
                in_MidiSetting.m_bMIDIChannel =
                    Properties.Settings.Default.MIDIChannel;
                in_MidiSetting.m_bBeat4NoteNo =
                    Properties.Settings.Default.Beat4NoteNo;
                in_MidiSetting.m_bBeat3NoteNo =
                    Properties.Settings.Default.Beat3NoteNo;
                in_MidiSetting.m_bBeat2NoteNo =
                    Properties.Settings.Default.Beat2NoteNo;
                in_MidiSetting.m_bBeat1NoteNo =
                    Properties.Settings.Default.Beat1NoteNo;
                // This value reaches the check box through its DataContext binding, not through
                // setUIMidiSetting.
                in_MidiSetting.m_cOutTimeSignature.m_bOutTimeSignature =
                    Properties.Settings.Default.OutputTimeSignature;
                bRetVal = true;
            }
            catch (Exception) {
            }
            return bRetVal;
        }

        /**
         * <summary>
         * 現在設定書き込み
         * </summary>
         */
        private bool saveDefaultSetting(MIDISetting in_MidiSetting) {
            // Stores the current values and calls Save so they persist. Any exception returns
            // false.
            bool bRetVal = false;
            try {
                Properties.Settings.Default.MIDIChannel = in_MidiSetting.m_bMIDIChannel;
                Properties.Settings.Default.Beat4NoteNo = in_MidiSetting.m_bBeat4NoteNo;
                Properties.Settings.Default.Beat3NoteNo = in_MidiSetting.m_bBeat3NoteNo;
                Properties.Settings.Default.Beat2NoteNo = in_MidiSetting.m_bBeat2NoteNo;
                Properties.Settings.Default.Beat1NoteNo = in_MidiSetting.m_bBeat1NoteNo;
                Properties.Settings.Default.OutputTimeSignature = in_MidiSetting.m_cOutTimeSignature.m_bOutTimeSignature;
                Properties.Settings.Default.Save();
                bRetVal = true;
            }
            catch (Exception) {
            }
            return bRetVal;
        }

        /**
         * <summary>
         * MIDI設定データからUI反映
         * </summary>
         */
        private void setUIMidiSetting(MIDISetting in_MidiSetting) {
            // Selects each combo box item by key. This needs the ItemsSource set by setUiBinding
            // first.
            ComB_MidiChannel.SelectedValue = in_MidiSetting.m_bMIDIChannel;
            ComB_Beat4NoteNo.SelectedValue = in_MidiSetting.m_bBeat4NoteNo;
            ComB_Beat3NoteNo.SelectedValue = in_MidiSetting.m_bBeat3NoteNo;
            ComB_Beat2NoteNo.SelectedValue = in_MidiSetting.m_bBeat2NoteNo;
            ComB_Beat1NoteNo.SelectedValue = in_MidiSetting.m_bBeat1NoteNo;
        }

        /**
         * <summary>
         * MIDI設定データ読み込み ※画面からデータを読み込む
         * </summary>
         */
        private void readUIMidiSetting(MIDISetting in_MidiSetting) {
            // Each combo box must have a selection, because SelectedItem is unboxed as a key/value
            // pair. The int key is narrowed to a byte.
            in_MidiSetting.m_bMIDIChannel =
                (byte)((KeyValuePair<int , string>)ComB_MidiChannel.SelectedItem).Key;
            in_MidiSetting.m_bBeat4NoteNo =
                (byte)((KeyValuePair<int , string>)ComB_Beat4NoteNo.SelectedItem).Key;
            in_MidiSetting.m_bBeat3NoteNo =
                (byte)((KeyValuePair<int , string>)ComB_Beat3NoteNo.SelectedItem).Key;
            in_MidiSetting.m_bBeat2NoteNo =
                (byte)((KeyValuePair<int , string>)ComB_Beat2NoteNo.SelectedItem).Key;
            in_MidiSetting.m_bBeat1NoteNo =
                (byte)((KeyValuePair<int , string>)ComB_Beat1NoteNo.SelectedItem).Key;
        }
        /// <summary>
        /// These Win32 calls get the window's system menu and append items to it. They are used in
        /// MainWindowLoaded.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern IntPtr GetSystemMenu(IntPtr hWnd, int bRevert);

        [DllImport("user32.dll")]
        private static extern int AppendMenu(IntPtr hMenu, int uFlags, int IDNewItem
                        ,string lpNewItem);
    }
}
