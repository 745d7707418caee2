/*
 * Records simulation history to a binary file and reads it back by time slice. The file holds a
 * marshaled THistoryInfo header, then a fixed table of SLICES_MAX_NUMBER 8-byte slice offsets,
 * then record bytes that are appended through an in-memory write buffer and flushed to disk in
 * chunks. Reads come from a second buffer loaded from disk, or straight from the write buffer when
 * the bytes are still held there. OpenHistoryFile must run first: it builds the file name from the
 * project, scenario and run number, then either checks an existing file's checksum and version or
 * creates a new file. Writers set the start time and call StartSlice before each slice's
 * AddRecord0 calls, and readers position with SetReadPointer. While data is changing the header is
 * stamped with version -1, and only FlushFile (also reached through CloseHistoryFile) writes the
 * real header.
 */
using SynchroStudioCore.Models.V12.Core;
using System;
using System.Collections.Generic;
using System.IO;
using SynchroStudioCore.SimTraffic;
using System.Windows;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Common.Constants;
using SynchroStudio.SimTraffic.Views;
using SynchroStudio.SimTraffic.Models;
using SynchroStudio.SimTraffic.Helpers;
using SynchroStudio.SimTraffic.Interfaces;
using SynchroStudioCore.Models.V12.Simulation.Recorded;
using SynchroStudio.Common.SupportClasses;
using System.Runtime.InteropServices;

namespace SynchroStudio.Common.SupportClasses
{
    public class THistoryManager : IDisposable
    {
        /// <summary>
        /// Supplies the project file name used to derive the history name, and the active network
        /// whose checksum is checked on open and stored on flush.
        /// </summary>
        protected CoreProject project;
        protected string mHistoryFileName = string.Empty;
        /// <summary>
        /// Starts just past the header and the slice table. While writing, writeBufOffset +
        /// writeBufUsed stays equal to it, because AddRecord0 and WriteSpace move both sides by the
        /// same amounts.
        /// </summary>
        protected long mHistBufferOffset;            // offset in file

        /// <summary>
        /// Slice 0's time; slice i's time is this plus i * DECSECONDS_PER_SLICE.
        /// </summary>
        protected int mHistoryStartTime;             // decisecs after midnight

        protected int mHistorySlicesStored;          // how many slices are in file

        /// <summary>
        /// Holds one machine-order long per slice, giving the file offset where that slice's
        /// records begin. It is written to and read from the file as one raw block right after the
        /// header.
        /// </summary>
        protected byte[] pSliceOffsets;

        protected FileStream mHistoryFileStream;

        /// <summary>
        /// When true, MuddyHeader leaves the file alone. OpenHistoryFile sets it false only for
        /// streams opened or created with write access.
        /// </summary>
        public bool bReadOnly;

        /// <summary>
        /// True while the header on disk matches the data. The first FlushBuffer that writes new
        /// bytes clears it by calling MuddyHeader.
        /// </summary>
        protected bool bFileStable;

        /// <summary>
        /// Index of the data start inside mWriteBuffer. Nothing here sets it to anything but 0.
        /// </summary>
        protected int mWriteBufferPointer;

        protected byte[] mWriteBuffer;               // Write Buffer

        /// <summary>
        /// File offset that mWriteBuffer[0] stands for.
        /// </summary>
        protected long writeBufOffset;

        /// <summary>
        /// writeBufUsed counts the valid bytes in the write buffer. writeBufFlushed counts how many
        /// of those, from the start, are already on disk, so only the bytes from writeBufFlushed up
        /// to writeBufUsed still need writing.
        /// </summary>
        protected int writeBufUsed;

        protected int writeBufFlushed;

        /// <summary>
        /// Tells whether mCurReadPointer indexes mReadBuffer (true) or mWriteBuffer (false).
        /// </summary>
        protected bool mIsReadBufInUse;

        protected int mReadBufferPointer;

        protected byte[] mReadBuffer;                 // Read Buffer

        /// <summary>
        /// readBufOffset is the file offset held in mReadBuffer[0], and readBufUsed is the number
        /// of bytes loaded from there.
        /// </summary>
        protected long readBufOffset;

        protected int readBufUsed;

        /// <summary>
        /// Only HIST_LINKINF and HIST_STATS are kept in the header, as a byte. CloseHistoryFile
        /// keeps the file only when HIST_LINKINF is present.
        /// </summary>
        public SynchroStudioCore.Common.SupportClasses.SetOf<sHistStateEnum> mHistoryManagerState;

        /// <summary>
        /// mCurReadPointer and mCurReadBuffer together form the read cursor: an index and the
        /// buffer it points into.
        /// </summary>
        protected int mCurReadPointer;

        protected byte[] mCurReadBuffer;

        /// <summary>
        /// Reset to 0 on every successful OpenHistoryFile.
        /// </summary>
        public int mCurrentPedId;

        #region "Constructor and destructor"
        /// <summary>
        /// Allocates the slice table and both buffers once; later opens reuse them. Other fields
        /// are set to the same empty-history defaults that OpenHistoryFile and ClearHistoryManager
        /// apply.
        /// </summary>
        public THistoryManager(CoreProject a_project)
        {
            project = a_project;

            mHistoryFileStream = null;

            mHistoryFileName = string.Empty;

            mHistoryManagerState = new SynchroStudioCore.Common.SupportClasses.SetOf<sHistStateEnum>();

            bReadOnly = true;

            bFileStable = false;

            pSliceOffsets = new byte[8 * CommonConstants.SLICES_MAX_NUMBER];

            mWriteBuffer = new byte[CommonConstants.wrBufSize];

            mReadBuffer = new byte[CommonConstants.rdBufSize];


            // The first record byte goes right after the header and the table. For example, if the
            // header marshals to H bytes, data starts at H + 8 * SLICES_MAX_NUMBER.
            mHistBufferOffset = Marshal.SizeOf(typeof(THistoryInfo)) + 8 * CommonConstants.SLICES_MAX_NUMBER;

            // 252000 decisecs after midnight is 25200 seconds, which is 07:00.
            mHistoryStartTime = 252000;

            mHistorySlicesStored = 0;

            writeBufOffset = mHistBufferOffset;

            writeBufUsed = 0;

            writeBufFlushed = 0;

            mIsReadBufInUse = false;

            readBufOffset = 0;

            readBufUsed = 0;

            // Reading starts in the write buffer, at its first byte.
            mCurReadPointer = mWriteBufferPointer;     // current read buffer pointer

            mCurReadBuffer = mWriteBuffer;


        }

