namespace SynchroStudio.Common.SupportClasses
{
    // The kind of intersection control a property window belongs to (declared nowhere in the source; written from
    // SynMainFrm._controllerTypeRelatedWindows and ManageControllerTypes, which name the signalized kind both ways).
    public enum IntersectionType
    {
        Signalized,
        Unsignalized,
        TWSC,
        AWSC,
        Roundabout
    }
}
