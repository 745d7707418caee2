/*
 * Three volume file styles; vsCSV is 0, the default value.
 */
namespace SynDataCoreUnit
{
    public enum TVolumeStyle
    {
        vsCSV, vsByDateCSV, vsTMC
    }
}
