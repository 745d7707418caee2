/*
 * Base of every mapped field. It binds a JSON-facing name to one field or property of an owner
 * object, resolves that member once in the constructor, and reads or writes it by reflection.
 * Subclasses build a typed PValue on GetValue and SetValue and dispatch themselves to a visitor in
 * Accept. A missing member is not an error: reads return null and writes do nothing.
 */
using SynchroStudioCore.Common.MemberDict;
using System;
using System.Linq;
using System.Reflection;

using SynchroStudioCore.Common.MappedFields.Visitor;
namespace SynchroStudioCore.Common.MappedFields.Types
{
    public abstract class TMappedField
    {
        #region Private attributes
        /// <summary>
        /// The resolved member, or null when the name was not found or the parameterless
        /// constructor was used.
        /// </summary>
        MemberInfo FMember;
        #endregion
        public abstract bool Accept(TMappedFieldVisitor aMappedFieldVisitor);

        protected string FieldName = string.Empty;
        protected string JsonName = string.Empty;

        protected object _owner;

        #region Constructors and destructors

        public TMappedField()
        {
        }

        /// <summary>
        /// Uses the same text as both the JSON name and the member name.
        /// </summary>
        public TMappedField(string aName, object owner) : this(aName, aName, owner)
        { }



        public TMappedField(string aName, string fieldName, object owner)
        {
            FieldName = fieldName;
            JsonName = aName;
            _owner = owner;
            if (owner is IMemberDict)
            {
                // Owners implementing IMemberDict supply the member themselves, and the reflection
                // search below is skipped.
                FMember = ((IMemberDict)owner).GetSingleMember(fieldName); ;
            }
            else
            {
                var type = owner.GetType();
                // Fields are listed before properties, so a field wins over a property of the same
                // name; private members declared in base classes are not returned by this search.
                FMember = type.GetFields(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Cast<MemberInfo>().Concat(type.GetProperties(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance)).ToList().Find(m => m.Name == fieldName);
            }
        }

        #endregion

        #region Properties

        public String Name
        {
            get
            {
                return JsonName;
            }
        }
        #endregion

        #region Methods
        public virtual void RemapValue(object owner)
        {
            // Only the owner changes and FMember stays as resolved, so the new owner must be of a
            // type the member belongs to.
            _owner = owner;
        }

        #region Conversion helpers
        public bool FieldExists()
        {
            return FMember != null;
        }
        protected object GetValue()
        {
            //check type of FMember and use correct method
            if (FMember is PropertyInfo)
            {
                return ((PropertyInfo)FMember).GetValue(_owner);
            }
            else if (FMember is FieldInfo)
            {
                return ((FieldInfo)FMember).GetValue(_owner);
            }
            else
            {
                return null;
            }

        }
        protected void SetValue(object value)
        {
            //check type of FMember and use correct method
            if (FMember is PropertyInfo)
            {
                ((PropertyInfo)FMember).SetValue(_owner, value);
            }
            else if (FMember is FieldInfo)
            {
                ((FieldInfo)FMember).SetValue(_owner, value);
            }
        }

        #endregion

        #endregion
    }
}
