/*
 * Contract to add comment, date and time values and read back the comment and TVolumeStyle.
 */
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioCore.Common.Interfaces
{
    public interface IDataAccView
    {
        void AddComment(string str);
        void AddDate(long dat);
        void AddTime(long t,  int dur);
        string GetComment();
        TVolumeStyle GetVolumeStyle();
    }
}
