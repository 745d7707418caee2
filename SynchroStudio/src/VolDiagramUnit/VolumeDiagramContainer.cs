/*
 * Declares an interface, tagged with a fixed GUID, through which a holder returns its TVolDiagram.
 */
namespace VolDiagramUnit
{
    using System.Runtime.InteropServices;

    [GuidAttribute("58131BA1-98AF-40CD-9842-CE9A78E75BBF")]
	public interface IVolumeDiagramContainer
	{
		TVolDiagram GetVolDiagram();
	}
}
