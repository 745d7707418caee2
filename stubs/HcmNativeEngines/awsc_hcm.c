/*
 * Stand-in for the maker's native HCM all-way-stop engines AWSC_HCM2010, AWSC_HCM6th and
 * AWSC_HCM7th, which cannot be had. Built by stubs/HcmNativeEngines/HcmNativeEngines.targets (gcc) into
 * libAWSC_HCM2010.so, libAWSC_HCM6th.so and libAWSC_HCM7th.so beside the program, where the DllImport of
 * SynchroStudioCore's HCM*AWSCSupportUnit finds them on Linux. One source serves the three editions: their
 * HCM*_AWSC_IN structs have the same marshalled layout.
 *
 * Entry: int HCM_AllWayStopControl(HCM_AWSC_IN *) - 0 when done, 2 (with errorMessage) when the node
 * cannot be analysed. A plain HCM all-way-stop method, not the maker's engine:
 *  - each approach gets a lane per movement that has lanes; movements without lanes share the nearest;
 *  - flow rate v = volume x growth / PHF; headway adjustment 0.2 P_LT - 0.6 P_RT;
 *  - departure headway h_d = sum over the 5 conflict cases of P(case) x (h_base(case) + h_adj), with the
 *    geometry-group-1 base headways 3.9, 4.7, 5.8, 7.0, 9.6 s and P from the degrees of utilization x of the
 *    opposing and conflicting approaches; x = v h_d / 3600, iterated to convergence;
 *  - capacity 3600/h_d, service time t_s = h_d - 2.0, delay
 *    d = t_s + 900T[(x - 1) + sqrt((x - 1)^2 + h_d x / (450T))] + 5, LOS A..F by delay (F when x > 1),
 *    95th-percentile queue 900T[x - 1 + sqrt((1 - x)^2 + (3600/c) x / (150T))] (c / 3600);
 *  - approach and intersection delay weighted by flow.
 */
#include <math.h>
#include <stdio.h>
#include <string.h>

#define NUM_APPROACHES 10
#define NUM_MOVEMENTS 8
#define NUM_LANES 10
#define NAME 5

typedef struct {
    signed char recordName[NAME];
    int numberOfLanes;
    int volume;
    double peakHourFactor;
    double growthRate;
    int sharedCode;
    double trafficInSharedLane;
    int destinationNode;
    signed char destinationApproachRecordName[NAME];
} Movement;

typedef struct {
    signed char recordName[NAME];
    int destinationNodeID;
    signed char destinationNodeApproachName[NAME];
    double laneFlowRate;
    int volume;
    double proportionOfLeftTurningVehicles;
    double proportionOfRightTurningVehicles;
    double proportionOfThruVehicles;
    double proportionOfHeavyVehicles;
    double initialDepartureHeadway;
    unsigned char flagForConvergence;
    double saturationHeadwayAdjustment;
    double computedDepartureHeadway;
    double degreeOfUtilization;
    double capacity;
    double serviceTime;
    double controlDelay;
    char levelOfService_lane;
    double queueLength;
} Lane;

typedef struct {
    int numberOfLanes;
    int numberOfMovements;
    signed char recordName[NAME];
    int signControl;
    int GeometryGroupCode;
    double controlDelay_approach;
    char levelOfService_approach;
    int numberOfLanes_Opposing;
    int numberOfLanes_ConflictingLeft;
    int numberOfLanes_ConflictingRight;
    signed char ApproachRecordName_Opposing[NAME];
    signed char ApproachRecordName_conflictingLeft[NAME];
    signed char ApproachRecordName_conflictingRight[NAME];
    unsigned char table_DoMovementsExistAtApproach[8];
    int table_SharedCode[8];
    int table_NumberOfLanes[8];
    double table_PeakHourFactor[8];
    double table_GrowthRate[8];
    double table_TrafficInSharedLane[8];
    unsigned char table_Relationship_Movement_Lane[80];
    double table_Volumes_Movement_Lane[80];
    unsigned char table_PrimaryMovement_Lane[80];
    signed char sortedApproachesRecordNames[8 * NAME];
    Movement movementsAtIntersection[NUM_MOVEMENTS];
    Lane lanesAtIntersection[NUM_LANES];
} Approach;

typedef struct {
    double threshold;
    double alpha;
    double lenghtOfAnalysisPeriod;
    int numberOfApproaches;
    int nodeType;
    int numberOfItererationsForConvergence;
    int capacity;
    double controlDelay_intersection;
    char levelOfService_intersection;
    Approach approachesAtIntersection[NUM_APPROACHES];
} Intersection;

typedef struct {
    int concernedIntersectionID;
    int isIntersectionCompliant;
    signed char errorMessage[100];
    Intersection IntersectionInformation;
} AWSC_IN;

static const double BASE_HEADWAY[5] = {3.9, 4.7, 5.8, 7.0, 9.6};
static const double MOVE_UP_TIME = 2.0;

