/*
 * Exposes one vehicle type, the entry of VehTypes.vehTypes at the base class's ColumnId, as
 * bindable properties. Each property reads or writes that entry's field directly, and each setter
 * raises a change notice even when the value is unchanged. VehTypes must be assigned and ColumnId
 * must be a valid index before any property is used. Otherwise a NullReferenceException or an
 * index error follows.
 */
using SynchroStudio.Graphics;

namespace SynchroStudio.SimTraffic.ViewModels
{
    public class VehicleViewModel : SimParamsViewModel
    {
        public TVehicleTypes VehTypes { get; set; }

        public string VehicleName
        {
            get { return VehTypes.vehTypes[ColumnId].name; }
            set { VehTypes.vehTypes[ColumnId].name = value; NotifyPropertyChanged(); }
        }

        public int VehicleOccurence
        {
            get { return VehTypes.vehTypes[ColumnId].occurance; }
            set { VehTypes.vehTypes[ColumnId].occurance = value; NotifyPropertyChanged(); }
        }

        /// <summary>
        /// Always reports the fixed text "File" and discards writes, so this property is not tied
        /// to the entry.
        /// </summary>
        public string Acceleration
        {
            get { return "File"; }
            set { }
        }

        /// <summary>
        /// Length, width and occupancy pass the stored integer fields through with no unit
        /// conversion.
        /// </summary>
        public int VehicleLength
        {
            get { return VehTypes.vehTypes[ColumnId].length10; }
            set { VehTypes.vehTypes[ColumnId].length10 = value; NotifyPropertyChanged(); }
        }

        public int VehicleWidth
        {
            get { return VehTypes.vehTypes[ColumnId].width10; }
            set { VehTypes.vehTypes[ColumnId].width10 = value; NotifyPropertyChanged(); }
        }

        public int VehicleFleet
        {
            get { return VehTypes.vehTypes[ColumnId].fleet; }
            set { VehTypes.vehTypes[ColumnId].fleet = value; NotifyPropertyChanged(); }
        }

        public int Occupancy
        {
            get { return VehTypes.vehTypes[ColumnId].occupancy10; }
            set { VehTypes.vehTypes[ColumnId].occupancy10 = value; NotifyPropertyChanged(); }
        }

        public string GraphicsShape
        {
            get { return VehTypes.vehTypes[ColumnId].shape; }
            set { VehTypes.vehTypes[ColumnId].shape = value; NotifyPropertyChanged(); }
        }

        public int TableIndex
        {
            get { return VehTypes.vehTypes[ColumnId].tableIndex; }
            set { VehTypes.vehTypes[ColumnId].tableIndex = value; NotifyPropertyChanged(); }
        }
    }
}
