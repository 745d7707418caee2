/*
 * Hosts a vehicle-information window, and its FormHide handler closes the window outright.
 */
using System.Windows;
using SynchroStudio.SimTraffic.Models;

namespace SynchroStudio.SimTraffic.Views;
public partial class TfrmSimVehInfoWnd : Window
{
    public TfrmSimVehInfoWnd()
    {
        InitializeComponent();
    }

    public void FormHide (object Sender)
    {
        this.Close();
    }
}
