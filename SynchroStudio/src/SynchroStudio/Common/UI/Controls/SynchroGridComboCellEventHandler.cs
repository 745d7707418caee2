/*
 * Callback signature for grid combo-cell events, taking SynchroGridComboCellEventArgs.
 */
#nullable enable

using SynchroStudio.Common.UI.Controls.SynchroGridRows;

namespace SynchroStudio.Common.UI.Controls;

public delegate void SynchroGridComboCellEventHandler(object sender, SynchroGridComboCellEventArgs e);
