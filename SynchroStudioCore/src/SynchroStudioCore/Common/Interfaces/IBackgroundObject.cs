/*
 * Contract for a background object that reads itself from a buffered DXF file, DXF or SHP, writes
 * DXF with an int nPrec, and loads a picture.
 */
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioCore.Common.Interfaces
{
    public interface IBackgroundObject
    {
        void ReadDXFObjectFromBuffer(DBufferedFile bf, bool isMetric, string dxfFile);
        void WriteDXF(string dxfFile, int nPrec);
        void ReadBackObjFromDXF(bool isMetric);
        void ReadBackObjFromSHP(bool isMetric);
        void LoadBackObjPicture(string defaultFolder);
    }

}
