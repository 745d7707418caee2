/*
 * Abstract base that gives derived types overridable hooks for copying, defining properties, owner
 * lookup, disposal and name path. Every default does nothing or returns null, so subclasses supply
 * any behaviour.
 */
using System;

namespace AdditionalClasses
{
    public abstract class TPersistent : IDisposable
    {
        protected virtual void AssignTo(TPersistent dest)
        {

        }

        protected virtual void DefineProperties(object filter)
        {

        }

        protected virtual TPersistent GetOwner()
        {
            return null;
        }

        public virtual void Dispose()
        {

        }

        public virtual void Assign(TPersistent source)
        {

        }

        public virtual string GetNamePath()
        {
            return null;
        }
    }
}
