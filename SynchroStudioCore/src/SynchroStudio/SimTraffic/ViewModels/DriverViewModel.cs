using SynchroStudio.Graphics;

namespace SynchroStudio.SimTraffic.ViewModels
{
    // A driver type's column of TParamWnd's drivers grid (the rows TParamWnd adds name its fields). Decelerations
    // show with one decimal more than the type keeps them (ft/s^2 x10, metric dm/s^2 x10 = m/s^2 x100); headways are
    // kept in hundredths of a second.
    public class DriverViewModel : SimParamsViewModel
    {
        /// <summary>
        /// Must be set before the grid reads any property, since every getter and setter indexes
        /// mDriverTypes by ColumnId.
        /// </summary>
        public TVehicleTypes VehTypes { get; set; }

        public int YellowDecel
        {
            // Rounds, so a kept value of 12.34 shows as 123 and writing 123 back stores 12.3.
            get { return (int)System.Math.Round(VehTypes.mDriverTypes[ColumnId].yellowDecel * 10); }
            // Divides by 10.0 rather than 10, because integer division would drop the decimal (123
            // / 10 = 12).
            set { VehTypes.mDriverTypes[ColumnId].yellowDecel = value / 10.0; NotifyPropertyChanged(); }
        }

        public int CourtesyDecel
        {
            get { return (int)System.Math.Round(VehTypes.mDriverTypes[ColumnId].yieldDecel * 10); }
            set { VehTypes.mDriverTypes[ColumnId].yieldDecel = value / 10.0; NotifyPropertyChanged(); }
        }

        public int Headway0
        {
            // Headways pass through unscaled, unlike the decelerations.
            get { return VehTypes.mDriverTypes[ColumnId].headway0; }
            set { VehTypes.mDriverTypes[ColumnId].headway0 = value; NotifyPropertyChanged(); }
        }

        public int Headway20
        {
            get { return VehTypes.mDriverTypes[ColumnId].headway20; }
            set { VehTypes.mDriverTypes[ColumnId].headway20 = value; NotifyPropertyChanged(); }
        }

        public int Headway50
        {
            get { return VehTypes.mDriverTypes[ColumnId].headway50; }
            set { VehTypes.mDriverTypes[ColumnId].headway50 = value; NotifyPropertyChanged(); }
        }

        public int Headway80
        {
            get { return VehTypes.mDriverTypes[ColumnId].headway80; }
            set { VehTypes.mDriverTypes[ColumnId].headway80 = value; NotifyPropertyChanged(); }
        }
    }
}
