/*
 * Builds and renders the supplemental worksheet for permitted left turns on a signalized node. The
 * method clears the shared report image and lets DoReportSetupColumns pick the columns for the
 * left-turn report type. It then sets the titles, the node with its time plan, and the row labels.
 * Each column names an approach id and a direction. The matching lane group works out its assigned
 * left-volume proportion and passes it to CalcLeftFactor with the image, and the image is then
 * rendered to the print context.
 */
using System;

namespace SynReportUnit
{
    public partial class TReportWriter : System.IDisposable
    {
        private sealed partial class lt
        {
            internal void bir(SynchroStudio.Models.V12.Core.TCNode node)
            {
                SynApproachsUnit.TSLaneGroup assignedGroup = null;
                int appId = 0;
                int col = 0;
                GrapHelpUnit.DirectionEnum direction = GrapHelpUnit.DirectionEnum.LN_NONE;
                double leftProportion = 0.0;
                // Nodes that are not signals get no worksheet and leave the report image
                // untouched, since the return comes before the clear.
                if ( ! ((object) node is SynchroStudio.Models.V12.Core.TCSignal) )
                {
                    return;
                }
                // The image is shared state on bhn, so clearing it before column setup keeps its
                // earlier contents out of this worksheet.
                bhn.FReportImage.clear();
                bhn.DoReportSetupColumns(SynReportUnit.TReportType.rptLeft, default(AdditionalClasses.SetOf<SynReportUnit.TReportOptionsEnum>), node);
                // When setup yields no columns, the method returns before any title is set, and
                // nothing is rendered.
                if (bhn.FReportImage.mReportImageColNum == 0)
                {
                    return;
                }
                bhn.FPrintContext.SetTitle2(oCNode.GetIntNameEx(true));
                bhn.FPrintContext.SetTitle("Supplemental Worksheet For Permitted Left Turns");
                bhn.FPrintContext.reportTitle2 = node.GetIntNameEx(true);
                bhn.FReportImage.title = " ";
                bhn.FPrintContext.StdTabs(false);
                bhn.FReportImage.bDoColumnPic = true;
                // The last argument is true only when the report display is color.
                bhn.FReportImage.SetReportImageNode(node, (SynTimePlansUnit.TSTimePlan)(object) node.GetTimePlan(), bhn.FReportInfo.Display == CommonEnumerations.eReportDisplay.rptColor);
                bhn.FReportImage.AddRowString("Lane Group");
                bhn.FReportImage.AddRowString("Cycle Length (s)");
                bhn.FReportImage.AddRowString("Actual Green");
                bhn.FReportImage.AddRowString("Eff. Green");
                bhn.FReportImage.AddRowString("Opp. Eff. Green");
                bhn.FReportImage.AddRowString("Lanes");
                bhn.FReportImage.AddRowString("Opp. Lanes");
                bhn.FReportImage.AddRowString("Adj. LT Flow");
                bhn.FReportImage.AddRowString("Prop Left Turns");
                bhn.FReportImage.AddRowString("Prop LT Opp.");
                bhn.FReportImage.AddRowString("Adj. Opp. Flow");
                bhn.FReportImage.AddRowString("Total Lost Time");
                bhn.FReportImage.AddRowString("LTC");
                bhn.FReportImage.AddRowString("Volc");
                bhn.FReportImage.AddRowString("Rpo");
                bhn.FReportImage.AddRowString("gf");
                bhn.FReportImage.AddRowString("qro");
                bhn.FReportImage.AddRowString("gq");
                bhn.FReportImage.AddRowString("gu");
                bhn.FReportImage.AddRowString("n");
                bhn.FReportImage.AddRowString("PTHo");
                bhn.FReportImage.AddRowString("EL1");
                bhn.FReportImage.AddRowString("PL");
                bhn.FReportImage.AddRowString("fmin");
                bhn.FReportImage.AddRowString("fm");
                bhn.FReportImage.AddRowString("EL2");
                bhn.FReportImage.AddRowString("Gdiff");
                bhn.FReportImage.AddRowString("fLT");
                bhn.FReportImage.SetSectionBottom();
                bhn.FReportImage.AddTabs6();
                // Columns run from 0 to mReportImageColNum - 1. Column col takes its approach id
                // and direction from the parallel arrays mReportColumnAppId and mReportColumnDir
                // at the same index.
                col = 0;
                for (;col <= bhn.FReportImage.mReportImageColNum - 1;col++)
                {
                    // Each pass opens a new column and moves to its first row before
                    // CalcLeftFactor receives the image.
                    bhn.FReportImage.StartColumn();
                    bhn.FReportImage.SetCurFirstRow();
                    appId = bhn.FReportImage.mReportColumnAppId[col];
                    direction = bhn.FReportImage.mReportColumnDir[col];
                    SynApproachsUnit.TSLaneGroup laneGroup = (SynApproachsUnit.TSLaneGroup)(object)node.GetLG(appId, direction);
                    // assignedGroup is declared once outside the loop and passed by ref, so
                    // whatever one column's call leaves in it is what the next column's call
                    // starts with.
                    leftProportion = laneGroup.AssignedLeftVolumeProportion(ref assignedGroup);
                    laneGroup.CalcLeftFactor(leftProportion, bhn.FReportImage, true, true);
                }
                // Rendering happens once, after every column has been filled.
                bhn.FReportImage.Render(bhn.FPrintContext, bhn.FReportInfo);
            }
        }
    }
}