        /// <summary>
        /// Leaves every field at its default; project and the buffers stay null.
        /// </summary>
        public THistoryManager()
        {

        }

        #region "Helper Functions"

        /// <summary>
        /// Writes a blank header whose STVersion is -1 over the start of the file. If the program
        /// stops before FlushFile, the version check in OpenHistoryFile then fails for this file
        /// and offers to recreate it.
        /// </summary>
        private void MuddyHeader()
        {
            THistoryInfo r = new THistoryInfo();
            if ((bReadOnly) || (!HistoryFileIsOpened()))
                return;

            // The header always sits at offset 0. Whatever position the stream had before is lost,
            // so callers that write data seek again first, as FlushBuffer does.
            Seek(0);

            r.STVersion = -1;  /*never fresh*/
            mHistoryFileStream.WriteMarshalableObject(r);
            bFileStable = false;
        }

        /// <summary>
        /// Keeps the read cursor inside loaded data. When it gets within cReadAllowed bytes of the
        /// end of the read buffer, the window is moved forward. If the cursor is in the write
        /// buffer, the code only asserts that it stays below writeBufUsed.
        /// </summary>
        protected void PointerInBuffer()
        {
            long offset = 0;
            if (mIsReadBufInUse)
            {
                GrapHelpUnitUnit.Assert(SynchroDesktopSession.ProjectModel, ((mCurReadPointer >= mReadBufferPointer) && (mCurReadPointer <= (mReadBufferPointer + readBufUsed))), "Read Buffer Overflow");
                // Refill early, so a record starting near the end of the window can be read whole.
                if (mCurReadPointer >= (mReadBufferPointer + readBufUsed - CommonConstants.cReadAllowed))
                {
                    // Turns the cursor back into a file offset. For example, cursor 900 with
                    // readBufOffset 5000 gives 5900.
                    offset = mCurReadPointer - mReadBufferPointer + readBufOffset;
                    // Offsets from writeBufOffset on are held in memory. Switching to the write
                    // buffer avoids reading bytes that may not have been flushed yet.
                    if (offset >= writeBufOffset)
                    {
                        GrapHelpUnitUnit.Assert(SynchroDesktopSession.ProjectModel, (offset <= (writeBufOffset + writeBufUsed)), "Read Past End of Data");
                        mIsReadBufInUse = false;
                        mCurReadPointer = mWriteBufferPointer + (int)(offset - writeBufOffset);
                        mCurReadBuffer = mWriteBuffer;
                        return;
                    }
                    // The offset is ahead of readBufOffset here, so SetReadBuf does not step back,
                    // and the new window starts exactly at the cursor.
                    SetReadBuf(offset);
                    mCurReadPointer = mReadBufferPointer + (int)(offset - readBufOffset);
                    mCurReadBuffer = mReadBuffer;
                }
            }
            else
            {
                GrapHelpUnitUnit.Assert(SynchroDesktopSession.ProjectModel, ((mCurReadPointer >= mWriteBufferPointer) && (mCurReadPointer < (mWriteBufferPointer + writeBufUsed))), "Read past end of buffer");
            }
        }

        /// <summary>
        /// Loads rdBufSize bytes starting at offset into mReadBuffer. If the window reaches the
        /// in-memory tail, the load is cut off at the end of data.
        /// </summary>
        protected void SetReadBuf(long offset)
        {
            if (!HistoryFileIsOpened())
                return;

            GrapHelpUnitUnit.Assert(SynchroDesktopSession.ProjectModel, (offset >= 0), "Offset < 0");
            // When an active window is moved backward, it starts cRdBufIncr bytes earlier (never
            // below 0). Stepping back slice by slice then finds the preceding data already loaded.
            if ((offset < readBufOffset) && mIsReadBufInUse)
            {
                offset -= CommonConstants.cRdBufIncr;
                if (offset < 0)
                    offset = 0;
            }
            mIsReadBufInUse = true;
            readBufOffset = offset;
            readBufUsed = CommonConstants.rdBufSize;
            // The window overlaps bytes that live in the write buffer.
            if ((readBufOffset + readBufUsed) >= writeBufOffset)
            {
                GrapHelpUnitUnit.Assert(SynchroDesktopSession.ProjectModel, (offset < (writeBufOffset + writeBufUsed)), "Read Offset Set Past End");
                // Write unflushed bytes first, so that reading the file returns the current data
                // for that range.
                if ((readBufOffset + readBufUsed) > (writeBufOffset + writeBufFlushed))
                {
                    FlushBuffer();
                }
                // Cut the load off at the end of data. For example, with writeBufOffset 10000,
                // writeBufUsed 300 and readBufOffset 9800, readBufUsed becomes 500.
                if ((readBufOffset + readBufUsed) >= (writeBufOffset + writeBufUsed))
                {
                    readBufUsed = (int)(writeBufOffset + writeBufUsed) - (int)readBufOffset;
                }
                if (readBufUsed < 0)
                    readBufUsed = 0;
            }
            // Seek moves the shared stream, so a later write must seek again; FlushBuffer does
            // this.
            Seek(readBufOffset);
            mHistoryFileStream.Read(mReadBuffer, mReadBufferPointer, readBufUsed);
        }

