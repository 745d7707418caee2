/*
 * Product kinds, and the results a validation check can report.
 */
namespace SynValidateFrm
{
  public enum eProduct { ptSimTrafficCI, ptSimTraffic, ptSynchro, ptSimTrafficToll };
  public enum eValidate { valValid, valInvalidKey, valExpired, valVersion,
    valProduct, valSeats, valDateChange, valExpireSoon, valDemo };
}
