namespace SynchroStudioCore.Synchro.Models.HCM.HCM7th
{
    /// <summary>
    /// The HCM 7th Edition comp engine tab's settings (mw-props, issue 3: declared nowhere; the members HCM7thCompEngineForm
    /// sets, as HCM6th_CompEngine holds them for the 6th Edition): the engine workbook, the node, and the ring sequence
    /// and left-turn treatment of each phase pair (1 to 3 and 2 or 3, as the dialog validates them).
    /// </summary>
    public class HCM7th_CompEngine
    {
        public string HCMCompFileName { get; set; } = string.Empty;

        public int NodeID { get; set; }

        public int Sequence1_2 { get; set; }

        public int Sequence3_8 { get; set; }

        public int Sequence4_7 { get; set; }

        public int Sequence5_6 { get; set; }

        public int Left1_2 { get; set; }

        public int Left3_8 { get; set; }

        public int Left4_7 { get; set; }

        public int Left5_6 { get; set; }
    }
}
