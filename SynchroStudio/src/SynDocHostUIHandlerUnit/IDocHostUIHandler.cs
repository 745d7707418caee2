/*
 * Declares the MSHTML COM contract through which a hosted document asks its host about context
 * menus, showing and hiding UI, activation, border resizing, accelerator keys, option keys, drop
 * targets, the external object, URL translation and data object filtering. Each method returns an
 * int status code to the caller.
 */
using System;
using AdditionalClasses;
using System.Runtime.InteropServices;

namespace SynDocHostUIHandlerUnit
{
    /// <summary>
    /// The Guid fixes the interface identifier that COM matches on. COM reaches these methods by
    /// slot in declaration order, so reordering them would send calls to the wrong method.
    /// </summary>
    [Guid("bd3f23c0-d43e-11cf-893b-00aa00bdce1a")]
    public interface IDocHostUIHandler : IUnknown
    {
        int ShowContextMenu(int dwID, ref External.POINT ppt, IUnknown pcmdtReserved, IDispatch pdispReserved);

        int GetHostInfo(ref TDocHostUIInfo pInfo);

        int ShowUI(int dwID, IOleInPlaceActiveObject pActiveObject, IOleCommandTarget pCommandTarget, IOleInPlaceFrame pFrame, IOleInPlaceUIWindow pDoc);

        int HideUI();
        int UpdateUI();
        int EnableModeless(bool fEnable);
        int OnDocWindowActivate(bool fActivate);
        int OnFrameWindowActivate(bool fActivate);
        int ResizeBorder(ref TRect prcBorder, IOleInPlaceUIWindow pUIWindow, bool fFrameWindow);
        int TranslateAccelerator(IntPtr lpMsg, ref Guid pguidCmdGroup, int nCmdID);
        int GetOptionKeyPath(ref String pchKey, int dw);
        int GetDropTarget(IDropTarget pDropTarget, out IDropTarget ppDropTarget);
        int GetExternal(out IDispatch ppDispatch);
        int TranslateUrl(int dwTranslate, ref String pchURLIn, ref String ppchURLOut);
        int FilterDataObject(System.Runtime.InteropServices.ComTypes.IDataObject pDO, out System.Runtime.InteropServices.ComTypes.IDataObject ppDORet);
    }
}
