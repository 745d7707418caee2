/*
 * A TComponent subtype that adds only a public parameterless constructor.
 */
namespace SynchroStudioCore.Common.SupportClasses
{
    public class TDataModule : TComponent
    {
        public TDataModule() { }
    }
}
