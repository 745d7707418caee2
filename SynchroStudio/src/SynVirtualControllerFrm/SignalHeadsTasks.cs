namespace SynVirtualControllerFrm
{
  // Must be updated by hand to match the names of the enum items in
  // SynVirtualControllerDataUnit.SIM_VirtualControllerSignalHead.
  enum SIM_SignalHeadsRowEnum
  {
    ROW_SIGNAL_HEAD_ID,
    ROW_SIGNAL_HEAD_MOVES,
    ROW_SIGNAL_HEAD_NODE_ID,
    ROW_SIGNAL_HEAD_TYPE,
    ROW_SIGNAL_HEAD_IS_SHOWN,
    ROW_SIGNAL_HEAD_CHANNEL_1,
    ROW_SIGNAL_HEAD_CHANNEL_2,
    /// <summary>
    /// Keep this last: its value, 7, equals the count of rows before it.
    /// </summary>
    ROW_SIGNAL_HEAD_EMPTY_LAST
  }
}
