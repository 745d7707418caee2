/*
 * Holds a static reference to the splash window so it can be reached without passing the instance
 * around.
 */
namespace SynSplashFrm;

public class SynSplashFrmUnit
{
    public static TfrmSplash frmSplash { get; set; }
}
