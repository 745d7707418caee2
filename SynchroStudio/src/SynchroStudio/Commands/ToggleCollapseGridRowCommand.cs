/*
 * Flips the collapsed state of a grid row passed as the command parameter, and is executable only
 * when that parameter is a SynchroGridRow.
 */
using System;
using System.Windows.Input;
using SynchroStudio.Common.UI.Controls.SynchroGridRows;

namespace SynchroStudio.Commands;

internal class ToggleCollapseGridRowCommand : ICommand
{
    public event EventHandler CanExecuteChanged;

    public bool CanExecute(object parameter)
    {
        if (parameter is SynchroGridRow) return true;
        return false;
    }

    public void Execute(object parameter)
    {
        var row = parameter as SynchroGridRow;
        row.IsCollapsed = !row.IsCollapsed;
    }
}
