/*
 * Specializes the legacy intersection for unsignalized nodes and keeps its control type among the
 * unsignalized kinds. clear resets the type to unsignalled, or to circle when that is the network
 * default. Loading from file forces unsignalled when the stored type is not unsignalized.
 * SetNodeData changes the type inside a network transaction with undo.
 */
using SynchroStudioCore.Common.SupportClasses;
using System;


namespace SynchroStudioCore.Models.V10;
public class TCLegacyUnsig : TCLegacyIntersection, IDisposable
{
    public eUnsigType UNS_IntType;

    public double mNodeDelay;

    public override eObjType objectType()
    {
        return eObjType.OT_UNSIG;
    }

    public override void clear()
    {
        base.clear();

        mUnsigNodeType = ControlTypeEnum.UNSIGNALLED_CONTROLLER_TYPE;

        // Checked after the reset, so a circle network default overrides it.
        if (LegacySynNodeUnitUnit.GetNetworkByNode(this).mDefaultControl == ControlTypeEnum.CIRCLE_CONTROLLER_TYPE)
        {
            mUnsigNodeType = ControlTypeEnum.CIRCLE_CONTROLLER_TYPE;
        }
    }

    public static TCLegacyUnsig CreateB(TBaseClass own, TBaseClass a_net, int idNum)
    {
        return new TCLegacyUnsig(own, a_net, idNum);
    }


    public TCLegacyUnsig(TBaseClass own, TBaseClass a_net, int idNum) : base(own, a_net, idNum) { }

    public static TCLegacyUnsig CreateFromFile(TBaseClass a_net, DBufferedFile bf, int size)
    {
        return new TCLegacyUnsig(a_net, bf, size);
    }

    public TCLegacyUnsig(TBaseClass a_net, DBufferedFile bf, int size) : base(a_net, bf, size)
    {
        // Any type left by the base constructor that IsUnsignalized rejects is replaced.
        if (!GrapHelpUnitUnit.IsUnsignalized(mUnsigNodeType))
        {
            mUnsigNodeType = ControlTypeEnum.UNSIGNALLED_CONTROLLER_TYPE;
        }
    }

    public override void Assign(TBaseClass own, TBaseClass src)
    {
    }

    public override void Convert(TBaseClass own, TBaseClass src)
    {
    }

    public override TCNode Duplicate(TBaseClass own)
    {
        // Invokes the constructor at classrefs[7] that takes (owner, network, id), passing own for
        // both owner and network, and then calls Assign with this node as the source.
        TCLegacyUnsig result = (TCLegacyUnsig)(TBaseClass)(TCNetwork.classrefs[7].GetConstructor(new Type[] { own.GetType(), own.GetType(), mNodeId.GetType() }).Invoke(new object[] { own, own, mNodeId }));
        result.Assign(own, this);
        return result;
    }

    public override bool AllowQuick(TCNode @int)
    {
        bool result = false;

        result = false;
        if (!base.AllowQuick(@int))
            return result;

        // Both the base check and an unsignalized other node are required.
        if (!(@int is TCLegacyUnsig))
            return result;

        result = true;
        return result;
    }

    public override void SetNodeData(int dat, SIM_DataTypeEnum itm)
    {
        TCApproach a = null;
        int i = 0;
        TCNetwork l = LegacySynNodeUnitUnit.GetNetworkByNode(this);

        l.BeginTrans(true);
        // Only itControlType is handled; any other item just opens and closes the transaction.
        switch (itm)
        {
            case SIM_DataTypeEnum.itControlType:
                // dat is narrowed to a byte before the cast. An unchanged type records neither
                // undo nor a change.
                if (mUnsigNodeType != (ControlTypeEnum)(byte)dat)
                {
                    SaveForUndo();
                    mUnsigNodeType = (ControlTypeEnum)(byte)dat;
                    // Switching to circle sets every present approach in slots 1 to 9 to yield.
                    if (mUnsigNodeType == ControlTypeEnum.CIRCLE_CONTROLLER_TYPE)
                        for (i = 1; i <= 9; i++)
                        {
                            a = mApproachs[i];
                            if (a != null)
                                a.mApproachUnsigType = SIM_UnsigAproachType.UNSIGNAL_YIELD;
                        }
                    AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum>()
            {
               ChangeEnumsSetEnum.dirLane
            });
                }
                break;
        }
        l.EndTrans();
    }
}
