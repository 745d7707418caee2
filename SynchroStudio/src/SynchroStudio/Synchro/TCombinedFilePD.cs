/*
 * Writes the whole network into one combined text file and reports the result on the main frame's
 * status line. writeFile opens the file and enters the main view's wait state. It then asks
 * WriteSection for nine sections in a fixed order and closes the file. For each section,
 * WriteSection builds a section-specific file writer on the same network, hands it this object
 * through AdoptFile and has it write its section.
 */
using System;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Synchro.Views;

using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Common;

namespace SynchroStudio.Synchro
{
    public class TCombinedFilePD : TSmartTextFilePD, IDisposable
    {
        public TCombinedFilePD(CoreNetwork a_net) : base(a_net)
        {
        }

        /// <summary>
        /// Returns false at once if OpenWrite fails, before any wait state is entered; otherwise it
        /// returns true after every section is written and the file is closed. If a section throws,
        /// the finally still leaves the wait state, the exception propagates, and Close is not
        /// reached. The null-conditional calls skip the wait state when no main view is set.
        /// </summary>
        public Boolean writeFile(String filename)
        {
            Boolean a_boolean = false;
            if (!OpenWrite(filename, filename))
            {
                a_boolean = false;
                return a_boolean;
            }
            CommonInterfacesInit.MainView?.EnterWaitState();
            try
            {
                // These calls set the order in which sections appear in the file: nodes first,
                // detectors last.
                WriteSection(eCombSection.comb_nodes);
                WriteSection(eCombSection.comb_links);
                WriteSection(eCombSection.comb_signals);
                WriteSection(eCombSection.comb_phases);
                WriteSection(eCombSection.comb_phases3D);
                WriteSection(eCombSection.comb_arrows);
                WriteSection(eCombSection.comb_bulbs);
                WriteSection(eCombSection.comb_lanes);
                WriteSection(eCombSection.comb_detectors);
                a_boolean = true;
                // For a filename of "net.txt", the status reads "net.txt File Written." in the
                // colour TEMP_BLUE_COLOR, converted to an int.
                SynMainFrmModel.frmSynchroMain.SetStatus(filename + " File Written.", CommonConstants.TEMP_BLUE_COLOR.ToInt());
                Close();
            }
            finally
            {
                CommonInterfacesInit.MainView?.ExitWaitState();
            }
            return a_boolean;
        }

        /// <summary>
        /// Writes one section per call with a new writer object. An enum value with no case falls
        /// through the switch and writes nothing.
        /// </summary>
        public void WriteSection(eCombSection cs)
        {
            switch (cs)
            {
                case eCombSection.comb_nodes:
                    {
                        // Every case repeats the same four steps with a different writer type:
                        // build it on net, AdoptFile(this), SetRecordNames(0, "%any%"), then
                        // WriteSection. A new section type needs a case in this pattern and a call
                        // in writeFile at the position where it should appear.
                        TNodeFilePD a_pd = new TNodeFilePD(net);
                        a_pd.AdoptFile(this);
                        a_pd.SetRecordNames(0, "%any%");
                        a_pd.WriteSection();
                        break;
                    }

                case eCombSection.comb_links:
                    {
                        TLinksFilePD a_pd = new TLinksFilePD(net);
                        a_pd.AdoptFile(this);
                        a_pd.SetRecordNames(0, "%any%");
                        a_pd.WriteSection();
                        break;
                    }

                case eCombSection.comb_signals:
                    {
                        TSignalsFilePD a_pd = new TSignalsFilePD(net);
                        a_pd.AdoptFile(this);
                        a_pd.SetRecordNames(0, "%any%");
                        a_pd.WriteSection();
                        break;
                    }

                case eCombSection.comb_phases:
                    {
                        TSAPFilePD a_pd = new TSAPFilePD(net);
                        a_pd.AdoptFile(this);
                        a_pd.SetRecordNames(0, "%any%");
                        a_pd.WriteSection();
                        break;
                    }

                case eCombSection.comb_phases3D:
                    {
                        TSAP3DFilePD a_pd = new TSAP3DFilePD(net);
                        a_pd.AdoptFile(this);
                        a_pd.SetRecordNames(0, "%any%");
                        a_pd.WriteSection();
                        break;
                    }

                case eCombSection.comb_arrows:
                    {
                        TArrowFilePD a_pd = new TArrowFilePD(net);
                        a_pd.AdoptFile(this);
                        a_pd.SetRecordNames(0, "%any%");
                        a_pd.WriteSection();
                        break;
                    }

                case eCombSection.comb_bulbs:
                    {
                        TBulbFilePD a_pd = new TBulbFilePD(net);
                        a_pd.AdoptFile(this);
                        a_pd.SetRecordNames(0, "%any%");
                        a_pd.WriteSection();
                        break;
                    }

                case eCombSection.comb_lanes:
                    {
                        TLaneFilePD a_pd = new TLaneFilePD(net);
                        a_pd.AdoptFile(this);
                        a_pd.SetRecordNames(0, "%any%");
                        a_pd.WriteSection();
                        break;
                    }

                case eCombSection.comb_detectors:
                    {
                        TDetectFilePD a_pd = new TDetectFilePD(net);
                        a_pd.AdoptFile(this);
                        a_pd.SetRecordNames(0, "%any%");
                        a_pd.WriteSection();
                        break;
                    }

                // The paths section is written only when a caller passes comb_paths directly,
                // because writeFile's sequence does not request it.
                case eCombSection.comb_paths:
                    {
                        TPathsFilePD a_pd = new TPathsFilePD(net);
                        a_pd.AdoptFile(this);
                        a_pd.SetRecordNames(0, "%any%");
                        a_pd.WriteSection();
                        break;
                    }
            }
        }
    }
}
