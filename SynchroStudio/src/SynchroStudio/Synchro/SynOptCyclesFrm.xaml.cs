/*
 * Collects the settings for a sweep over signal cycle lengths, keeps them in the current user's
 * registry under a "CycleOpt60" subkey, and runs the sweep on the network passed to Show. Show
 * loads the saved settings and opens the window modally. ManualBtnClick checks the timing-file
 * options, then calls SaveCtls, which copies the controls into the fields, before calling
 * OptimizeCycles, which reads those fields. For each cycle length, OptimizeCycles restores a
 * snapshot of the network's timing plans, sets splits, cycles and offsets (through
 * OptimizeOffsets), and stores the resulting plan and MOE data. Afterwards it restores the
 * snapshot and passes the results either to a selection window or to findCycle. The progress
 * window runs on another thread, so every access to it goes through its Dispatcher.
 */
using AdditionalClasses;
using CommonConstants;
using CommonExceptionsUnit;

using ErrorLogFrm;
using GrapHelpUnit;
using modelScenarioManager;
using Newtonsoft.Json;
using Synchro.Models.V12.Network;
using SynchroStudio.Models.V12.Core;
using SynCustMessageUnit;
using SynCyclesFrm;
using SYNERGYLib;
using SynErrorMemoFrm;
using SynMainViewInterface;
using SynMOECalcUnit;
using SynNetworkSUnit;
using SynOptDM;
using SynProgressWindow;

using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Threading;

using DelphiFunctions = AdditionalClasses.DelphiFunctions;
using static ErrorLogFrm.ErrorLogFrmUnit;
using static GrapHelpUnit.GrapHelpUnitUnit;
using static SynErrorMemoFrm.SynErrorMemoFrmUnit;
using static SynOptDM.SynOptDMUnit;

namespace SynOptCyclesFrm {
  public partial class TOptCycleWnd : Window {


    /// <summary>
    /// Copied from the Sequence checkbox by SaveCtls and passed as the sequence flag to the first
    /// OptAllOffsets call in OptimizeOffsets.
    /// </summary>
    internal bool mOptCycleWndOptSequence;      // set automatically
    /// <summary>
    /// The sweep starts at the minimum and adds the increment until it passes the maximum; all
    /// three values come from the spinners in SaveCtls.
    /// </summary>
    internal int mOptCycleWndMinCyc;
    internal int mOptCycleWndMaxCyc;
    internal int mOptCycleWndIncrCyc;
    /// <summary>
    /// Index of OffsetOpts. It selects the branch in OptimizeOffsets; any value other than 0, 1 or
    /// 2 skips offset work.
    /// </summary>
    internal int mOptCycleWndOffsetDetail;    // set automatically
    /// <summary>
    /// Filled by SaveCtls from the UnCoordBox index (0, 30, 50 or 70) and passed to
    /// OptimizeZoneNodesCycles.
    /// </summary>
    internal int mAllowUnCoordFactor;
    /// <summary>
    /// Zone scope for every network call in the sweep: the chosen zone name, or "%any%" when the
    /// whole network is chosen.
    /// </summary>
    internal string mOptCycleWndCurZone = string.Empty;
    /// <summary>
    /// Set only by Show, so SaveCtls and OptimizeCycles need Show to have run first.
    /// </summary>
    internal TSNetwork mOptCycleWndNet;

    public TOptCycleWnd( )               // Constructor
    {
      InitializeComponent( );
    } // Create


    /// <summary>
    /// Sender is compared with ManualBtn: a click from that button leads to manual cycle selection,
    /// and any other sender leads to automatic selection through findCycle.
    /// </summary>
    public void ManualBtnClick( object Sender, RoutedEventArgs e ) {
      // Set Time stamp
      dmSynOpt.SetTimeStamp( );

      // Both required fields are checked only when timing output is on; a failed check puts focus
      // on the empty field and stops.
      if( dmSynOpt.WriteTiming ) {
        if( leTimingFile.Text.Trim( ) == string.Empty ) {
          MessageBox.Show( "Timing file name required." );
          leTimingFile.Focus( );
          return;
        }

        if( dmSynOpt.Plan.Trim( ) == string.Empty ) {
          MessageBox.Show( "Timing plan name required." );
          lePlan.Focus( );
          return;
        }

        // Yes deletes the old file, No keeps it and continues, and Cancel stops with the file name
        // selected.
        if( File.Exists( leTimingFile.Text ) ) {
          var lIntAnswer = MessageBox.Show( "Delete existing timing file?", "Warning", MessageBoxButton.YesNoCancel, MessageBoxImage.Warning );
          if( lIntAnswer == MessageBoxResult.Cancel ) {
            leTimingFile.SelectAll( );
            leTimingFile.Focus( );
            return;
          }
          else if( lIntAnswer == MessageBoxResult.Yes ) {
            DelphiFunctions.DeleteFile( leTimingFile.Text );
          }
        }
      }

      // SaveCtls must run before OptimizeCycles because the sweep reads the fields it fills. Any
      // exception from the sweep is raised again as critical.
      SaveCtls( );
      try {
        dmSynOpt.TimingFile = leTimingFile.Text;
        OptimizeCycles( Sender == ManualBtn );
      }
      catch( Exception ex ) {
        CommonExceptionsUnitUnit.PrepareAndRaiseException( ex.Message, "TOptCycleWnd.ManualBtnClick",
          TExceptionLevel.elCritical, "Main" );
      }

    } // ManualBtnClick


