/*
 * Stand-in for the maker's native HCM two-way-stop engines TWSC_HCM2010/6th/7th, which cannot be had. Built by
 * stubs/HcmNativeEngines/HcmNativeEngines.targets (gcc) into libTWSC_HCM2010/6th/7th.so beside the program, where the
 * DllImport of SynchroStudioCore's HCM*TWSCSupportUnit finds them on Linux. It holds no engine of its own: the engine is the
 * managed one made of Module1's steps (SynchroStudioCore HCM7th_TwoWayStopEngine), which registers itself here when its
 * assembly loads; HCM_TwoWayStopControl hands the caller's struct to it.
 */
#include <string.h>

typedef int (*two_way_stop_engine)(void *input);

static two_way_stop_engine engine;

void HCM_StandIn_SetTwoWayStopEngine(two_way_stop_engine e)
{
    engine = e;
}

/* The head shared by the HCM*_TWSC_IN structs. */
typedef struct {
    int concernedIntersectionID;
    int isIntersectionCompliant;
    signed char errorMessage[100];
} TWSC_IN_HEAD;

int HCM_TwoWayStopControl(void *input)
{
    if (engine != 0)
        return engine(input);
    TWSC_IN_HEAD *head = (TWSC_IN_HEAD *)input;
    head->isIntersectionCompliant = 2;
    memset(head->errorMessage, 0, sizeof head->errorMessage);
    strncpy((char *)head->errorMessage, "HCM TWSC: no two-way-stop engine registered.", sizeof head->errorMessage - 1);
    return 2;
}
