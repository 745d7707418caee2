/*
 * Nine map display choices; mdNormal is 0, the default value.
 */
namespace StatsUnit
{
    public enum eMapDisplay
    {
        mdNormal,
        mdDelay,
        mdStopDelay,
        mdStops,
        mdSpeed,
        mdFuel,
        mdQueue,
        mdBackLog,
        mdQueueLength
    }
}