        /// <summary>
        /// The slice's entry starts at byte slice * 8 in the table. SetOffset and GetOffset use the
        /// same BitConverter byte order.
        /// </summary>
        protected void SetOffset(int slice, long off)
        {
            Array.Copy(BitConverter.GetBytes(off), 0, pSliceOffsets, slice * 8, 8);
        }

        protected long GetOffset(int slice)
        {
            return BitConverter.ToInt64(pSliceOffsets, slice * 8);
        }

        /// <summary>
        /// Called before each append. Once the write buffer is within cWrBufLeft bytes of full, it
        /// is flushed and only its tail is kept at the front, so recent records can still be read
        /// from memory.
        /// </summary>
        protected void WriteSpace()
        {
            int bytes_to_move = 0;
            GrapHelpUnitUnit.Assert(SynchroDesktopSession.ProjectModel, (writeBufUsed <= CommonConstants.wrBufSize), "Write Buffer Overflow");
            if (writeBufUsed >= (CommonConstants.wrBufSize - CommonConstants.cWrBufLeft))
            {
                FlushBuffer();
                // Everything before this index is dropped from memory. The remaining writeBufUsed
                // - bytes_to_move bytes are moved to index 0.
                bytes_to_move = CommonConstants.wrBufSize - CommonConstants.cWrBufIncr;
                Array.Copy(mWriteBuffer, bytes_to_move, mWriteBuffer, 0, writeBufUsed - bytes_to_move);

                // Move the file offset, flushed count and used count by the same amount, so the
                // buffer still maps to the same file bytes and the end-of-data invariant holds.
                writeBufOffset += bytes_to_move;
                writeBufFlushed -= bytes_to_move;
                writeBufUsed -= bytes_to_move;
            }
        }

        /// <summary>
        /// Writes only the unwritten part of the buffer, at its own file position. A stream that is
        /// not open makes this a no-op.
        /// </summary>
        protected void FlushBuffer()
        {
            int delta = 0;
            if (!HistoryFileIsOpened())
                return;
            if (writeBufUsed > writeBufFlushed)
            {
                Seek(writeBufOffset + writeBufFlushed);
                delta = writeBufUsed - writeBufFlushed;
                mHistoryFileStream.Write(mWriteBuffer, mWriteBufferPointer + writeBufFlushed, delta);
                writeBufFlushed = writeBufUsed;

                // New bytes now differ from what the header describes, so the header is marked
                // invalid until the next FlushFile.
                if (bFileStable)
                    MuddyHeader();
            }
        }

        protected void Seek(long offset)
        {
            mHistoryFileStream.Seek(offset, SeekOrigin.Begin);
        }
        #endregion

        #region "Idisposeable Support "
        private bool disposedValue; // To detect redundant calls

        /// <summary>
        /// Closes the file through CloseHistoryFile, which may keep or delete it, and drops the
        /// slice table. Runs only once.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    if (HistoryFileIsOpened())
                        CloseHistoryFile();
                    pSliceOffsets = null;
                    mWriteBufferPointer = 0;
                    mReadBufferPointer = 0;
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
        #endregion

        #region " Exported Functions from the Unit"

