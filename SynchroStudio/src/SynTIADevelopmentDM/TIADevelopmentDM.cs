/*
 * Plain record for one development entry: two ids, name and description, five people fields, two
 * dates, two points and four boolean options, copied by value as a struct.
 */
using System;

using Syrolio.Synchro;
using linecalc6;

namespace SynTIADevelopmentDM
{
  public struct TDevelopment
  {
    public long ID;
    public long TIA_ID;
    public string Name;
    public string Desc;
    public string Owner;
    public string Designer;
    public string Engineer;
    public string Builder;
    public string Analyst;
    public DateTime ADate;
    public DateTime ODate;
    public PointInfo P1;
    public PointInfo P2;
    public bool Include;
    public bool RouteTime;
    public string TGFileName;
    public bool PassBy;
  }
  
}