    /// <summary>
    /// Choosing a weighting mode other than the reference phase clears the reference value.
    /// </summary>
    public void optNoWeightClick( object Sender, RoutedEventArgs e ) {
      edtRefPhase.Text = string.Empty;
    } // optNoWeightClick

    public void optPhaseWeightClick( object Sender, RoutedEventArgs e ) {
      edtRefPhase.Text = string.Empty;
    }

    /// <summary>
    /// Clamps the value to the range 0.1–5 and makes sure it ends with a decimal digit. Text that
    /// does not parse becomes 0 and then "0.1". Examples: "7" becomes "5.0", "2" becomes "2.0",
    /// "2." becomes "2.0", and "1.5" is left unchanged.
    /// </summary>
    public void edtRefPhaseExit( object Sender, RoutedEventArgs e ) {
      var value = DelphiFunctions.StrToFloatDef( edtRefPhase.Text, 0 );
      if( value < 0.1 ) {
        edtRefPhase.Text = "0.1";
      }
      else if( value > 5 ) {
        edtRefPhase.Text = "5.0";
      }

      if( edtRefPhase.Text.Length == 1 ) {
        edtRefPhase.Text = edtRefPhase.Text + ".0";
      }
      else {
        if( edtRefPhase.Text.Substring( edtRefPhase.Text.Length - 1 ) == "." ) {
          edtRefPhase.Text = edtRefPhase.Text + "0";
        }
      }
    } // edtRefPhaseExit



    /// <summary>
    /// Typing a reference value implies the reference-phase mode.
    /// </summary>
    public void edtRefPhaseClick( object Sender, RoutedEventArgs e ) {
      optRefPhase.IsChecked = true;
    } // edtRefPhaseClick

    public void optRefPhaseClick( object Sender, RoutedEventArgs e ) {
      edtRefPhase.Text = "1.0";
    } // optRefPhaseClick

    /// <summary>
    /// The current text is passed in so GetTimingFile can start from it.
    /// </summary>
    public void btnBrowseClick( object Sender, RoutedEventArgs e ) {
      leTimingFile.Text = dmSynOpt.GetTimingFile( leTimingFile.Text );
    } // btnBrowseClick

    public void cbWriteTimingClick( object Sender, RoutedEventArgs e ) {
      UpdateWriteTiming( );
    } // cbWriteTimingClick

    /// <summary>
    /// Enables or disables the timing file, plan and browse controls along with the checkbox, and
    /// mirrors the checkbox into dmSynOpt.WriteTiming. The plan name is forced to "OptCycle" when
    /// timing output is on and cleared when it is off.
    /// </summary>
    void UpdateWriteTiming( ) {
      string lStrFilePath = string.Empty, lStrFileName  = string.Empty;

      leTimingFile.IsEnabled = (bool)cbWriteTiming.IsChecked;
      lePlan.IsEnabled = (bool)cbWriteTiming.IsChecked;
      btnBrowse.IsEnabled = (bool)cbWriteTiming.IsChecked;

      // GetFilename returns the path and the name through ref parameters; the text box gets the
      // two joined with nothing between them.
      dmSynOpt.GetFilename( leTimingFile.Text, "Timing", ref lStrFilePath, ref lStrFileName );
      leTimingFile.Text = lStrFilePath + lStrFileName;

      lePlan.Text = dmSynOpt.Plan;
      dmSynOpt.WriteTiming = (bool)cbWriteTiming.IsChecked;
      if( cbWriteTiming.IsChecked == true ) {
        dmSynOpt.Plan = "OptCycle";
        lePlan.Text = dmSynOpt.Plan;
      }
      else {
        dmSynOpt.Plan = string.Empty;
      }
    } // UpdateWriteTiming

    /// <summary>
    /// Hand edits to the plan name reach dmSynOpt.Plan here, and ManualBtnClick checks that value.
    /// </summary>
    public void lePlanExit( object Sender, RoutedEventArgs e ) {
      dmSynOpt.Plan = lePlan.Text;
    }  // lePlanExit

