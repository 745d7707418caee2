using System;
using System.Collections.Generic;
using System.Linq;

namespace SynchroStudioCore.Models.V12.Core {
    // There must be some way to cast from this to a typed version of this
    // We must make any needed casts in root
    // But for the moment we proceed abstractly
    public interface IScenarioDictionary {
        // Used to allow observer class to enumerate all notes.
        List<Guid> DictKeys {
            // Same contract as the V11 interface of this name, but a separate type; the two are
            // not interchangeable.
            get;
        }

        // Used when deleting
        void empty();

        // For when we want to delete a particular scenario-specific object
        void Remove(Guid key);

        // Used to avoid scenario duplication
        void CheckCreateValueClear(Guid key);
    }

    
}
