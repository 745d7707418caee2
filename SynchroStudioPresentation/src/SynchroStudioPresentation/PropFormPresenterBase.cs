/*
 * Base presenter holding the network and a parent that receives property-change notifications.
 * Derived presenters override UpdateAllDynamicComboValues, which does nothing here, to refill
 * their combo lists.
 */
using SynchroStudioCore.Synchro;

namespace SynchroStudioPresentation
{
    public partial class PropFormPresenterBase
    {
        protected IInvokeNotifyPropertyChanged _parent;

        public PropFormPresenterBase(IInvokeNotifyPropertyChanged parent)
        {
            _parent = parent;
        }

        public TSNetwork Network { get; set; }

        public virtual void NotifyPropertyChanged(string propertyName = "")
        {
            _parent.NotifyPropertyChanged(propertyName);
        }

        public virtual void UpdateAllDynamicComboValues()
        {
        }
    }
}
