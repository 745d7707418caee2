/*
 * Computes a child form's side width in pixels, scaled to the main form's display density.
 */
using System;
using SynchroStudio.Synchro.Views;

namespace SynchroStudio.Synchro.Models
{
    public class SynChildFormModel
    {
        public static int SideWidth()
        {
            // The zero column plus three default columns is scaled by PixelsPerInch/96 and rounded
            // to even, and then 20 pixels are added. At 144 DPI the column sum is multiplied by
            // 1.5.
            return (int) (20.0 + Math.Round((SynchroStudioCore.Synchro.Constants.SynConstants.ZeroColWidth + 3 * SynchroStudioCore.Synchro.Constants.SynConstants.DEFAULT_COL_PIX_WIDTH ) * SynMainFrmModel.frmSynchroMain.PixelsPerInch / 96.0, MidpointRounding.ToEven));
        }
    }
}
