/*
 * Declares the accept side of visitor rendering for report components.
 */
namespace SynchroStudioCore.Models.Reports.Interfaces
{
    public interface IReportRenderable
    {
        void Accept(IReportRenderer renderer);
    }
}
