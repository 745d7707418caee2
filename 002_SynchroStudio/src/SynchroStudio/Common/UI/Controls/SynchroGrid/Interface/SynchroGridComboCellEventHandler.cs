#nullable enable

namespace SynchroStudio.Common.UI.Controls;

public delegate void SynchroGridComboCellEventHandler(object sender, SynchroGridComboCellEventArgs e);
