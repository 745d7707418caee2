/*
 * Declares handler signatures for a completed load and a timed-out load; each handler receives
 * only the sender.
 */
using Syrolio.Properties;

namespace LiveBackgroundControl {
    public delegate void TLoadEvent(object aSender);

    public delegate void TLoadTimedOutEvent(object aSender);
}
