/*
 * Declares the view-side contracts. A view gets, sets and initializes its view model and receives
 * notifications. A field-callback registry keeps lists of TFieldCallback delegates keyed by field
 * name and runs every callback for one field with a value.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Controls;
using viewModelBase = SynchroStudio.Synchro.Interfaces;

namespace viewBase
{
    public enum eViewPosition
    {
        vpLeft,
        vpRight,
    }
    public delegate void TFieldCallback(Object aValue);

    [GuidAttribute("9D5CBCD2-C297-4B4A-9063-937E9E8860B1")]
    public interface IViewFieldCallback
    {
        /// <summary>
        /// Each field name maps to a list, so one field can hold several callbacks.
        /// </summary>
        Dictionary<String, List<TFieldCallback>> GetCallbackFields();
        void AddCallbackField(String aFieldName);
        void RegisterCallbackForField(String aFieldName, TFieldCallback aFieldCallback);
        void UnRegisterCallbackForField(String aFieldName, TFieldCallback aFieldCallback);
        void ExecuteCallbacksForField(String aFieldName, Object value);
        void FreeCallbacks();
    }
    public interface IViewBase
    {
        viewModelBase.IViewModelBase GetViewModel();
        void SetViewModel(viewModelBase.IViewModelBase aViewModel);
        void NotifyEvent();
        void Init();
    }
}
