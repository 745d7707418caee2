namespace Synchro.ATMS.ControllerModel.Enum
{
    /// <summary>On/off value of a controller table column (phase enable, recalls, schedule days...).</summary>
    public enum Toggle
    {
        Off = 0,
        On = 1,
    }

    /// <summary>Yes/no value (overlap off in a pattern, coordinated phase of a split).</summary>
    public enum LOOKUP_16
    {
        No = 0,
        Yes = 1
    }

    /// <summary>Coordination force-off mode; the controller's code is carried as a number.</summary>
    public enum LOOKUP_135
    {
    }

    /// <summary>
    /// Split mode of a phase in a split program. The callers read the code as a number too:
    /// 2 none, 3 minimum recall, 4 maximum recall, 5 pedestrian recall, 7 omit, 10 phase included (clusive mode).
    /// </summary>
    public enum LOOKUP_136
    {
        /// <summary>
        /// These values must equal the controller codes listed above because callers compare them
        /// as numbers. Codes without a member are cast from int.
        /// </summary>
        Omit = 7,
        Clusivemode = 10
    }

    /// <summary>Offset reference of a coordination pattern; the controller's code is carried as a number.</summary>
    public enum LOOKUP_140
    {
    }

    /// <summary>Overlap type.</summary>
    public enum LOOKUP_219
    {
        /// <summary>
        /// Only code 2 is named; other overlap codes reach this type as plain casts.
        /// </summary>
        StandardType = 2
    }
}
