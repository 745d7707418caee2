/*
 * Stand-in for the maker's native HCM 2010 signalized engine SIGNAL_HCM2010, which cannot be had and which
 * no file of the project holds. Built by stubs/HcmNativeEngines/HcmNativeEngines.targets (gcc) into libSIGNAL_HCM2010.so
 * beside the program, where the DllImport of SynchroStudioCore's HCM2010SignalSupportUnit finds it on Linux. It holds no engine of its
 * own: the engine is the managed signalized one (SynchroStudioCore HCM2010_SignalizedEngine, which runs HCM6thLib), which registers
 * itself here when its assembly loads; HCM_Signalized hands the caller's HCM2010_SIGNAL_IN to it. Unregistered it
 * answers 2, the engine's error code, so that SignalHCM2010Support takes its own error path.
 */
typedef int (*signalized_engine)(void *state);

static signalized_engine engine;

void HCM_StandIn_SetSignalizedEngine(signalized_engine e)
{
    engine = e;
}

int HCM_Signalized(void *state)
{
    if (engine != 0)
        return engine(state);
    return 2;
}
