/*
 * Backs the property panel for a roundabout node: getters read from the single bound Node, or,
 * when Node is null, summarize the node IDs in MultipleNodes, and setters push an edit to every
 * selected node. Every editable setter funnels through DoForEachSelectedNode, which wraps the
 * per-node changes in one project transaction, then raises NotifyPropertyChanged. Capacity and
 * delay figures come from the HCM6thRoundabout results object and are scaled to integers for
 * display; their setters do nothing. Geometry, color and numbering edits go through the node's
 * SetNodeData or the network's MoveNetworkNode, while description and zone are written directly
 * after saving undo state.
 */
using System;

using AdditionalClasses;
using GrapHelpUnit;
using linecalc6;
using SynchroStudio.Models.V12.Core;
using SynTimePlansUnit;
using SynMainFrm;
using SynChildFormUnit;
using System.Windows.Media;
using System.Windows;
using SynHCMRoundaboutHash;

using SynchroStudio.Synchro;

namespace HCM6thRoundaboutNodeEdit
  {
  public class HCM6thNodeViewModel : PropFormViewModelBase
    {

    /// <summary>
    /// Node IDs of the selection when several nodes are edited together; consulted only while
    /// NodeId is 0, that is, while Node is null.
    /// </summary>
    public GrapHelpUnit.TIntegerValuesList MultipleNodes { get; } = new GrapHelpUnit.TIntegerValuesList();

    /// <summary>
    /// Results source for MaxVC, IntDelay and IntLOS; those getters dereference it without a null
    /// check, so it must be assigned before they are read.
    /// </summary>
    public HCM6thRoundabout.HCM6th_SIM_HCM6thRoundabout HCM6thRoundabout { get; set; }

    public short NodeId 
      {
      // Zero puts DoForEachSelectedNode into multi-selection mode.
      get => Node != null ? Node.mNodeId : (short)0;
      set
        {
        DoForEachSelectedNode((node, timePlan)=>
          {
          // Accepts only IDs above 0, below MAX_NODE_ID and different from the current one;
          // anything else leaves the node untouched.
          if (node != null && value >0 && value<GrapHelpUnitUnit.MAX_NODE_ID && value!=NodeId)
            {
            // A free ID is applied at once; a taken ID is applied only if the user agrees to swap
            // IDs with the existing node.
            if (Project.ActiveNetwork.nodes[value] == null || MessageBox.Show(
              "A node with ID " + System.Convert.ToString(value) + " already exists. Would you like to exchange IDs?",
              "Synchro", MessageBoxButton.YesNo, MessageBoxImage.Exclamation) == MessageBoxResult.Yes)
              {
              node.SetNodeData(value, SIM_DataTypeEnum.itNodeNumber);
              // Rebinds Node to the node now at the new ID and reopens the property form on it, so
              // the panel follows the renumbered node.
              Node = Project.ActiveNetwork.NetNode(value);
              SynMainFrmUnit.frmSynchroMain.DoOpenPropertyForm(eChildWindow.cwNodeEdit, value, 0, false, CommonConstants.TFormView.fvUseCurrent);
              }
            else
              {
              Project.EndTrans();
              }

            }
          });

          NotifyPropertyChanged();
        }
      }

    public string Description
      {
      get => Node != null ? Node.description : string.Empty;
      set
        {
        DoForEachSelectedNode((node, timePlan) =>
          {
          // Skipping unchanged text avoids an undo entry and a change mark for an edit that
          // changes nothing.
          if (node != null && Convert.ToString(node.description)!=value)
            {
            // Undo state is saved before the field is overwritten so the old description can be
            // restored.
            Project.ActiveNetwork.SaveForUndo(node.mNodeId);
            node.description =value;
            node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum>(ChangeEnumsSetEnum.dirTrivial));
            }
          });
        NotifyPropertyChanged();
          }

        }
    
    public int Controller
      {
      get
        {
        ControlTypeEnum result = ControlTypeEnum.NONE_CONTROLLER_TYPE;

        // With no single node, the result is the control type shared by the intersections in the
        // selection: non-intersection nodes are ignored, the first intersection sets the type, and
        // any mismatch yields MULTIPLE, e.g. types A, A, B give MULTIPLE. An empty selection stays
        // NONE.
        if (Node == null)
          {
          for (int index = 0; index<=MultipleNodes.Count - 1;index++)
            {
            var nodeId = MultipleNodes.GetListIntegerValue(index);
            var node = Project.ActiveNetwork.NetNode(nodeId);

            if (node is TCIntersection)
              {
              if (result == ControlTypeEnum.NONE_CONTROLLER_TYPE)
                {
                result = node.GetControlType();
                }
              else if (result != node.GetControlType())
                {
                result = ControlTypeEnum.MULTIPLE_CONTROLLER_TYPE;
                }
              }
            }
          }
        else if (Node is TCIntersection)
          {
          result = Node.GetControlType();
          }

        // The enum is converted to the index the view binds to.
        return GrapHelpUnitUnit.ControllerTypeToIndex(result);
        }
      set { }
      }

    public int XCoordinate
      {
      get => Node != null ? Node.mCNodePoint.x : 0;
      
      set
        { 
        DoForEachSelectedNode((node, timePlan) => 
          {
          if (node != null)
            {
            // The node's point with only x replaced is handed to MoveNetworkNode, which performs
            // the move; y and z keep their current values.
            PointInfo pt = node.mCNodePoint;
            pt.x = value;
            Project.ActiveNetwork.MoveNetworkNode(node.mNodeId, pt);
            }
          });

        NotifyPropertyChanged();
        }
      }

    public int YCoordinate
      {
      get => Node != null ? Node.mCNodePoint.y : 0;

      set
        {
        DoForEachSelectedNode((node, timePlan) =>
          {
          if (node !=null)
            {
            PointInfo pt = node.mCNodePoint;
            pt.y = value;
            Project.ActiveNetwork.MoveNetworkNode(node.mNodeId, pt);
            }
          });

        NotifyPropertyChanged();
        }
      
      }

    public int ZCoordinate
      {
      get => Node != null ? Node.mCNodePoint.z : 0;

      set
        {
        DoForEachSelectedNode((node, timePlan) =>
          {
          if (node != null)
            {
            // Elevation is written through SetNodeData rather than through MoveNetworkNode as x
            // and y are.
            node.SetNodeData(value, SIM_DataTypeEnum.itElevation); 
            }
          });

        NotifyPropertyChanged();
        }

      }

    public string Zone
      {
      get
        {
        // For a selection, returns the first node's zone, the text multiple as soon as one zone
        // differs, or an empty string for an empty list.
        if (Node == null)
          {
          string result = string.Empty;
          for (int index = 0; index <= MultipleNodes.Count - 1; index++)
            {
            var nodeId = MultipleNodes.GetListIntegerValue(index);
            var node = Project.ActiveNetwork.NetNode(nodeId);

            if (index==0)
              {
              result = node.mNodeZone;
              }
            else if (node.mNodeZone != result)
              {
              return "multiple";
              }
            }
          return result;
          }
        else
          {
          return Node.mNodeZone;
          }
        }
      set
        {
        DoForEachSelectedNode((node, timePlan) =>
          {
          // The multiple placeholder shown by the getter is never written back, so committing it
          // again leaves each zone as it was; the light-edition check can also refuse the edit.
          if (node != null && !NetworkUnitUnit.NotAllowedForLightMessage(true) && value != "multiple" && node.mNodeZone != value)
            {
            Project.ActiveNetwork.SaveForUndo(node.mNodeId);
            node.mNodeZone = value;
            node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum>(ChangeEnumsSetEnum.dirTrivial));
            }
          });
        NotifyPropertyChanged();
        }
      }

    public int MaxVC
      {
      // Ratio scaled to a percentage and rounded half away from zero, e.g. 0.856 gives 86.
      get => (int)Math.Round(Convert.ToDouble(HCM6thRoundabout.mMaxVolumeToCapacityRatio * 100.0F), MidpointRounding.AwayFromZero);
      set { }
      }
    
    public int IntDelay
      {
      // Delay kept to tenths as an integer, e.g. 12.34 gives 123.
      get => (int)Math.Round(Convert.ToDouble(HCM6thRoundabout.mRoundaboutDelay * 10.0F), MidpointRounding.AwayFromZero);
      set { }
      }
    public string IntLOS
      {
      get => HCM6thRoundabout.mRoundaboutLOS;
      set { }
      }

    public string ICU
      {
      get
        {
        if (Node != null)
          {
          // A total of 9999 or more is shown as Error; otherwise it is a percentage, e.g. 0.734
          // gives 73. Node must be a TCIntersection for the cast.
          if (((TCIntersection)Node).ICUTotal >= 9999)
            {
            return "Error";
            }
          else
            {
            return ((int)Math.Round(Convert.ToDouble(((TCIntersection)Node).ICUTotal * 100.0), MidpointRounding.AwayFromZero)).ToString();
            }
          }
        else
          {
          return string.Empty;
          }

        }
      set { }
      }

    public string ICULOS
      {
      // Level-of-service text derived from the same ICU total the ICU property shows.
      get => Node != null ? SynNodeSUnit.SynNodeSUnitUnit.ICULos(((TCIntersection)Node).ICUTotal) : string.Empty;
      set { }
      }

    public int InRadius
      {
      get => Node != null ? Node.mCircleInsideRadius : 0;
      set
        {
        DoForEachSelectedNode((node, timePlan) =>
          {
          if (node != null)
            {
            node.SetNodeData(value, SIM_DataTypeEnum.itInRad);
            }
          });
        NotifyPropertyChanged();
        }
      }
    public int OutRadius
      {
      get => Node != null ? Node.mCircleOutsideRadius : 0;
      set
        {
        DoForEachSelectedNode((node, timePlan) =>
          {
          if (node !=null)
            {
            node.SetNodeData(value, SIM_DataTypeEnum.itOutRad);
            }
          });
        NotifyPropertyChanged();
        }
      }

    public int CircLanes
      {
      get => Node != null ? Node.mCircleLanesNumber : 0;
      set
        {
        DoForEachSelectedNode((node, timePlan) =>
          {
          if (node != null)
            {
            node.SetNodeData(value, SIM_DataTypeEnum.itNLanes);
            }
          });
        NotifyPropertyChanged();
        }
      }
    
    public int Speed
      {
      get => Node != null ? Node.nodeScenario.circspeed : 0;

      set
        {
        DoForEachSelectedNode((node, timePlan) =>
          {
          if (node !=null)
            {
            node.SetNodeData(value, SIM_DataTypeEnum.itCircSpeed);
            }
          });
        NotifyPropertyChanged();
        }
      }

    public Color Color
      {
      get => Node != null ? Node.inColor: Colors.Black;
      set
        {
        DoForEachSelectedNode((node, timePlan) =>
          {
          if (node != null)
            {
            node.SetNodeData(DelphiFunctions.ColorToInt(value), SIM_DataTypeEnum.itColor);
            }
          });
        NotifyPropertyChanged();
        }
      }

    public bool Transparent
      {
      // Transparency is encoded as one reserved color value, the same one the setter writes.
      get => Node != null && DelphiFunctions.ColorToInt(Node.inColor) == 16777214;
      set
        {
        DoForEachSelectedNode((node, timePlan) =>
          {
          if (node != null)
            {
            if (value == true)
              {
              node.SetNodeData(16777214, SIM_DataTypeEnum.itColor);

              }
            else
              {
              // Clearing transparency resets the color to green, not to whatever color the node
              // had before.
              node.SetNodeData(DelphiFunctions.ColorToInt(Colors.Green), SIM_DataTypeEnum.itColor);

              }

            }
          });
        NotifyPropertyChanged();
        }

      }

    /// <summary>
    /// Runs action on each target node inside one transaction: only the bound node when NodeId is
    /// positive, otherwise every ID in MultipleNodes. The time plan passed in is the node's own
    /// GetTimePlan result.
    /// </summary>
    private void DoForEachSelectedNode(Action< TCNode, TSTimePlan> action)
      {
      // When this status check refuses the edit, no transaction is opened and nothing changes.
      if (NetworkUnitUnit.NotAllowedForLightStatus())
        {
        return;
        }

      // Opening the transaction before the loop groups all per-node edits into one unit, which
      // EndTrans closes after the last node.
      Project.BeginTrans(true);
      var iters = MultipleNodes.Len();
      if (NodeId > 0)
        {
        iters = 1;
        }
      
      for (int index = 0; index <= iters - 1; index++)
        {
        int nodeId;
        if (NodeId > 0)
          {
          nodeId = NodeId;
          }
        else
          {
          nodeId = MultipleNodes.GetListIntegerValue(index);
          }
        
        var node = Project.ActiveNetwork.NetNode(nodeId);

        action(Project.ActiveNetwork.NetNode(nodeId), node.GetTimePlan());
        }

      Project.EndTrans();
      }
    }
  }