    /// <summary>
    /// Copies the control values into the fields read by the sweep and writes them under the same
    /// registry value names that Show reads back, so the next opening restores them.
    /// </summary>
    void SaveCtls( ) {
      Microsoft.Win32.RegistryKey lObjRegKey = null;

      string lstrSetting = string.Empty;

      lObjRegKey = Microsoft.Win32.Registry.CurrentUser.
          CreateSubKey( SynNetworkSUnitUnit.INISect ).
          CreateSubKey( "CycleOpt60" );

      mOptCycleWndMaxCyc = MaxCycle.OutputValue;
      mOptCycleWndMinCyc = MinCycle.OutputValue;
      mOptCycleWndIncrCyc = IncrCycle.OutputValue;
      mOptCycleWndOffsetDetail = OffsetOpts.SelectedIndex;
      mOptCycleWndOptSequence = (bool)Sequence.IsChecked;
      // Index to factor mapping: 0 gives 0, 1 gives 30, 2 gives 50, and any other index gives 70.
      // For example, index 3 gives 70.
      switch( UnCoordBox.SelectedIndex ) {
        case 0:
          mAllowUnCoordFactor = 0;
          break;
        case 1:
          mAllowUnCoordFactor = 30;
          break;
        case 2:
          mAllowUnCoordFactor = 50;
          break;
        default:
          mAllowUnCoordFactor = 70;
          break;
      }

      if( lObjRegKey == null ) {
        lObjRegKey = Microsoft.Win32.Registry.CurrentUser.
            CreateSubKey( SynNetworkSUnitUnit.INISect ).
            CreateSubKey( "CycleOpt60" );
      }

      lObjRegKey.SetValue( "MaxCyc", mOptCycleWndMaxCyc );
      lObjRegKey.SetValue( "MinCyc", mOptCycleWndMinCyc );
      lObjRegKey.SetValue( "Incr", mOptCycleWndIncrCyc );
      // The registry keeps the combo index, not the factor, because Show restores the index
      // directly.
      lObjRegKey.SetValue( "Uncoord", UnCoordBox.SelectedIndex );
      // SetValue stores a bool as its string form, which is why Show reads these values back
      // through ToString and checkIfBool.
      lObjRegKey.SetValue( "Half", (bool)HalfChk.IsChecked );
      lObjRegKey.SetValue( "Preserve", (bool)PreserveChk.IsChecked );
      lObjRegKey.SetValue( "offsets", OffsetOpts.SelectedIndex );
      lObjRegKey.SetValue( "Sequence", (bool)Sequence.IsChecked );

      // With the zone option, the window and the network both get the zone name. Otherwise the
      // window uses "%any%" and the network's current zone is cleared, which makes Show pick the
      // network option next time.
      if( ZoneRad.IsChecked == true ) {
        mOptCycleWndCurZone = ZoneList.Text;
      }
      else {
        mOptCycleWndCurZone = "%any%";
      }
      if( ZoneRad.IsChecked == true ) {
        mOptCycleWndNet.mNetworkCurZone = ZoneList.Text;
      }
      else {
        mOptCycleWndNet.mNetworkCurZone = string.Empty;
      }


      // Figure out which set of phases used to calc MOEs with
      if( optNoWeight.IsChecked == true ) {
        lObjRegKey.SetValue( "optNoWeight", Convert.ToInt32( optNoWeight.Tag ) );
      }
      else {
        lObjRegKey.SetValue( "optNoWeight", 0 );
      }

      if( optRefPhase.IsChecked == true ) {
        lObjRegKey.SetValue( "optRefPhase", Convert.ToInt32( optRefPhase.Tag ) );
      }
      else {
        lObjRegKey.SetValue( "optRefPhase", 0 );
      }

      if( optPhaseWeight.IsChecked == true ) {
        lObjRegKey.SetValue( "optPhaseWeight", Convert.ToInt32( optPhaseWeight.Tag ) );
      }
      else {
        lObjRegKey.SetValue( "optPhaseWeight", 0 );
      }

      lObjRegKey.SetValue( "edtRefPhase", edtRefPhase.Text );

      lObjRegKey = null;

    } // SaveCtls


