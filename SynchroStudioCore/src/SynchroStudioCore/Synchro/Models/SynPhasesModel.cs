using System.Collections.Generic;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudioCore.Synchro.Models
{
    // The movements a phase serves, for the splits-and-phases picture
    // (SynSplitPicModel.GetPhasePicGeometries/DrawPhasePicGeometries, the same rule as its
    // DrawPhasePic).
    public static class SynPhasesModel
    {
        // The glyphs of phase p at node nde (0: the first node the phase serves, returned in nodeId): its protected,
        // then its permitted lane groups; with no lane group and bDrawPed, the pedestrian hold of ring 1 (5) or 2 (15).
        public static bool TryGetPhaseGlyphs(SynTimePlan tp, int nde, int p, bool bDrawPed, out List<PhaseGlyph> glyphs, out int nodeId)
        {
            // With no time plan or phase 0, returns false with an empty list.
            glyphs = new List<PhaseGlyph>();
            nodeId = nde;
            if (tp == null || p == 0)
            {
                return false;
            }
            // Index 0 holds the protected groups and index 1 the permitted ones. Protected glyphs
            // therefore come first, and only index 1 glyphs are marked Permitted.
            var lgs = new[] { new List<CoreLaneGroup>(), new List<CoreLaneGroup>() };
            tp.GetLGList(p, lgs[0], new SetOf<sPhaseTypeEnum> { sPhaseTypeEnum.lglProt });
            tp.GetLGList(p, lgs[1], new SetOf<sPhaseTypeEnum> { sPhaseTypeEnum.lglPerm });
            for (int j = 0; j <= 1; j++)
            {
                foreach (CoreLaneGroup lg in lgs[j])
                {
                    // When nde is 0, the first lane group fixes the node, and groups at other
                    // nodes are skipped.
                    if (nodeId == 0)
                    {
                        nodeId = lg.mLaneGroupNodeId;
                    }
                    if (lg.mLaneGroupNodeId == nodeId)
                    {
                        glyphs.Add(new PhaseGlyph { GlyphId = GrapHelpUnitUnit.BmpNumbOr(lg.mLaneGroupApproachId, lg.mDestinationApproachId), Permitted = j == 1 });
                    }
                }
            }
            // The pedestrian hold shows only when the phase has no lane group glyph. When the
            // phase holds in both rows, ring 1 wins.
            if (glyphs.Count == 0 && bDrawPed)
            {
                if (ApproachUnitUnit.BlockHasPhase(p, tp.timePlanScenario.mTimePlanPedHoldPhases.GetRow(0)))
                {
                    glyphs.Add(new PhaseGlyph { GlyphId = 5 });
                }
                else if (ApproachUnitUnit.BlockHasPhase(p, tp.timePlanScenario.mTimePlanPedHoldPhases.GetRow(1)))
                {
                    glyphs.Add(new PhaseGlyph { GlyphId = 15 });
                }
                // nodeId falls back to the plan's first node.
                if (glyphs.Count > 0 && nodeId == 0 && tp.FNodeCount > 0)
                {
                    nodeId = tp.FNodeIDs[0];
                }
            }
            return glyphs.Count > 0;
        }
    }
}
