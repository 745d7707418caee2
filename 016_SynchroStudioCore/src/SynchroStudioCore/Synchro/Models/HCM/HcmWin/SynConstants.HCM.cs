// Written (declared nowhere in the first commit): the SynConstants members that the HCM presenters read.
// SET_VALUE_TO_DEFAULT: the value a grid cell hands an Overridable when the user clears it (the presenters then
// store 0, "not overridden", as for an empty value); no model value is negative.
namespace SynchroStudioCore.Synchro
{
    public static partial class SynConstants
    {
        public const int SET_VALUE_TO_DEFAULT = -1;
    }
}
