namespace SynchroStudio.Common.SupportClasses
{
    // The kind of intersection control a property window belongs to (used by
    // SynMainFrm._controllerTypeRelatedWindows and ManageControllerTypes, which name the signalized kind both ways).
    public enum IntersectionType
    {
        /// <summary>
        /// Signalized is 0, so an unset IntersectionType field reads as Signalized.
        /// </summary>
        Signalized,
        Unsignalized,
        TWSC,
        AWSC,
        Roundabout
    }
}
