/*
 * Holds a single shared TIntSel, created once and reachable through the static iIntSel property;
 * the class itself has no instance state.
 */
using System.Windows;
using SynMainFrm;
using CommonOPOptimize;
using SynImageFileUnit;
using dxfEntsUnit;
using AdditionalClasses;
using SimHistoryUnit;
using DXFUnit;
using Syrolio;
using CommonCompressFile;
using CommonConstants;
using SynEditMap;
using SynView;
using linecalc6;
using NetManagerUnit;

namespace SynIntersectionSelectFrm
{
    public class SynIntersectionSelectFrmUnit
    {
        public SynIntersectionSelectFrmUnit()
        {
        }

        public static TIntSel iIntSel{ get; set; } = new TIntSel();
    }
}