static char los_of(double delay, double x)
{
    if (x > 1.0) return 'F';
    if (delay <= 10) return 'A';
    if (delay <= 15) return 'B';
    if (delay <= 25) return 'C';
    if (delay <= 35) return 'D';
    if (delay <= 50) return 'E';
    return 'F';
}

static void set_error(AWSC_IN *in, const char *text)
{
    in->isIntersectionCompliant = 2;
    memset(in->errorMessage, 0, sizeof in->errorMessage);
    strncpy((char *)in->errorMessage, text, sizeof in->errorMessage - 1);
}

static int same_name(const signed char *a, const signed char *b)
{
    return a[0] != 0 && strncmp((const char *)a, (const char *)b, NAME) == 0;
}

/* The index of the approach with this record name, or -1. */
static int find_approach(Intersection *ii, const signed char *name)
{
    for (int i = 0; i < ii->numberOfApproaches; i++)
        if (same_name(ii->approachesAtIntersection[i].recordName, name))
            return i;
    return -1;
}

/* The movement's turn from the last letter of its record name: 'L'/'U' left, 'R' right, else through. */
static char turn_of(const Movement *m)
{
    int n = (int)strnlen((const char *)m->recordName, NAME);
    char c = n > 0 ? (char)m->recordName[n - 1] : 'T';
    if (c == 'U' || c == 'L' || (n > 1 && m->recordName[n - 2] == 'L')) return 'L';
    if (c == 'R' || (n > 1 && m->recordName[n - 2] == 'R')) return 'R';
    return 'T';
}

/* Lanes of an approach: one per lane of each movement that has lanes; a movement without lanes is carried
 * by the nearest movement with lanes (its flow splits evenly over that movement's lanes). */
static int build_lanes(Approach *a, double flows[NUM_LANES], double pl[NUM_LANES], double pr[NUM_LANES])
{
    int owner[NUM_MOVEMENTS];
    double mflow[NUM_MOVEMENTS];
    int n = a->numberOfMovements > NUM_MOVEMENTS ? NUM_MOVEMENTS : a->numberOfMovements;
    for (int m = 0; m < n; m++) {
        Movement *mv = &a->movementsAtIntersection[m];
        double phf = mv->peakHourFactor > 0 ? mv->peakHourFactor : 1.0;
        double growth = mv->growthRate > 0 ? mv->growthRate : 1.0;
        mflow[m] = mv->volume * growth / phf;
        owner[m] = mv->numberOfLanes > 0 ? m : -1;
    }
    for (int m = 0; m < n; m++) {
        if (owner[m] >= 0) continue;
        for (int d = 1; d < n && owner[m] < 0; d++) {
            if (m + d < n && a->movementsAtIntersection[m + d].numberOfLanes > 0) owner[m] = m + d;
            else if (m - d >= 0 && a->movementsAtIntersection[m - d].numberOfLanes > 0) owner[m] = m - d;
        }
    }
    int lanes = 0;
    for (int m = 0; m < n; m++) {
        Movement *mv = &a->movementsAtIntersection[m];
        for (int k = 0; k < mv->numberOfLanes && lanes < NUM_LANES; k++) {
            double v = 0, vl = 0, vr = 0;
            for (int s = 0; s < n; s++) {
                if (owner[s] != m) continue;
                double share = mflow[s] / mv->numberOfLanes;
                char t = turn_of(&a->movementsAtIntersection[s]);
                v += share;
                if (t == 'L') vl += share;
                if (t == 'R') vr += share;
            }
            Lane *ln = &a->lanesAtIntersection[lanes];
            memcpy(ln->recordName, mv->recordName, NAME);
            memcpy(ln->destinationNodeApproachName, mv->destinationApproachRecordName, NAME);
            ln->destinationNodeID = mv->destinationNode;
            flows[lanes] = v;
            pl[lanes] = v > 0 ? vl / v : 0;
            pr[lanes] = v > 0 ? vr / v : 0;
            lanes++;
        }
    }
    return lanes;
}

static double approach_x(Intersection *ii, int idx, double x[NUM_APPROACHES][NUM_LANES], int lanes[NUM_APPROACHES])
{
    double best = 0;
    if (idx < 0) return 0;
    for (int k = 0; k < lanes[idx]; k++)
        if (x[idx][k] > best) best = x[idx][k];
    return best > 1.0 ? 1.0 : best;
}

