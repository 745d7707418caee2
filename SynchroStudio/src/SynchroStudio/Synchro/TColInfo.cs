// A column of a property sheet (TPropSheet), as TRowInfo beside it describes a row: the approach (or phase,
// signal head) the column's data belongs to, its direction, the label and picture of its header cell and its
// back color. Callers build it as new TColInfo(approachId, direction, label, pictureId, backColor).
namespace SynchroStudio.Synchro;

public class TColInfo
{
    public int mColApproachId;
    public int mColDirection;
    public string mColLabel = string.Empty;
    public int mColPictureId;
    public int mColBackColor;

    /// <summary>
    /// Values are stored as given; a null label replaces the empty default, so mColLabel can be
    /// null after construction.
    /// </summary>
    public TColInfo(int approachId, int direction, string label, int pictureId, int backColor)
    {
        mColApproachId = approachId;
        mColDirection = direction;
        mColLabel = label;
        mColPictureId = pictureId;
        mColBackColor = backColor;
    }
}
