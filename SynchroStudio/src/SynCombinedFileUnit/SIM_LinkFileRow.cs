/*
 * Internal row identifiers for link file fields, numbered explicitly from LF_NONE at 0 to
 * LF_CURVE_PT_Z at 18, without gaps. Explicit values keep each row's number fixed even if members
 * are reordered.
 */
namespace SynCombinedFileUnit
{
    enum SIM_LinkFileRow
    {
        LF_NONE = 0,
        LF_UP_ID = 1,
        LF_LANES = 2,
        LF_NAME = 3,
        LF_DISTANCE = 4,
        LF_SPEED = 5,
        LF_TIME = 6,
        LF_GRADE = 7,
        LF_MEDIAN = 8,
        LF_OFFSET = 9,
        LF_TWLTL = 10,
        LF_CROSSWALK_WIDTH = 11,
        LF_MANDATORY_DISTANCE = 12,
        LF_MANDATORY_DISTANCE_2 = 13,
        LF_POSITIONING_DISTANCE = 14,
        LF_POSITIONING_DISTANCE_2 = 15,
        LF_CURVE_PT_X = 16,
        LF_CURVE_PT_Y = 17,
        LF_CURVE_PT_Z = 18
    };
}