int HCM_AllWayStopControl(AWSC_IN *in)
{
    Intersection *ii = &in->IntersectionInformation;
    double flows[NUM_APPROACHES][NUM_LANES], pl[NUM_APPROACHES][NUM_LANES], pr[NUM_APPROACHES][NUM_LANES];
    double x[NUM_APPROACHES][NUM_LANES], hd[NUM_APPROACHES][NUM_LANES];
    int lanes[NUM_APPROACHES], opp[NUM_APPROACHES], cl[NUM_APPROACHES], cr[NUM_APPROACHES];
    int total = 0;

    in->isIntersectionCompliant = 0;
    memset(in->errorMessage, 0, sizeof in->errorMessage);
    if (ii->numberOfApproaches <= 0 || ii->numberOfApproaches > NUM_APPROACHES) {
        set_error(in, "HCM AWSC: no approach with lanes.");
        return 2;
    }
    double T = (ii->lenghtOfAnalysisPeriod > 0 ? ii->lenghtOfAnalysisPeriod : 15.0) / 60.0;
    for (int a = 0; a < ii->numberOfApproaches; a++) {
        Approach *ap = &ii->approachesAtIntersection[a];
        lanes[a] = build_lanes(ap, flows[a], pl[a], pr[a]);
        total += lanes[a];
        opp[a] = find_approach(ii, ap->ApproachRecordName_Opposing);
        cl[a] = find_approach(ii, ap->ApproachRecordName_conflictingLeft);
        cr[a] = find_approach(ii, ap->ApproachRecordName_conflictingRight);
        ap->GeometryGroupCode = 1;
        for (int k = 0; k < lanes[a]; k++) {
            hd[a][k] = 3.2;
            x[a][k] = flows[a][k] * hd[a][k] / 3600.0;
        }
    }
    if (total == 0) {
        set_error(in, "HCM AWSC: no movement information.");
        return 2;
    }

    int iter = 0;
    double change;
    do {
        change = 0;
        for (int a = 0; a < ii->numberOfApproaches; a++) {
            double xo = approach_x(ii, opp[a], x, lanes);
            double xl = approach_x(ii, cl[a], x, lanes);
            double xr = approach_x(ii, cr[a], x, lanes);
            /* conflict cases: 1 none, 2 opposing only, 3 one conflicting, 4 two conflicting or opposing and
             * one conflicting, 5 all three occupied */
            double p[5];
            p[0] = (1 - xo) * (1 - xl) * (1 - xr);
            p[1] = xo * (1 - xl) * (1 - xr);
            p[2] = (1 - xo) * (xl * (1 - xr) + (1 - xl) * xr);
            p[3] = (1 - xo) * xl * xr + xo * (xl * (1 - xr) + (1 - xl) * xr);
            p[4] = xo * xl * xr;
            for (int k = 0; k < lanes[a]; k++) {
                double hadj = 0.2 * pl[a][k] - 0.6 * pr[a][k];
                double h = 0;
                for (int c = 0; c < 5; c++) h += p[c] * (BASE_HEADWAY[c] + hadj);
                double nx = flows[a][k] * h / 3600.0;
                if (fabs(h - hd[a][k]) > change) change = fabs(h - hd[a][k]);
                hd[a][k] = h;
                x[a][k] = nx;
                Lane *ln = &ii->approachesAtIntersection[a].lanesAtIntersection[k];
                ln->saturationHeadwayAdjustment = hadj;
                if (iter == 0) ln->initialDepartureHeadway = 3.2;
            }
        }
        iter++;
    } while (change > 0.0001 && iter < 100);
    ii->numberOfItererationsForConvergence = iter;

    double sumD = 0, sumV = 0;
    for (int a = 0; a < ii->numberOfApproaches; a++) {
        Approach *ap = &ii->approachesAtIntersection[a];
        double aD = 0, aV = 0;
        for (int k = 0; k < lanes[a]; k++) {
            Lane *ln = &ap->lanesAtIntersection[k];
            double h = hd[a][k], xx = x[a][k], c = 3600.0 / h;
            double ts = h - MOVE_UP_TIME;
            ln->laneFlowRate = flows[a][k];
            ln->volume = (int)lround(flows[a][k]);
            ln->proportionOfLeftTurningVehicles = pl[a][k];
            ln->proportionOfRightTurningVehicles = pr[a][k];
            ln->proportionOfThruVehicles = flows[a][k] > 0 ? 1 - pl[a][k] - pr[a][k] : 0;
            ln->proportionOfHeavyVehicles = 0;
            ln->flagForConvergence = 1;
            ln->computedDepartureHeadway = h;
            ln->degreeOfUtilization = xx;
            ln->capacity = c;
            ln->serviceTime = ts;
            ln->controlDelay = ts + 900 * T * ((xx - 1) + sqrt((xx - 1) * (xx - 1) + h * xx / (450 * T))) + 5;
            ln->levelOfService_lane = los_of(ln->controlDelay, xx);
            ln->queueLength = 900 * T * (xx - 1 + sqrt((1 - xx) * (1 - xx) + 3600.0 / c * xx / (150 * T))) * c / 3600.0;
            aD += ln->controlDelay * flows[a][k];
            aV += flows[a][k];
        }
        ap->controlDelay_approach = aV > 0 ? aD / aV : 0;
        ap->levelOfService_approach = los_of(ap->controlDelay_approach, 0);
        sumD += aD;
        sumV += aV;
    }
    ii->controlDelay_intersection = sumV > 0 ? sumD / sumV : 0;
    ii->levelOfService_intersection = los_of(ii->controlDelay_intersection, 0);
    return 0;
}
