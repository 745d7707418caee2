/*
 * Serves as the base for controllers that react to DevExpress bar item clicks. Subclasses
 * implement MenuItemClickHandler, and AddButton creates a button wired to a given controller
 * through DevExpressHelperUnit.
 */
using DevExpress.Xpf.Bars;
using SynchroStudioCore.CommonUX.SupportClasses;

namespace SynchroStudio.Common.SupportClasses
{
    public abstract class TdxBarMenuItemClickController
    {
        public abstract void MenuItemClickHandler(object Sender, ItemClickEventArgs e);

        /// <summary>
        /// The method is virtual, so a subclass can change how its buttons are built. The default
        /// passes every argument straight to the helper.
        /// </summary>
        protected virtual BarButtonItem AddButton(DevExpress.Xpf.Bars.BarManager ABarManager, BarSubItem ASubItem, TdxBarMenuItemClickController AController, string ACaption, int ATag, bool AHasSeparator = false)
        {
            return DevExpressHelperUnit.AddButton(ABarManager, ASubItem, AController, ACaption, ATag, AHasSeparator);
        }
    } // end TdxBarMenuItemClickController
}