    /// <summary>
    /// Blocks main-view UI updates, sets up dmSynOpt and the progress window, then makes two passes
    /// over the cycle lengths: one to count them and size the result arrays, and one to optimize
    /// and record each length. The finally block always restores the original plans, closes the
    /// progress window, hands over the completed results and frees them.
    /// </summary>
    void OptimizeCycles( bool bManual ) {
      TSNetwork lNetwork;
      int lIntLastIteration = 0;
      TNetNodesTimePlans lObjTemp = null;
      int lIntMaxNumOfIterations = 0, lIntIteration = 0, lIntCurCycle = 0;
      int lIntCycleLength = 0, j = 0;
      TProgressWindow lFrmProgressWindow = null;
      // Indexed by node ID up to MAX_NODE_ID; refilled by SetZoneNodesMoeTypes for each cycle
      // length and then read by OptimizeZoneNodesCycles.
      var lArrMOEs = new SIM_NodeMOEType[ MAX_NODE_ID + 1 ];
      string lstrScenMetaName = string.Empty;
      TCicleOptimizationMOEInfo[] lArrCyclesOptInfos = new TCicleOptimizationMOEInfo[ 0 ];
      TNetNodesTimePlans[] lArrTimingPlans = new TNetNodesTimePlans[ 0 ];
      bool loAbortOperation = false;

      lNetwork = mOptCycleWndNet;
      var scenarioManager = new TScenarioManager( );
      scenarioManager.Project = lNetwork.project;

      TScenarioMeta NewScenarioMeta;  // record
      lIntIteration = 0;
      lIntMaxNumOfIterations = 0;
      if( CommonConstantsUnit.MainView != null ) {
        ( CommonConstantsUnit.MainView as ISynMainView ).PreventUIUpdate = true;
      }
      try {
        // An odd increment combined with half cycles gives odd lengths, which the sweep replaces
        // by the next even value, so the user is told.
        if( ( mOptCycleWndIncrCyc & 1 ) == 1 ) {
          if( (bool)HalfChk.IsChecked ) {
            SynCustMessageUnitUnit.MessageDlgAsk( "Cycle Length Optimizer will not evaluate odd numbered cycle lengths\nwhen half cycles are allowed.", TMsgDlgType.mtInformation,
                new SetOf<TMsgDlgBtn>{ TMsgDlgBtn.mbOK},
                0, "OddHalf" );
          }
        }

        lObjTemp = new TNetNodesTimePlans( );
        // Created on its own thread, so any read or write of its properties must go through its
        // Dispatcher.
        lFrmProgressWindow = this.RunWindowInDifferentThread<TProgressWindow>( );

        ErrorLogFrmUnit.AddError( "OptCycles", "Optimizing Cycle Length." );

        // Places the error log just left of the progress window; the progress window's position
        // has to be read on its own thread.
        if( ErrLogWnd != null ) {
          var frmProgressWindowTop = 0.0;
          var frmProgressWindowLeft = 0.0;
          lFrmProgressWindow.Dispatcher.Invoke( ( ) => {
            frmProgressWindowTop = lFrmProgressWindow.Top;
            frmProgressWindowLeft = lFrmProgressWindow.Left;
          } );
          ErrLogWnd.Top = frmProgressWindowTop;
          ErrLogWnd.Left = frmProgressWindowLeft - ErrLogWnd.Width;
        }

        dmSynOpt.InOpt = true;
        // The checked radio's Tag becomes the phase choice. Only the reference-phase mode also
        // sets a weight, from the edit text times RefPhase10 of that text.
        if( optNoWeight.IsChecked == true ) {
          dmSynOpt.PhaseChoice = Convert.ToInt32( optNoWeight.Tag );
        }
        else {
          if( optRefPhase.IsChecked == true ) {
            dmSynOpt.Weight = DelphiFunctions.StrToIntDef( edtRefPhase.Text, 1 ) * RefPhase10( edtRefPhase.Text );
            dmSynOpt.PhaseChoice = Convert.ToInt32( optRefPhase.Tag );
          }
          else if( optPhaseWeight.IsChecked == true ) {
            dmSynOpt.PhaseChoice = Convert.ToInt32( optPhaseWeight.Tag );
          }
        }
        // Connect and Clear run before the timing file is created and before any cycle length is
        // evaluated.
        dmSynOpt.Connect( );
        dmSynOpt.Clear( );

        if( dmSynOpt.WriteTiming ) {
          dmSynOpt.CreateTimingFile( mOptCycleWndCurZone );
        }
        // Every pass through this loop ends with loAbortOperation set to true, both on success and
        // in the catch, so the sweep body runs at most once. This first check only stops a sweep
        // cancelled before it starts.
        loAbortOperation = lFrmProgressWindow.Dispatcher.Invoke<bool>( ( ) => {
          return lFrmProgressWindow.CheckForCancel( );
        } );
        while( !loAbortOperation ) {
          try {
            // Counting pass: it steps exactly like the main loop so the arrays match. Example: min
            // 60, max 64, increment 1, half cycles on. 60 is counted, 61 becomes 62 and the step
            // moves to 63, 63 becomes 64, then the next step reaches 65 and the loop stops, giving
            // 3 iterations. A do-while always counts at least one length, even when min exceeds
            // max.
            lIntIteration = 0;
            lIntCurCycle = mOptCycleWndMinCyc;
            do {
              lIntCycleLength = lIntCurCycle;
              // Skip odd cycle lengths if half cycles allowed and standard increment is 1
              if( ( (bool)HalfChk.IsChecked ) && (((lIntCycleLength & 1) == 1) && (mOptCycleWndIncrCyc == 1))) {
                lIntCurCycle++;
              }

              lIntIteration += 1;
              lIntCurCycle += mOptCycleWndIncrCyc;
            } while( !( lIntCurCycle > mOptCycleWndMaxCyc ) );
            lIntMaxNumOfIterations = lIntIteration;
            // One spare slot beyond the count; every slot is set to null so the cleanup in finally
            // can free them all uniformly.
            Array.Resize( ref lArrTimingPlans, lIntMaxNumOfIterations + 1 );
            Array.Resize( ref lArrCyclesOptInfos, lIntMaxNumOfIterations + 1 );
            lIntIteration = 0;
            while( lIntIteration <= lIntMaxNumOfIterations ) {
              lArrCyclesOptInfos[ lIntIteration ] = null;
              lArrTimingPlans[ lIntIteration ] = null;
              lIntIteration += 1;
            }

            // Baseline snapshot. Each cycle length restores it before changing anything, so every
            // length starts from the same plans, and finally restores it once more.
            lNetwork.SaveNetNodesTimePlans( lObjTemp );

            lIntIteration = 0;
            lIntCurCycle = mOptCycleWndMinCyc;
            do {
              loAbortOperation = lFrmProgressWindow.Dispatcher.Invoke<bool>( ( ) => {
                  return lFrmProgressWindow.CheckForCancel( );
              } );
              lIntCycleLength = lIntCurCycle;
              // With half cycles an odd length is raised by one to make it even. With increment 1
              // the counter also moves past the even value, so it is not evaluated twice.
              if( ( (bool)HalfChk.IsChecked ) && ((lIntCycleLength & 1) == 1 )) {
                lIntCycleLength += 1;
                // Advance extra increment for forced even length
                if(mOptCycleWndIncrCyc == 1 ) {
                  lIntCurCycle++;
                }
              }
              lFrmProgressWindow.Dispatcher.Invoke( ( ) => {
                lFrmProgressWindow.Title = "Optimizing cycle lengths";
                lFrmProgressWindow.Label1.Content = "Setting Splits";
                lFrmProgressWindow.Label2.Content = string.Empty;
                lFrmProgressWindow.Label3.Content = string.Empty;
                // Whole-iteration progress; the later steps add tenths: an extra 10 × count is the
                // divisor and iteration × 10 plus a step offset the dividend. Example: iteration 2
                // of 5 at offset 8 gives MulDiv(28, 100, 50) = 56.
                lFrmProgressWindow.Label4.Content = "Cycle Length = " + dStr( lIntCycleLength );
                lFrmProgressWindow.SetPercent( 0, DelphiFunctions.MulDiv( lIntIteration, 100, lIntMaxNumOfIterations ) );
              } );

              // Restores the baseline inside a transaction with no flags.
              lNetwork.BeginTrans( false );
              lNetwork.RestoreNetNodesTimePlans( lObjTemp );
              lNetwork.EndTrans( new SetOf<EFlagsEnum>() );

              loAbortOperation = lFrmProgressWindow.Dispatcher.Invoke<bool>( ( ) => {
                return lFrmProgressWindow.CheckForCancel( );
              } );
              // Control types must be updated before the MOE types are set for this length; the
              // transaction ends with efRecalc so the network is recalculated with both.
              lNetwork.BeginTrans( false );
              try {
                lNetwork.UpdateZoneNodesControlTypes( mOptCycleWndCurZone );
                lNetwork.SetZoneNodesMoeTypes( mOptCycleWndCurZone, lIntCycleLength, ref lArrMOEs );
              }
              catch( Exception e ) {
                CommonExceptionsUnitUnit.PrepareAndRaiseException( e.Message, "TOptCycleWnd.OptimizeCycles", TExceptionLevel.elCritical, "Main" );
              }
              lNetwork.EndTrans( new SetOf<EFlagsEnum>( EFlagsEnum.efRecalc ) );

              // Each cancel check overwrites loAbortOperation; only the check just before the loop
              // condition decides whether the sweep continues.
              loAbortOperation = lFrmProgressWindow.Dispatcher.Invoke<bool>( ( ) => {
                return lFrmProgressWindow.CheckForCancel( );
              } );
              lNetwork.UpdateNodeApproachesCoordFactors( mOptCycleWndCurZone );

              loAbortOperation = lFrmProgressWindow.Dispatcher.Invoke<bool>( ( ) => {
                return lFrmProgressWindow.CheckForCancel( );
              } );
              lFrmProgressWindow.Dispatcher.Invoke( ( ) => {
                lFrmProgressWindow.Label1.Content = "Finding Independents";
                lFrmProgressWindow.Label2.Content = "and Halfs.";
                lFrmProgressWindow.SetPercent( 0, DelphiFunctions.MulDiv( lIntIteration * 10 + 1, 100, 10 * lIntMaxNumOfIterations ) );
              } );
              lNetwork.OptimizeZoneNodesCycles( mOptCycleWndCurZone, lArrMOEs, mAllowUnCoordFactor, lIntCycleLength, (bool)HalfChk.IsChecked );
              loAbortOperation = lFrmProgressWindow.Dispatcher.Invoke<bool>( ( ) => {
                return lFrmProgressWindow.CheckForCancel( );
              } );

              lFrmProgressWindow.Dispatcher.Invoke( ( ) => {
                lFrmProgressWindow.Label1.Content = string.Empty;
                lFrmProgressWindow.Label1.Content = string.Empty;
                lFrmProgressWindow.SetPercent( 0, DelphiFunctions.MulDiv( lIntIteration * 10 + 2, 100, 10 * lIntMaxNumOfIterations ) );
              } );

              // A false result means a cancel was seen during offset work; calling CancelClick
              // keeps the window's cancel state set, so the next check reports it.
              if( !OptimizeOffsets( lFrmProgressWindow ) ) {
                lFrmProgressWindow.Dispatcher.Invoke( ( ) => {
                  lFrmProgressWindow.CancelClick( this, new RoutedEventArgs( ) );
                } );
              }

              lFrmProgressWindow.Dispatcher.Invoke( ( ) => {
                lFrmProgressWindow.Label1.Content = "Calculating MOEs";
                lFrmProgressWindow.Label2.Content = string.Empty;
                lFrmProgressWindow.SetPercent( 0, DelphiFunctions.MulDiv( lIntIteration * 10 + 8, 100, 10 * lIntMaxNumOfIterations ) );
              } );

              // When the preserve option is on, a new scenario is created from the network for
              // each length. Its name is the current scenario name, "-", and the cycle counter
              // formatted by dStr0 with width 3.
              if( PreserveChk.IsChecked == true ) {
                lstrScenMetaName = lNetwork.networkScenario.ScenarioName;
                lstrScenMetaName = lstrScenMetaName + "-" + dStr0( lIntCurCycle, 3 );
                NewScenarioMeta.Name = lstrScenMetaName;
                NewScenarioMeta.Description = "Created from optimize cycles.";
                NewScenarioMeta.DataDateTime = DateTime.Now;
                NewScenarioMeta.Alternative = string.Empty;
                NewScenarioMeta.TimingPlan = string.Empty;
                NewScenarioMeta.Analyst = lNetwork.networkScenario.analyst;
                scenarioManager.NewScenarioFrom( lNetwork.NetworkID, NewScenarioMeta );
              }

              loAbortOperation = lFrmProgressWindow.Dispatcher.Invoke<bool>( ( ) => {
                return lFrmProgressWindow.CheckForCancel( );
              } );
              // The plan and the MOE data use the same index, so entry i of both arrays describes
              // the same cycle length.
              lArrTimingPlans[ lIntIteration ] = new TNetNodesTimePlans( );
              lNetwork.SaveNetNodesTimePlans( lArrTimingPlans[ lIntIteration ] );

              loAbortOperation = lFrmProgressWindow.Dispatcher.Invoke<bool>( ( ) => {
                return lFrmProgressWindow.CheckForCancel( );
              } );
              lArrCyclesOptInfos[ lIntIteration ] = new TCicleOptimizationMOEInfo( );
              // Receives the cycle length times ten and fills the MOE record for the zone scope,
              // using the progress window.
              lNetwork.CalculateMOENetInfo( lArrCyclesOptInfos[ lIntIteration ], lIntCycleLength * 10, mOptCycleWndCurZone, lFrmProgressWindow );

              loAbortOperation = lFrmProgressWindow.Dispatcher.Invoke<bool>( ( ) => {
                return lFrmProgressWindow.CheckForCancel( );
              } );
              // lIntIteration counts only completed lengths, so it stays behind when an exception
              // interrupts the current length.
              lIntIteration += 1;
              lIntCurCycle += mOptCycleWndIncrCyc;
            } while( !( lIntCurCycle > mOptCycleWndMaxCyc ) && !loAbortOperation );
            // Ends the outer loop after one full sweep.
            loAbortOperation = true;
          }
          catch( Exception e ) {
            // The error is logged instead of raised, and the lengths completed so far are still
            // offered in finally.
            ErrorLogFrmUnit.AddError( "OptCycles", e.Message );
            loAbortOperation = true;
          }
        }

      }
      finally {
        if( CommonConstantsUnit.MainView != null ) {
          ( CommonConstantsUnit.MainView as ISynMainView ).PreventUIUpdate = false;
        }
        // Number of lengths fully evaluated; only these are handed on, and the spare or partial
        // slot is dropped.
        lIntLastIteration = lIntIteration;

        lNetwork.BeginTrans( false );
        lNetwork.RestoreNetNodesTimePlans( lObjTemp );
        lNetwork.EndTrans( new SetOf<EFlagsEnum>() );
        lFrmProgressWindow.Dispatcher.Invoke( () => {
          lFrmProgressWindow.Close( );
        } );
        if( lIntLastIteration > 0 ) {
          // Example: 11 completed lengths give arrays of 11 taken from the first 11 slots; the
          // references are copied, not the objects.
          TCicleOptimizationMOEInfo[] a5 = new TCicleOptimizationMOEInfo[ lIntLastIteration ];
          TNetNodesTimePlans[] a6 = new TNetNodesTimePlans[ lIntLastIteration ];

          Array.Copy( lArrCyclesOptInfos, 0, a5, 0, lIntLastIteration );
          Array.Copy( lArrTimingPlans, 0, a6, 0, lIntLastIteration );
          // Manual mode lets the user choose in TCycleSelectWnd; otherwise findCycle chooses.
          // Either returning true sets DialogResult, which closes the dialog.
          if( bManual ) {
            TCycleSelectWnd lFrmCycleSelect = new TCycleSelectWnd {
              Owner = this
            };
            if( lFrmCycleSelect.Show( lNetwork, a5, a6, lObjTemp, mOptCycleWndCurZone ) ) {
              DialogResult = true;
            }
          }
          else {
            if( findCycle( lNetwork, a5, a6, lObjTemp, mOptCycleWndCurZone ) ) {
              DialogResult = true;
            }
          }
        }

        // Frees every stored object, including those in a5 and a6, and runs only after the
        // selection step has returned.
        for( int i = 0; i < lArrCyclesOptInfos.Length && i < lArrTimingPlans.Length; i++ ) {
          DelphiFunctions.FreeAndNil( ref lArrCyclesOptInfos[ i ] );
          DelphiFunctions.FreeAndNil( ref lArrTimingPlans[ i ] );
        }
        lArrTimingPlans = null;
        lArrCyclesOptInfos = null;

        if( lObjTemp != null ) {
          DelphiFunctions.FreeAndNil( ref lObjTemp );
        }


        // Brings the error log forward so messages from the sweep are visible.
        if( ErrLogWnd != null ) {
          ErrLogWnd.Activate( );
        }

        // Released only when timing output was on, matching CreateTimingFile before the sweep.
        if( dmSynOpt.WriteTiming ) {
          dmSynOpt.FreeTimingFile( );
        }
        dmSynOpt.InOpt = false;
      }
    } // OptimizeCycles