        /// <summary>
        /// Opens or creates the history file for the current project, scenario and run. It throws
        /// SimHistoryLoadException when the user declines recovery or every attempt to create a
        /// file fails. Declining to recreate a bad file also throws; accepting deletes it and falls
        /// through to creation. On success the write position is the end of the stored data, or
        /// just after the slice table for a new file.
        /// </summary>
        public bool OpenHistoryFile(SIM_FileMode mode, string fname = "", int any_number = 0)
        {
            THistoryInfo info = new THistoryInfo();
            string scenarioHFileName = string.Empty;
            string hFileName = string.Empty;
            if (HistoryFileIsOpened())
                CloseHistoryFile();


            // Reset to an empty history first. A failed or rejected existing file then leaves
            // nothing behind from a previous open.
            mHistoryManagerState = new SynchroStudioCore.Common.SupportClasses.SetOf<sHistStateEnum>();
            bReadOnly = true;
            bFileStable = false;

            mHistBufferOffset = Marshal.SizeOf(typeof(THistoryInfo)) + (Marshal.SizeOf(typeof(long))) * CommonConstants.SLICES_MAX_NUMBER;
            mHistoryStartTime = 252000;
            mHistorySlicesStored = 0;
            writeBufOffset = mHistBufferOffset;
            writeBufUsed = 0;
            writeBufFlushed = 0;
            mIsReadBufInUse = false;
            readBufOffset = 0;
            readBufUsed = 0;
            mCurReadPointer = mWriteBufferPointer;
            mCurReadBuffer = mWriteBuffer;

            // Without a project file name there is no base for the history name.
            if (project.FileName == string.Empty)
                throw new SimHistoryLoadException("No network file is opened");


            // An explicit name has its extension stripped; FileExtension() is added back below.
            // Otherwise the base is the project file with "-" and the scenario name appended.
            if (fname != string.Empty)
            {
                hFileName = fname;
                hFileName = hFileName.ChangeFileExt(string.Empty);
            }
            else
            {
                hFileName = MakeScenarioFileName(Convert.ToString(project.FileName));
            }

            if (hFileName == string.Empty)
            {
                MessageBox.Show("No history file name to read or write", "SimTraffic", MessageBoxButton.OK, MessageBoxImage.Hand);
                throw new SimHistoryLoadException("No history file name to read or write");
            }
            // In multi-run recording the current run index is appended unless the name already
            // ends with that run number. Otherwise the plain name is used, since run 0 adds no run
            // key.
            if (SimSchedulerModel.gScheduler.bRecordingMultiple && GetRunNumber(hFileName) != Convert.ToString(SimSchedulerModel.gScheduler.mCurRunIndex))
            {
                hFileName = MakeHistoryFileName(hFileName, SimSchedulerModel.gScheduler.mCurRunIndex, false);
            }
            else
            {
                hFileName = MakeHistoryFileName(hFileName, 0, false);
            }

            // A missing file falls to the create step below and flags a reseed with srNoFile.
            if (File.Exists(hFileName))
            {
                if (mode == SIM_FileMode.SIM_READ_FILE)
                {
                    try
                    {
                        // Read mode allows others to keep writing the file. It reads the header
                        // and then the slice table, in file order.
                        mHistoryFileStream = new FileStream(hFileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                        mHistoryFileName = hFileName;
                        bReadOnly = true;

                        info =  mHistoryFileStream.ReadMarshalableObject<THistoryInfo>();

                        // The table is read straight after the header, which matches the order
                        // FlushFile writes them in.
                        mHistoryFileStream.Read(pSliceOffsets, 0, CommonConstants.SLICES_MAX_NUMBER * Marshal.SizeOf(typeof(long)));

                    }
                    catch (Exception e)
                    {
                        if (mHistoryFileStream != null)
                        {
                            mHistoryFileStream.Flush();
                            mHistoryFileStream.Close();

                            mHistoryFileStream = null;
                        }
                        mHistoryFileName = string.Empty;
                        bReadOnly = true;
                        MessageBox.Show("Failure to read the history file\n\n" + hFileName + "\n\n", "SimTraffic", MessageBoxButton.OK, MessageBoxImage.Hand);

                        throw new SimHistoryLoadException("Failure to read the simulation", e, mode);
                    }
                }
                else
                {
                    try
                    {
                        // Write mode takes the file exclusively. If this fails, the user may
                        // delete the file and let it be recreated empty.
                        mHistoryFileStream = new FileStream(hFileName, FileMode.Open, FileAccess.ReadWrite, FileShare.None);
                        mHistoryFileName = hFileName;
                        bReadOnly = false;


                        info = mHistoryFileStream.ReadMarshalableObject<THistoryInfo>();

                        mHistoryFileStream.Read(pSliceOffsets, 0, CommonConstants.SLICES_MAX_NUMBER * Marshal.SizeOf(typeof(long)));


                    }
                    catch (Exception e)
                    {
                        if (mHistoryFileStream != null)
                        {
                            mHistoryFileStream.Flush();
                            mHistoryFileStream.Close();
                            mHistoryFileStream = null;
                        }
                        mHistoryFileName = string.Empty;
                        bReadOnly = true;

                        if (MessageBox.Show("Failure to open the history file\n\n" + hFileName + "\n\nfor reading and writing.\n\nTry to re-create this file?", "SimTraffic", MessageBoxButton.YesNo, MessageBoxImage.Hand) == MessageBoxResult.Yes)
                        {
                            // The stream is null here, so the create step below makes a fresh
                            // file.
                            DelphiFunctions.DeleteFile(hFileName);
                            SimSchedulerModel.gScheduler.SeedReason(new SynchroStudioCore.Common.SupportClasses.SetOf<sSeedReasonsEnum>(sSeedReasonsEnum.srNoFile));

                        }
                        else
                        {
                            throw new SimHistoryLoadException("Failure to open the Simulation for writing", e, mode);
                        }
                    }
                }
            }
            else
            {
                // A missing file forces a reseed, and the create step below makes it.
                SimSchedulerModel.gScheduler.SeedReason(new SynchroStudioCore.Common.SupportClasses.SetOf<sSeedReasonsEnum>(sSeedReasonsEnum.srNoFile));
            }



            // Checks an opened existing file in order: empty temporary file, network checksum,
            // then format version. Only a file passing all three has its state restored.
            if (mHistoryFileStream != null) //'we have opened already
            {
                // Only names containing ".s3d" are affected. An empty file with such a name is
                // closed and left for the create step to replace.
                if (hFileName.Contains(".s3d") && mHistoryFileStream.Length <= 0)//project is 'cold' start and file is temporary
                {
                    mHistoryFileStream.Flush();
                    mHistoryFileStream.Close();
                    mHistoryFileStream = null;

                    mHistoryFileName = string.Empty;
                    bReadOnly = true;
                }


                else if (!((SimNetwork)project.ActiveNetwork).ValidCheckSum(info.netChkSum))
                {
                    // Header checksum does not match the active network.
                    SimSchedulerModel.gScheduler.SeedReason(new SynchroStudioCore.Common.SupportClasses.SetOf<sSeedReasonsEnum>(sSeedReasonsEnum.srFileCheckSum));

                    mHistoryFileStream.Flush();
                    mHistoryFileStream.Close();
                    mHistoryFileStream = null;
                    mHistoryFileName = string.Empty;
                    bReadOnly = true;
                    if (MessageBox.Show("The history file \n\n" + hFileName + "\n\ndoes not correspond with the current Synchro file.\n\nTry to re-create this file?", "SimTraffic", MessageBoxButton.YesNo, MessageBoxImage.Exclamation) == MessageBoxResult.Yes)
                    {
                        DelphiFunctions.DeleteFile(hFileName);
                        SimSchedulerModel.gScheduler.SeedReason(new SynchroStudioCore.Common.SupportClasses.SetOf<sSeedReasonsEnum>(sSeedReasonsEnum.srNoFile));

                    }
                    else
                    {
                        throw new SimHistoryLoadException("History is not valid, the Synchro file has changed");
                    }
                }
                else if (info.STVersion != CommonConstants.histVersion + this.CIAdjust())
                {
                    // The expected version is histVersion plus 1 when CIAdjust reports CI active.
                    // A file written in the other mode, or one left with the MuddyHeader stamp of
                    // -1, lands here.
                    SimSchedulerModel.gScheduler.SeedReason(new SynchroStudioCore.Common.SupportClasses.SetOf<sSeedReasonsEnum>(sSeedReasonsEnum.srVersion));

                    mHistoryFileStream.Flush();
                    mHistoryFileStream.Close();
                    mHistoryFileStream = null;

                    mHistoryFileName = string.Empty;
                    bReadOnly = true;
                    if (MessageBox.Show("The history file version is not compatible with this Synchro version. \n\n" + hFileName + "\n\nWould you like to re-create it?", "SimTraffic", MessageBoxButton.YesNo, MessageBoxImage.Exclamation) == MessageBoxResult.Yes)
                    {
                        DelphiFunctions.DeleteFile(hFileName);
                        SimSchedulerModel.gScheduler.SeedReason(new SynchroStudioCore.Common.SupportClasses.SetOf<sSeedReasonsEnum>(sSeedReasonsEnum.srNoFile));
                    }
                    else
                    {
                        throw new SimHistoryLoadException("The history file version is not compatible with this Synchro version.");
                    }
                }
                else
                {
                    // Restore where data ends, the start time, the slice count and the stored
                    // state flags. The write buffer then starts empty at the end of data, so new
                    // records append there.
                    mHistBufferOffset = info.mHistoryBytesUsed;
                    mHistoryStartTime = info.mHistInfoStartTime;
                    mHistorySlicesStored = info.slicesStored;
                    mHistoryManagerState = SynchroStudioCore.Common.SupportClasses.SetOf<sHistStateEnum>.FromInt32((int)info.histState);
                    // Lets subclasses read their own header fields, using the run number passed
                    // in.
                    ReadExtras(ref info, any_number);
                    writeBufOffset = mHistBufferOffset;
                    writeBufFlushed = 0;
                    writeBufUsed = 0;
                    bFileStable = true;
                }

            }

            // Reached for a missing file or one deleted above. FileMode.Create empties any file
            // left at this path.
            if (mHistoryFileStream == null)
            {
                try // create history file 
                {
                    try
                    {
                        mHistoryFileStream = new FileStream(hFileName, FileMode.Create, FileAccess.ReadWrite, FileShare.None);
                    }
                    catch (Exception ex)
                    {
                        // An exception here is shown and swallowed. The stream stays null, so the
                        // temporary-folder attempt below runs.
                        MessageBox.Show(ex.GetType().Name + " error raised, with message : " + ex.Message);
                    }
                    mHistoryFileName = hFileName;
                    bReadOnly = false;
                }
                catch (Exception e)
                {
                    mHistoryFileStream = null;
                    mHistoryFileName = string.Empty;
                    bReadOnly = true;
                    if (MessageBox.Show("Failure to create the history file \n\n" + hFileName + "\n\nTry to save the simulation to a temorary file to use during the current session?", "SimTraffic", MessageBoxButton.YesNo, MessageBoxImage.Hand) != MessageBoxResult.Yes)
                    {
                        throw new SimHistoryLoadException("Failure to create the simulation", e);
                    }
                }
            }


            if (mHistoryFileStream == null)
            {
                // Falls back to the same file name in the user's temp folder.
                hFileName = Path.GetTempPath() + Path.GetFileName(hFileName);

                try
                {
                    mHistoryFileStream = new FileStream(hFileName, FileMode.Create, FileAccess.ReadWrite, FileShare.None);
                    mHistoryFileName = hFileName;
                    bReadOnly = false;
                    SimSchedulerModel.gScheduler.SeedReason(new SynchroStudioCore.Common.SupportClasses.SetOf<sSeedReasonsEnum>(sSeedReasonsEnum.srNoFile));
                }
                catch (Exception e)
                {
                    if (mHistoryFileStream != null)
                    {
                        mHistoryFileStream.Flush();
                        mHistoryFileStream.Close();
                        mHistoryFileStream = null;
                    }
                    mHistoryFileName = string.Empty;
                    bReadOnly = true;
                    MessageBox.Show("Failure to create the temporary history file \n\n" + hFileName + "\n\nto use during the current session.", "SimTraffic", MessageBoxButton.OK, MessageBoxImage.Hand);
                    throw new SimHistoryLoadException("Failure to create the temporary simulation", e);
                }
            }
            // A newly created file, or one opened for writing, gets an invalid header right away.
            // It becomes valid only through FlushFile.
            if (!bFileStable)
                MuddyHeader();

            mCurrentPedId = 0;
            return true;
        }


        /// <summary>
        /// Keeps the file with a fresh header, or deletes it. A file is deleted when its extension
        /// is not FileExtension(), when HIST_LINKINF is not set, or, for T3dHistoryManager, when
        /// fewer than 2 slices exist. Both the flush and the delete run only while
        /// NotAllowedForVersionMessage(false) returns false.
        /// </summary>
        public void CloseHistoryFile()
        {

            bool okToWriteHist = false;


            if (!HistoryFileIsOpened())
                return;

            okToWriteHist = true;


            // The comparison is case-insensitive on the file's side, so FileExtension() is
            // expected in lower case.
            if (System.IO.Path.GetExtension(mHistoryFileName).ToLower() != FileExtension())
            {
                okToWriteHist = false;
            }

            else
            {
                // The intersection of the state with {HIST_LINKINF} equals {HIST_LINKINF} only
                // when that flag is set.
                if ((mHistoryManagerState * (new SynchroStudioCore.Common.SupportClasses.SetOf<sHistStateEnum>(new sHistStateEnum[] { sHistStateEnum.HIST_LINKINF })) == ((new SynchroStudioCore.Common.SupportClasses.SetOf<sHistStateEnum>(new sHistStateEnum[] { sHistStateEnum.HIST_LINKINF })))) == false)
                {
                    okToWriteHist = false;
                }
            }


            if (this is T3dHistoryManager && mHistorySlicesStored < 2)
            {
                okToWriteHist = false;
            }

            if (okToWriteHist == true)
            {
                // FlushFile runs before Close, while the stream is still open.
                if (!CommonLicensingUnit.NotAllowedForVersionMessage(false))
                    FlushFile();
            }
            mHistoryFileStream.Close();
            mHistoryFileStream = null;
            // Deleting comes after Close, since the file cannot be deleted while this stream holds
            // it.
            if (okToWriteHist == false)
            {
                if (!CommonLicensingUnit.NotAllowedForVersionMessage(false))
                    DelphiFunctions.DeleteFile(mHistoryFileName);
            }
            mHistoryFileName = string.Empty;

        }

        /// <summary>
        /// Reopens the current file in the requested mode, reusing its stored name. Errors are
        /// passed to SimMainHelper.ProcessHistoryException and not rethrown.
        /// </summary>
        public void SwitchHistToReadOnlyMode(bool a_bReadOnly)
        {
            string file_name = string.Empty;

            file_name = mHistoryFileName;

            if (file_name == string.Empty)
                return;

            // Same mode and still open means nothing to do. Same mode but closed falls through and
            // reopens the file.
            if (a_bReadOnly == bReadOnly)
            {
                if (HistoryFileIsOpened())
                    return;
            }

            // Closing may delete the file (see CloseHistoryFile), and the reopen then creates it
            // anew.
            CloseHistoryFile();
            try
            {
                if (a_bReadOnly)
                {
                    OpenHistoryFile(SIM_FileMode.SIM_READ_FILE, file_name);
                }
                else
                {
                    OpenHistoryFile(SIM_FileMode.SIM_WRITE_FILE, file_name);
                }

            }
            catch (SimHistoryLoadException e)
            {
                SimMainHelper.ProcessHistoryException(e);
            }
        }
        /// <summary>
        /// Writes pending records, then the header, the slice table and any subclass extras. Skips
        /// the header when it is already current.
        /// </summary>
        public void FlushFile()
        {
            THistoryInfo r = new THistoryInfo();
            if (!HistoryFileIsOpened())
                return;


            FlushBuffer();
            if (!bFileStable)
            {
                r.mHistoryBytesUsed = mHistBufferOffset;
                r.mHistInfoStartTime = mHistoryStartTime;
                r.slicesStored = mHistorySlicesStored;
                // Only these two flags are kept in the stored byte.
                r.histState = (mHistoryManagerState * new SynchroStudioCore.Common.SupportClasses.SetOf<sHistStateEnum>(new sHistStateEnum[] { sHistStateEnum.HIST_LINKINF, sHistStateEnum.HIST_STATS })).ToByte();


                // Stores the network checksum that OpenHistoryFile later checks against with
                // ValidCheckSum.
                r.netChkSum = ((SimNetwork)project.ActiveNetwork).seedChkSum;
                r.STVersion = CommonConstants.histVersion + CIAdjust();
                r.StatOffset = mHistBufferOffset;
                r.LinkInfoOffset = mHistBufferOffset;

                // Writes the header, then the slice table, which ends at the first record offset;
                // writeExtras writes from there.
                Seek(0);

                mHistoryFileStream.WriteMarshalableObject(r);
                mHistoryFileStream.Write(pSliceOffsets, 0, pSliceOffsets.Length);
                // Takes r by ref, so a subclass can fill header fields while writing its extras.
                writeExtras(ref r);
                bFileStable = true;
                // The header is written a second time so that any changes writeExtras made to r
                // reach the file.
                Seek(0);
                mHistoryFileStream.WriteMarshalableObject(r);
            }

        }


        /// <summary>
        /// Returns 1 when the scheduler reports CI active, otherwise 0. Files written in the two
        /// modes therefore carry different version numbers.
        /// </summary>
        public int CIAdjust()
        {
            int result = 0;
            result = 0;
            if (SimSchedulerModel.gScheduler.IsCIActive())
                result = 1;
            return result;

        }

        public string HistoryFileName()
        {
            string result = string.Empty;
            result = mHistoryFileName;
            return result;
        }

        public bool HistoryFileIsOpened()
        {
            bool result = false;
            if (mHistoryFileStream != null)
                result = true;
            else
                result = false;
            return result;
        }


        /// <summary>
        /// Lists the multi-run files of the current project and scenario, and deletes them if the
        /// user confirms the dialog. Names whose run part is not a number are skipped.
        /// </summary>
        public void DeleteMultiRunFiles()
        {
            string file_name = string.Empty;
            string hFileName = string.Empty;
            string fname = string.Empty;
            string aFileName = string.Empty;

            int pos_length = 0;
            bool file_found = false;
            int run_number = 0;


            if (project.FileName == string.Empty)
                return;

            hFileName = MakeScenarioFileName(project.FileName.ChangeFileExt(string.Empty));


            if (hFileName == string.Empty)
                return;

            // The length of the base file name, used to cut each match down to its run digits.
            pos_length = Path.GetFileName(hFileName).Length;

            // The filter is the base name, then RUN_KEY, then any text, then ".hst".
            var (directoryPath, filter) = FileOperationsUnit.SplitPath(hFileName + SimConstants.RUN_KEY + "*.hst");

             TMultiRunFileList MultiRunFileListForm = ((ISimMainSubView)CommonInterfacesInit.MainView).HMFileListDialog();

            foreach (string s in Directory.EnumerateFiles(directoryPath, filter))
            {
                file_found = true;
                file_name = Path.GetFileName(s).ChangeFileExt(string.Empty);
                // For example, a base of "Net-A" and a file named "Net-A" + RUN_KEY + "3" leaves
                // "3".
                file_name = file_name.Remove(0, pos_length + SimConstants.RUN_KEY.Length);

                if (file_name != string.Empty)
                {
                    try
                    {
                        // Non-numeric run parts throw here and are skipped by the empty catch.
                        run_number = Convert.ToInt32(file_name);
                        aFileName = this.MakeHistoryFileName(hFileName, run_number, false);

                        MultiRunFileListForm.MultiRunsFileListBox.Items.Add(Path.GetFileName(aFileName));
                    }
                    catch (Exception)
                    { }
                }
            }

            if (file_found)
            {

                // The folder is listed again, so files that appeared while the dialog was open are
                // deleted too.
                if (MultiRunFileListForm.ShowDialog() == true)
                {
                    try
                    {
                        foreach (string s in Directory.EnumerateFiles(directoryPath, filter))
                        {
                            file_name = Path.GetFileName(s).ChangeFileExt(string.Empty);
                            file_name = file_name.Remove(0, pos_length + SimConstants.RUN_KEY.Length);

                        if (file_name != string.Empty)
                            {
                                try
                                {
                                    run_number = Convert.ToInt32(file_name);
                                    aFileName = this.MakeHistoryFileName(hFileName, run_number, false);
                                    DelphiFunctions.DeleteFile(aFileName);
                                }
                                catch (Exception)
                                { }
                            }
                        }
                    }
                    catch (Exception)
                    { return; }
                }
            }
        }

        /// <summary>
        /// Closes the file and resets all offsets, counters and the state to an empty history in
        /// read-only mode. With eraseHistoryFileData set, the header is stamped invalid before
        /// closing.
        /// </summary>
        public void ClearHistoryManager(bool eraseHistoryFileData)
        {
            if (eraseHistoryFileData)
                MuddyHeader();

            CloseHistoryFile();
            mHistBufferOffset = Marshal.SizeOf(typeof(THistoryInfo)) + (Marshal.SizeOf(typeof(long))) * CommonConstants.SLICES_MAX_NUMBER;
            mHistoryStartTime = 252000;
            mHistorySlicesStored = 0;
            writeBufOffset = mHistBufferOffset;
            writeBufUsed = 0;
            writeBufFlushed = 0;
            mIsReadBufInUse = false;
            readBufOffset = 0;
            readBufUsed = 0;
            mCurReadPointer = mWriteBufferPointer;
            mCurReadBuffer = mWriteBuffer;
            mHistoryManagerState = new SynchroStudioCore.Common.SupportClasses.SetOf<sHistStateEnum>();
            bReadOnly = true;
        }

        public void SetStartTime(int t)
        {
            mHistoryStartTime = t;
        }

        /// <summary>
        /// Records the current end of data as the new slice's first byte. Slices must be started in
        /// time order, because time maps to slice id by position alone.
        /// </summary>
        public void StartSlice()
        {
            GrapHelpUnitUnit.Assert(SynchroDesktopSession.ProjectModel, (mHistorySlicesStored < CommonConstants.SLICES_MAX_NUMBER), "Too many time slices");
            SetOffset(mHistorySlicesStored, mHistBufferOffset);
            mHistorySlicesStored++;
        }

        /// <summary>
        /// Appends len bytes from the start of rawData and moves the end of data by the same
        /// amount.
        /// </summary>
        public void AddRecord0(byte[] rawData, int len)
        {
            WriteSpace();
            Array.Copy(rawData, 0, mWriteBuffer, writeBufUsed, len);
            writeBufUsed += len;
            mHistBufferOffset += len;
        }

        /// <summary>
        /// Keeps the slices up to and including the one holding time t, and moves the end of data
        /// back to the first dropped slice. The file is not shortened; later writes overwrite it.
        /// </summary>
        public void Truncate(int t)
        {
            int slice = 0;
            FlushBuffer();
            if (mHistorySlicesStored == 0)
                return;

            GrapHelpUnitUnit.Assert(SynchroDesktopSession.ProjectModel, ((t >= HistoryStartTime()) && (t <= LastSliceTime())), "Truncate time out of range");

            // For example, with 10 slices stored and t inside slice 3, slice becomes 4: slices 4
            // to 9 are dropped and 4 remain.
            slice = SliceIdByTime(t) + 1;

            if (slice < mHistorySlicesStored)
            {
                mHistBufferOffset = GetOffset(slice);
                mHistorySlicesStored = slice;
            }
            // The write buffer restarts empty at the new end, and the read buffer is dropped
            // because it may hold discarded bytes.
            writeBufOffset = mHistBufferOffset;
            writeBufUsed = 0;
            writeBufFlushed = 0;
            mIsReadBufInUse = false;
        }

        public int HistoryStartTime()
        {
            return mHistoryStartTime;
        }

        /// <summary>
        /// Time of the last stored slice. With no slices this gives one slice length before the
        /// start.
        /// </summary>
        public int LastSliceTime()
        {
            return mHistoryStartTime + (mHistorySlicesStored - 1) * CommonConstants.DECSECONDS_PER_SLICE;
        }

        public int GetNumSlices()
        {
            return mHistorySlicesStored;
        }

        /// <summary>
        /// Clamps to the stored range. For example, with P decisecs per slice, a time of start +
        /// 2.5P gives 2, a time before the start gives 0, and a time past the end gives the last
        /// slice.
        /// </summary>
        public int SliceIdByTime(int slice_time)
        {
            int result;
            result = 0;
            if (mHistorySlicesStored == 0)
                return result;
            if (slice_time < mHistoryStartTime)
                slice_time = mHistoryStartTime;
            result = (slice_time - mHistoryStartTime) / CommonConstants.DECSECONDS_PER_SLICE;
            if (result >= mHistorySlicesStored)
                result = mHistorySlicesStored - 1;
            return result;
        }

        /// <summary>
        /// Negative ids are treated as 0, and an empty history returns the start time.
        /// </summary>
        public int SliceTimeById(int slice_id)
        {
            if (slice_id < 0)
                slice_id = 0;
            if (mHistorySlicesStored == 0)
                slice_id = 0;
            else if (slice_id > mHistorySlicesStored)
                slice_id = mHistorySlicesStored - 1;
            return mHistoryStartTime + slice_id * CommonConstants.DECSECONDS_PER_SLICE;
        }

        /// <summary>
        /// Points the read cursor at the first record of the slice containing nTime. The write
        /// buffer is used when it holds that offset, otherwise the read buffer is reused or
        /// reloaded.
        /// </summary>
        public void SetReadPointer(int nTime)
        {
            int slice = 0;
            long offset=0;
            GrapHelpUnitUnit.Assert(SynchroDesktopSession.ProjectModel, ((nTime >= HistoryStartTime()) && (nTime <= LastSliceTime())), "Time out of range");
            slice = SliceIdByTime(nTime);
            offset = GetOffset(slice);

            // Data still in memory is read from there without touching the file.
            if ((offset >= writeBufOffset) && (offset < (writeBufOffset + writeBufUsed)))
            {
                mCurReadPointer = mWriteBufferPointer + (int)(offset - writeBufOffset);
                mCurReadBuffer = mWriteBuffer;
                mIsReadBufInUse = false;
                return;
            }
            // The read buffer is reused only if it is active and the offset lies inside it with
            // cReadAllowed bytes to spare; otherwise it is reloaded.
            if ((!mIsReadBufInUse) || (offset < readBufOffset) || (offset >= (readBufOffset + readBufUsed - CommonConstants.cReadAllowed)))
            {
                SetReadBuf(offset);
            }
            mCurReadPointer = mReadBufferPointer + (int)(offset - readBufOffset);
            mCurReadBuffer = mReadBuffer;
        }
        #endregion

        #region "Virtual Functions - local implementations first, remote second"

        /// <summary>
        /// Subclasses override this to use another extension. It is used in MakeHistoryFileName and
        /// in the extension check in CloseHistoryFile.
        /// </summary>
        public virtual string FileExtension()
        {
            return ".hst";
        }

        /// <summary>
        /// Hook called by FlushFile after the slice table is written; this base version writes
        /// nothing.
        /// </summary>
        public virtual void writeExtras(ref THistoryInfo histInfo)
        {

        }
        /// <summary>
        /// Hook called by OpenHistoryFile after a valid header is read; run is the number passed to
        /// OpenHistoryFile.
        /// </summary>
        public virtual void ReadExtras(ref THistoryInfo histInfo, int run)
        { }




        #endregion

        #region "Non Virtual Functions - local implementations only"
        /// <summary>
        /// Builds the name as the base, then RUN_KEY and the run number when run_number is not 0,
        /// then FileExtension(). For example, "Net-A" with run 2 gives "Net-A" + RUN_KEY + "2" +
        /// FileExtension().
        /// </summary>
        public string MakeHistoryFileName(string file_name, int run_number=0, bool changeExtension = true)
        {
            string result = string.Empty;

            if (file_name == string.Empty)
                return result;

            if (changeExtension)
                file_name = file_name.ChangeFileExt(string.Empty);

            if (run_number != 0)
            {
                result = file_name + SimConstants.RUN_KEY + Convert.ToString(run_number) + FileExtension();
            }
            else
            {
                result = file_name + FileExtension();
            }
            return result;
        }


        /// <summary>
        /// Strips the extension and appends "-" plus the scenario name, but only when a main view
        /// is set.
        /// </summary>
        public string MakeScenarioFileName(string fileName)
        {
            fileName = fileName.ChangeFileExt(string.Empty);
            string scenarioHFileName = fileName;
            string fullScenName = SynchroDesktopSession.ProjectModel.CurrentNet.networkScenario.ScenarioName;
            if (CommonInterfacesInit.MainView != null)
                scenarioHFileName = scenarioHFileName + "-" + fullScenName;

            return scenarioHFileName;
        }

        #endregion
        #region Unknown

        /// <summary>
        /// Returns the text after the last RUN_KEY in the name without its extension, or an empty
        /// string when there is no key. Uses mHistoryFileName when no name is given.
        /// </summary>
        public string GetRunNumber(string file_name = "")
        {
            string result = string.Empty;
            string hFileName = string.Empty;
            if (file_name != string.Empty)
                hFileName = file_name;
            else
                hFileName = mHistoryFileName;

            hFileName = hFileName.ChangeFileExt(string.Empty);
            if ((hFileName.IndexOf(SimConstants.RUN_KEY) + 1) == 0)
            {
                result = string.Empty;
            }
            else
            {
                do
                {
                    // Removes everything up to and including the next RUN_KEY. The loop repeats
                    // until no key remains, so only the text after the last key is left.
                    hFileName = hFileName.Remove(0, hFileName.IndexOf(SimConstants.RUN_KEY) + 1 + SimConstants.RUN_KEY.Length - 1);
                } while (hFileName.IndexOf(SimConstants.RUN_KEY) + 1 > 0);
                result = hFileName;
            }
            return result;
        }
        #endregion



    }





}
