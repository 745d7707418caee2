/*
 * Stand-in for AppReg64.dll, the maker's native licence/registration library that Synchro Studio
 * calls through SynchroStudio.Common.SupportClasses.AppRegAPI (P/Invoke, cdecl). The real library
 * cannot be had. This stand-in always refuses: no product is registered, the licence server is never
 * found (GetRemainingSupportDays answers SERVER_NOT_FOUND, so support is not valid), no update is
 * offered, and the dialogs only say so on the standard error stream.
 * Built by SynchroStudio/SynchroStudio.csproj (target BuildAppReg64StandIn) when a C compiler is present.
 */
#include <stdio.h>

#if defined(_WIN32)
#define APPREG_EXPORT __declspec(dllexport)
#define APPREG_CALL __cdecl
#else
#define APPREG_EXPORT __attribute__((visibility("default")))
#define APPREG_CALL
#endif

/* CommonConstants.SERVER_NOT_FOUND: the licence server could not be reached. */
#define SERVER_NOT_FOUND (-32767)

/* 0: the product/build is not registered. */
APPREG_EXPORT int APPREG_CALL CheckRegistration(int product, int Build)
{
    fprintf(stderr, "AppReg64 stand-in: product %d build %d is not registered (no licence server).\n", product, Build);
    return 0;
}

APPREG_EXPORT void APPREG_CALL ShowAboutDialog(void)
{
    fprintf(stderr, "AppReg64 stand-in: Synchro Studio, unregistered (licence library not available).\n");
}

APPREG_EXPORT void APPREG_CALL ShowRegistrationInfoDialog(void)
{
    fprintf(stderr, "AppReg64 stand-in: no registration information; the licence server cannot be reached.\n");
}

APPREG_EXPORT void APPREG_CALL LaunchSupportURL(void)
{
    fprintf(stderr, "AppReg64 stand-in: the support site is not available.\n");
}

/* interactive = 1 when the user asked (Help > Check for updates); the automatic check stays silent. */
APPREG_EXPORT void APPREG_CALL CheckForUpdates(int interactive)
{
    if (interactive != 0)
        fprintf(stderr, "AppReg64 stand-in: the update server cannot be reached; no update is offered.\n");
}

APPREG_EXPORT int APPREG_CALL GetRemainingSupportDays(void)
{
    return SERVER_NOT_FOUND;
}
