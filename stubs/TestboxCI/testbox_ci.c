/*
 * Stand-in for testbox_ci.dll, SimTraffic's native controller interface, which cannot be had: the bridge
 * between the actuated CI controller (TActuatedCI, through SimCIActuateConfigHelper.start_testbox_ci_interface) and an
 * external signal controller or hardware test box on a port. A plain stand-in, as for a device: it opens the
 * interface's shared record (the TActuatedCIData that TActuatedCI reads each tick and writes its detector calls into),
 * one per CI record (port), and keeps it while the interface runs (thread_Active, which TActuatedCI clears when it is
 * disposed). No controller is attached, so nothing answers the calls: the channel states stay off.
 * Built by TestboxCI.targets with the MinGW-w64 cross compiler, where the machine has one, into SharedDLLs/testbox_ci.dll
 * beside SynchroStudio.exe (the path the DllImport names).
 */
#include <stdlib.h>
#include <string.h>

#ifdef _WIN32
#define TESTBOX_EXPORT __declspec(dllexport)
#else
#define TESTBOX_EXPORT
#endif

/* the CI records 1..256 of the network's controller-interface mapping (SimCIActuateConfigHelper) */
#define TESTBOX_PORTS 256

/* TActuatedCIData (SynchroStudioCore Common/Structs/ActuatedReportRecord.cs): 6 ints, then 64 channel states, 64 phase calls,
   64 pedestrian calls (TActuatedCI writes thread_Active at offset 20, phase calls at 88, pedestrian calls at 152) */
typedef struct {
    int port;
    int id;
    int typ;
    int map;
    int active;
    int thread_Active;
    unsigned char mChannelsState[64];
    unsigned char phaseCall[64];
    unsigned char pedCall[64];
} TActuatedCIData;

static TActuatedCIData *interfaces[TESTBOX_PORTS + 1];

/* Opens the interface of CI record `port` for node `id` (controller type and channel map as the mapping gives them) and
   answers its shared record; a port opened again (the network made again) starts from a clear record. */
TESTBOX_EXPORT TActuatedCIData *start_testbox_ci_interface(int port, int id, int typ, int map, int isVirtual)
{
    TActuatedCIData *data;
    (void)isVirtual;
    if (port >= 1 && port <= TESTBOX_PORTS) {
        if (interfaces[port] == NULL)
            interfaces[port] = (TActuatedCIData *)calloc(1, sizeof(TActuatedCIData));
        data = interfaces[port];
        if (data == NULL)
            return NULL;
        memset(data, 0, sizeof(TActuatedCIData));
    } else {
        /* a record outside the mapping still gets a record of its own, kept for the process */
        data = (TActuatedCIData *)calloc(1, sizeof(TActuatedCIData));
        if (data == NULL)
            return NULL;
    }
    data->port = port;
    data->id = id;
    data->typ = typ;
    data->map = map;
    data->active = 1;
    data->thread_Active = 1;
    return data;
}
