/*
 * COM-tagged contract with one method that returns a TComponent from the implementing object.
 */
using System;
using System.Runtime.InteropServices;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioCore.Common.Interfaces
{
    [Guid("E28B1858-EC86-4559-8FCD-6B4F824151ED")]
    public interface IInterfaceComponentReference
    {
        TComponent GetComponent();
    }
}
