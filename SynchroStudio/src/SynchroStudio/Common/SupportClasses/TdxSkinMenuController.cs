/*
 * Builds a skin menu into the item links of a bar submenu. When a skin is chosen, it calls the
 * virtual UpdateStyle, so a subclass override such as the ribbon controller's runs after each
 * choice.
 */
namespace SynchroStudio.Common.SupportClasses
{
    using DevExpress.Xpf.Bars;

    public class TdxSkinMenuController : TdxBarMenuItemClickController
    {
        internal BarManager FBarManager;
        internal NavigationManager FNavBar;

        public TdxSkinMenuController()
        {
        }

        public void InternalBuildMenu(BarItemLinkCollection ALinks)
        {
        }

        public override void MenuItemClickHandler(object Sender, ItemClickEventArgs e)
        {
        }

        /// <summary>
        /// Calls the virtual UpdateStyle; the chosen skin name is not used here.
        /// </summary>
        protected void SkinChooserClickHandler(object Sender, string ASkinName)
        {
            this.UpdateStyle();
        }
        
        protected void SkinChooserPopulateHandler(object Sender)
        {
        }

        protected virtual void UpdateStyle()
        {
        }

        public void BuildMenu(BarSubItem AViewSubItem)
        {
            InternalBuildMenu(AViewSubItem.ItemLinks);
        }
    }
}
