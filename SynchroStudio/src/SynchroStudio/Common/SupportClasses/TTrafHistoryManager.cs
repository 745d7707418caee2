/*
 * Keeps traffic simulation history as a byte stream of tagged records, each starting with a
 * one-byte type whose fixed length comes from SIM_HIST_RECORD_SIZES, with slices closed by a
 * one-byte end marker. Reading walks the current read buffer with mCurReadPointer and returns each
 * record's start index. Statistics and link info are written after the records at offsets kept in
 * THistoryInfo.
 */
using SharpDX;
using System;
using SynchroStudio.Graphics;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using static SynchroStudio.Graphics.NetManagerHelper;
using static SynchroStudioCore.Common.Constants.SimConstants;
using SynchroStudioCore.Models.V12.Simulation.Recorded;

namespace SynchroStudio.Common.SupportClasses
{
  public class TTrafHistoryManager : THistoryManager
  {
    public TTrafHistoryManager() : base() { }
    public TTrafHistoryManager(CoreProject a_project) : base(a_project)
    {
    }

    public void AddRecord(byte[] rawData, SIM_HistoryRecordType tag)
    {
      // rawData must begin with the tag byte and be at least as long as that tag's fixed size.
      AddRecord0(rawData, SimConstants.SIM_HIST_RECORD_SIZES[(byte)tag]);
    }
    public void EndSlice()
    {
      AddRecord0(new byte[] { (byte)SIM_HistoryRecordType.SIM_END_SLICE_RECORD }, 1);
    }
    /// <summary>
    /// Returns the record's start index within buffer, which is the whole read buffer, so callers
    /// read fields from that offset. A tag byte of 0 or at or above SIM_HISTORY_RECORD_TYPES_NUMBER
    /// is logged and yields null.
    /// </summary>
    public int? NextRecordPointer(ref SIM_HistoryRecordType tag, ref int id, out byte[] buffer)
    {
      PointerInBuffer();
      int? lastReadIx = mCurReadPointer;
      var tagChar = (char)mCurReadBuffer[mCurReadPointer];
      if ((byte)tagChar <= 0 || (int)tagChar >= GrapHelpUnitUnit.SIM_HISTORY_RECORD_TYPES_NUMBER)
      {
        SynchroDesktopSession.ProjectModel.ErrorLog.AddError("Error", $"Unrecognized History Record {Convert.ToString((byte)tagChar)}({tagChar})");
        lastReadIx = null;
      }

      tag = (SIM_HistoryRecordType)tagChar;
      if (tag != SIM_HistoryRecordType.SIM_END_SLICE_RECORD)
      {
        // The 16-bit id sits right after the tag byte; end-slice records have none, so id keeps
        // its previous value.
        id = BitConverter.ToInt16(mCurReadBuffer, mCurReadPointer + 1);
      }
      // Advances past the record by its fixed size, ready for the next call.
      mCurReadPointer += SimConstants.SIM_HIST_RECORD_SIZES[(byte)tag];

      buffer = mCurReadBuffer;

      return lastReadIx;
    }

    public override string FileExtension()
    {
      return ".hst";
    }
    public override void writeExtras(ref THistoryInfo histInfo)
    {
      if (!HistoryFileIsOpened())
        return;

      if (SetOf<sHistStateEnum>.FromInt32((int)histInfo.histState).Contains(sHistStateEnum.HIST_STATS))
      {
        Seek(histInfo.StatOffset);
        NetManagerHelper.gNetManager.WriteStats(mHistoryFileStream);
        // Link info starts exactly where the statistics end, so this offset is updated before it
        // is used below.
        histInfo.LinkInfoOffset = mHistoryFileStream.Position;
      }

      // Link info is written whether or not statistics were.
      Seek(histInfo.LinkInfoOffset);
      NetManagerHelper.gNetManager.WriteLinkInfos(mHistoryFileStream);

    }
    public override void ReadExtras(ref THistoryInfo histInfo, int run)
    {
      if (!HistoryFileIsOpened())
        return;

      if (SetOf<sHistStateEnum>.FromInt32((int)histInfo.histState).Contains(sHistStateEnum.HIST_STATS))
      {
        Seek(histInfo.StatOffset);
        NetManagerHelper.gNetManager.ReadStats(mHistoryFileStream, run);
      }
    }
  }
}
