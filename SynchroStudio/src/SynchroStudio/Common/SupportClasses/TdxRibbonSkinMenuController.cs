/*
 * Skin menu controller for a ribbon: BuildMenuEx builds the skin menu into a toolbar by passing
 * the bar's item links to the inherited InternalBuildMenu.
 */
namespace SynchroStudio.Common.SupportClasses
{
    using DevExpress.Xpf.Bars;
    using DevExpress.Xpf.Ribbon;
    
    public class TdxRibbonSkinMenuController : TdxSkinMenuController
    {
        internal RibbonControl FRibbon;

        public TdxRibbonSkinMenuController()
            : base()
        {
        }

        protected override void UpdateStyle()
        {
            base.UpdateStyle();
        }

        public void BuildMenuEx(Bar ABar)
        {
            this.InternalBuildMenu(ABar.ItemLinks);
        }
    }
}