    /// <summary>
    /// Automatic selection. findCycle2 fills an array sized by node ID, and its first entries, as
    /// many as cycles_opt_infos[0].mCicleOptimizeZonesNumber, go to UpdatePlans. The caller passes
    /// at least one result, so index 0 exists. When ImprovementOpt returns true, the error memo
    /// window gets focus; the return value is UpdatePlans' result.
    /// </summary>
    bool findCycle( TSNetwork net, TCicleOptimizationMOEInfo[] cycles_opt_infos, TNetNodesTimePlans[] a_plans, TNetNodesTimePlans a_orig, string zones_scope ) {
      var optimum_cycle_length_offets = new int[ MAX_NODE_ID + 1 ];

      net.findCycle2( cycles_opt_infos,
          ref optimum_cycle_length_offets, zones_scope );

      bool lPlansUpdated = net.UpdatePlans( optimum_cycle_length_offets.Take( cycles_opt_infos[ 0 ].mCicleOptimizeZonesNumber ).ToArray( ), cycles_opt_infos, a_plans, zones_scope );
      if( net.ImprovementOpt( null, zones_scope, true ) ) {
        ErrorMemoWnd.Focus( );
      }
      return lPlansUpdated;
    }

    /// <summary>
    /// Runs the offset steps chosen by mOptCycleWndOffsetDetail, with a cancel check after each
    /// step. Returns false as soon as a cancel is seen, and true otherwise, including for an
    /// unmatched index. Mode 0 is one offset pass. Mode 1 updates coordination factors
    /// network-wide, then runs offsets, cluster optimization and a final offset pass without
    /// sequencing. Mode 2 uses the same steps with offsets first and smaller values.
    /// </summary>
    bool OptimizeOffsets( TProgressWindow abort ) {
      bool result = false;
      result = false;
      switch( mOptCycleWndOffsetDetail ) {
        case 0:
          mOptCycleWndNet.OptAllOffsets( abort, mOptCycleWndOptSequence, mOptCycleWndCurZone, 40 );
          if( abort.Dispatcher.Invoke<bool>( ( ) => { return abort.CheckForCancel(); } ) ) {
            return result;
          }
          break;
        case 1:
          mOptCycleWndNet.UpdateNodeApproachesCoordFactors( string.Empty );
          if( abort.Dispatcher.Invoke<bool>( ( ) => { return abort.CheckForCancel( ); } ) ) {
            return result;
          }

          mOptCycleWndNet.OptAllOffsets( abort, mOptCycleWndOptSequence, mOptCycleWndCurZone, 80 );
          if( abort.Dispatcher.Invoke<bool>( ( ) => { return abort.CheckForCancel( ); } ) ) {
            return result;
          }

          mOptCycleWndNet.ClusterOptimize( abort, 90, mOptCycleWndCurZone, 20 );
          if( abort.Dispatcher.Invoke<bool>( ( ) => { return abort.CheckForCancel( ); } ) ) {
            return result;
          }

          mOptCycleWndNet.OptAllOffsets( abort, false, mOptCycleWndCurZone, 20 );
          if( abort.Dispatcher.Invoke<bool>( ( ) => { return abort.CheckForCancel( ); } ) ) {
            return result;
          }
          break;
        case 2:
          mOptCycleWndNet.OptAllOffsets( abort, mOptCycleWndOptSequence, mOptCycleWndCurZone, 20 );
          if( abort.Dispatcher.Invoke<bool>( ( ) => { return abort.CheckForCancel( ); } ) ) {
            return result;
          }

          mOptCycleWndNet.UpdateNodeApproachesCoordFactors( string.Empty );
          if( abort.Dispatcher.Invoke<bool>( ( ) => { return abort.CheckForCancel( ); } ) ) {
            return result;
          }

          mOptCycleWndNet.ClusterOptimize( abort, 90, mOptCycleWndCurZone, 10 );
          if( abort.Dispatcher.Invoke<bool>( ( ) => { return abort.CheckForCancel( ); } ) ) {
            return result;
          }

          mOptCycleWndNet.OptAllOffsets( abort, false, mOptCycleWndCurZone, 10 );
          if( abort.Dispatcher.Invoke<bool>( ( ) => { return abort.CheckForCancel( ); } ) ) {
            return result;
          }
          break;
      }

      result = true;
      return result;
    } // OptimizeOffsets

