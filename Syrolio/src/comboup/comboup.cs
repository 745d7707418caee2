/*
 * A combo box that calls an optional OnCloseUp callback every time its drop-down list closes.
 */
using Syrolio.Properties;
using System;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;
using AdditionalClasses;
using SynchroStudioCore.Common.SupportClasses;

namespace comboup
{
public class TComboUp : System.Windows.Controls.ComboBox {

    internal TNotifyEvent FOnCloseUp;

    public TComboUp() {
    }

    protected override void OnDropDownClosed(EventArgs e) {
        // The base call runs first, so the standard DropDownClosed event fires before the
        // callback.
        base.OnDropDownClosed(e);
        // When no handler is assigned, closing the list does nothing more.
        if (FOnCloseUp != null) FOnCloseUp(this);
    }

    public TComboUp(Control AOwner) {
    }

    public TNotifyEvent OnCloseUp {
        get {return FOnCloseUp;}
        set {FOnCloseUp = value;}
    }
} 
    public class comboupUnit
    {

    }
}
