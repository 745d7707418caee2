/*
 * Keeps one application-wide error log window and adds formatted error lines to it. AddErrorP and
 * AddErrorLG append a node number and a position or movement text, then go through AddError, which
 * runs on the main form's dispatcher thread, creating the window owned by the main form when none
 * exists. CloseError closes it so the next error opens a fresh one.
 */
using System.Windows;
using CommonConstants;
using GrapHelpUnit;
using DevExpress.Xpf.Docking;
using linecalc6;

namespace ErrorLogFrm {
    public class ErrorLogFrmUnit {
        public static TErrLogWnd ErrLogWnd { get; set; } = null;

        public static void CloseError() {
            if (ErrLogWnd != null) {
                ErrLogWnd.Close();
                ErrLogWnd = null;
            }
        }

        public static void AddErrorP(string typ, string str, int nde, int p) {
            // No space separates the node number from the Ø separator.
            AddError(typ, str + " Node #" + GrapHelpUnitUnit.dStr(nde) + "Ø" +
                                      GrapHelpUnitUnit.dStr(p));
        }

        public static void AddErrorLG(string typ, string str, int nde, int d,
                                     DirectionEnum lg) {
            AddError(typ, str + " Node #" + GrapHelpUnitUnit.dStr(nde) + " " +
                         GrapHelpUnitUnit.MovementStr(d, lg));
        }

        public static void AddError(string typ, string str) {
            // Invoke is synchronous, so callers wait until the line is added; with no main view or
            // form, nothing is logged.
            CommonConstantsUnit.MainView?.GetForm()?.Dispatcher.Invoke(() => {
                if (ErrLogWnd == null) {
                    ErrLogWnd = new TErrLogWnd();
                    ErrLogWnd.Owner = CommonConstantsUnit.MainView.GetForm();
                    ErrLogWnd.Show();
                }

                // Shown again on every call so a hidden window reappears.
                ErrLogWnd.Show();
                ErrLogWnd.AddErr(typ, str);
            });
        }
    }
    
}