    /// <summary>
    /// Turns reference text into an integer by joining its first and last characters, or using just
    /// the last one when the text starts with a dot. Examples: "1.5" gives 15, ".5" gives 5, and
    /// "5.0" gives 50. The text must be non-empty and those characters must be digits, or the
    /// conversion throws.
    /// </summary>
    int RefPhase10( string phase ) {
      string lstrVal = string.Empty;
      int result = 0;
      if( phase.IndexOf( "." ) + 1 == 1 ) {
        result = Convert.ToInt32( phase.Substring( phase.Length - 1 ) );
      }
      else {
        result = Convert.ToInt32( phase.Substring( 0, 1 ) + phase.Substring( phase.Length - 1 ) );
      }
      return result;
    } // RefPhase10

    /// <summary>
    /// Keeps the network, fills the zone list sorted ascending, and chooses the zone option when
    /// the network has a current zone. It then restores the saved settings, with defaults when
    /// absent: max 150, min 50, increment 10, uncoordination index 2, half cycles on, preserve off,
    /// offsets index 1, sequence on. Finally it opens the window modally and blocks until it
    /// closes.
    /// </summary>
    public void Show( TSNetwork a_net ) {
      Microsoft.Win32.RegistryKey lObjKey = null;

      string lstrVal = string.Empty;

      mOptCycleWndNet = a_net;


      lObjKey = Microsoft.Win32.Registry.CurrentUser.
          CreateSubKey( SynNetworkSUnitUnit.INISect ).
          CreateSubKey( "CycleOpt60" );

      ZoneList.Items.SortDescriptions.Clear( );
      mOptCycleWndNet.ListZones( ZoneList );
      ZoneList.Items.SortDescriptions.Add( new SortDescription( "", ListSortDirection.Ascending ) );

      ZoneList.Text = mOptCycleWndNet.mNetworkCurZone;
      if( mOptCycleWndNet.mNetworkCurZone != string.Empty ) {
        ZoneRad.IsChecked = true;
      }
      else {
        NetRad.IsChecked = true;
      }
      // The int casts work because SaveCtls writes these values from ints.
      MaxCycle.Value = (int)lObjKey.GetValue( "MaxCyc", 150 );
      MinCycle.Value = (int)lObjKey.GetValue( "MinCyc", 50 );
      IncrCycle.Value = (int)lObjKey.GetValue( "Incr", 10 );
      UnCoordBox.SelectedIndex = (int)lObjKey.GetValue( "Uncoord", 2 );
      HalfChk.IsChecked = DelphiFunctions.checkIfBool( lObjKey.GetValue( "Half", true ).ToString( ) );
      PreserveChk.IsChecked = DelphiFunctions.checkIfBool( lObjKey.GetValue( "Preserve", false ).ToString( ) );
      OffsetOpts.SelectedIndex = (int)lObjKey.GetValue( "offsets", 1 );
      Sequence.IsChecked = DelphiFunctions.checkIfBool( lObjKey.GetValue( "Sequence", true ).ToString( ) );
      // At most one radio is restored, in this order. If none matches, this code checks none of
      // them.
      if( (int)lObjKey.GetValue( "optNoWeight", 0 ) == 1 ) {
        optNoWeight.IsChecked = true;
      }
      else if( (int)lObjKey.GetValue( "optRefPhase", 0 ) == 2 ) {
        optRefPhase.IsChecked = true;
      }
      else if( (int)lObjKey.GetValue( "optPhaseWeight", 0 ) == 3 ) {
        optPhaseWeight.IsChecked = true;
      }
      edtRefPhase.Text = (string)lObjKey.GetValue( "edtRefPhase", string.Empty );

      // Timing output is always turned on when the window opens, whatever was last chosen, so the
      // plan name starts as "OptCycle".
      cbWriteTiming.IsChecked = true;
      UpdateWriteTiming( );

      lObjKey = null;
      this.ShowDialog( );
      this.Close( );
    } // Show

  } // TOptCycleWnd
}
