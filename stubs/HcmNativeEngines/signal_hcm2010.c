/*
 * Stand-in for the maker's native HCM 2010 signalized engine SIGNAL_HCM2010, which cannot be had and which
 * no file of the project holds. Built by stubs/HcmNativeEngines/HcmNativeEngines.targets (gcc) into libSIGNAL_HCM2010.so
 * beside the program, where the DllImport of 016's HCM2010SignalSupportUnit finds it on Linux. It is a plain stand-in:
 * it computes nothing and answers 2, the engine's error code, so that SignalHCM2010Support takes its own error path
 * ("HCM 2010 error occurred during computation.") and the program goes on. The 6th and 7th-edition signalized engines
 * are managed (012, 003) and run for real.
 */
int HCM_Signalized(void *state)
{
    (void)state;
    return 2;
}
