using System;
using System.Collections.Generic;
using System.Linq;

namespace SynchroStudioCore.Models.V12.Core
{
    // The scenarios of one network object, by scenario id. A master dictionary (the network's) passes
    // the removal of a scenario on to the dictionaries of the objects below it.
    public class TScenarioDictionary<TValue> : IMasterScenarioDictionary<TValue> where TValue : TScenarioBase
    {
        public Dictionary<Guid, TValue> dict = new Dictionary<Guid, TValue>();

        private readonly Func<TValue> FCreateValue;
        private readonly Func<Guid> FSelectedID;
        private readonly List<IScenarioDictionary> FChildren = new List<IScenarioDictionary>();

        // aCreateValue makes the object for a scenario the dictionary does not hold yet;
        // aSelectedID gives the id of the scenario that is selected now.
        public TScenarioDictionary(Func<TValue> aCreateValue, Func<Guid> aSelectedID)
        {
            FCreateValue = aCreateValue;
            FSelectedID = aSelectedID;
        }

        /// <summary>
        /// This is a copy, so callers may Remove keys while walking it.
        /// </summary>
        public List<Guid> DictKeys => dict.Keys.ToList();

        public TValue Selected()
        {
            return Lookup(FSelectedID());
        }

        /// <summary>
        /// Never returns null. A missing scenario is made, stamped with the key and stored.
        /// </summary>
        public TValue Lookup(Guid key)
        {
            if (!dict.TryGetValue(key, out TValue value))
            {
                value = FCreateValue();
                value.scenarioID = key;
                dict.Add(key, value);
            }
            return value;
        }

        public void empty()
        {
            // Values are disposed before the dictionary lets go of them, and the children are
            // emptied after.
            foreach (TValue value in dict.Values)
            {
                value.Dispose();
            }
            dict.Clear();
            foreach (IScenarioDictionary child in FChildren)
            {
                child.empty();
            }
        }

        public void Remove(Guid key)
        {
            // Children get the removal even when this dictionary held no value for the key.
            if (dict.Remove(key, out TValue value))
            {
                value.Dispose();
            }
            foreach (IScenarioDictionary child in FChildren)
            {
                child.Remove(key);
            }
        }

        /// <summary>
        /// Either way the key holds a value afterwards: an existing one is cleared in place and a
        /// missing one is made.
        /// </summary>
        public void CheckCreateValueClear(Guid key)
        {
            if (dict.TryGetValue(key, out TValue value))
            {
                value.clear();
            }
            else
            {
                Lookup(key);
            }
        }

        public void AddChildDictionary(IScenarioDictionary value)
        {
            // A child added twice would be emptied twice and told of each removal twice.
            if (!FChildren.Contains(value))
            {
                FChildren.Add(value);
            }
        }

        public void RemoveChildDictionary(IScenarioDictionary value)
        {
            FChildren.Remove(value);
        }
    }
}
