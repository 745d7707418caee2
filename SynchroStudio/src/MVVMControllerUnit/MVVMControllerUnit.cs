/*
 * Declares a parameterless void callback type for UI update notifications.
 */
namespace MVVMControllerUnit
{
    public delegate void TUpdateUICallback();
}
