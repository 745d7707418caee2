using System;
using System.Collections;
using System.Reflection;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Interfaces;

namespace SynchroStudioCore.Models.V12.Core
{
    // The scenario part of a network object: the data that one scenario can hold apart from another.
    // Its fields reach files and copies through the field map the subclasses build.
    public class TScenarioBase : BaseClass
    {
        public Guid scenarioID;

        public TScenarioBase(IBaseClass own, IBaseClass net) : base(own, net)
        {
        }

        // Resets every data field of the scenario to its empty value.
        public override void clear()
        {
            // Walks from the runtime class up to, but not including, TScenarioBase, so scenarioID
            // and the base class's fields are left to base.clear. DeclaredOnly visits each field
            // once.
            for (Type type = GetType(); type != typeof(TScenarioBase); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public))
                {
                    object value = field.GetValue(this);
                    if (value is Array array)
                    {
                        // Arrays keep their object and their length; only their elements return to
                        // default.
                        Array.Clear(array);
                    }
                    else if (field.FieldType == typeof(string))
                    {
                        field.SetValue(this, string.Empty);
                    }
                    else if (field.FieldType.IsValueType)
                    {
                        // Value-type fields, enums included, get their zero value.
                        field.SetValue(this, Activator.CreateInstance(field.FieldType));
                    }
                    else
                    {
                        field.SetValue(this, null);
                    }
                }
            }
            base.clear();
        }
    }
}
