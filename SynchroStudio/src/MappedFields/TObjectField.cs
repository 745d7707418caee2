/*
 * Mapped field for a nested object. It holds the child object in Value, keeps its child fields
 * both in order and by name, and drives a visitor through itself and then its children. After
 * every child has been visited, Accept writes Value back into the owner's member by reflection.
 * RemapValue points the field at a new owner and its children at the freshly read nested object.
 */
using System.Collections.Generic;
using System.Reflection;

namespace MappedFields
{
    public class TObjectField : TMultiMappedField
    {
        #region Protected attributes

        /// <summary>
        /// Name lookup for child fields, filled by Add alongside the ordered list; the named
        /// constructors replace this instance with a new empty one.
        /// </summary>
        protected Dictionary<string, TMappedField> FDictionary = new Dictionary<string, TMappedField>();
        #endregion
        #region Constructors and destructors

        public TObjectField() :
            base()
        {
        }

        #endregion New

        #region Methods

        public override void Add(TMappedField aField)
        {
            base.Add(aField);
            // On a duplicate Name, Dictionary.Add throws ArgumentException after base.Add has
            // already appended the field to the ordered list.
            FDictionary.Add(aField.Name, aField);
        }

        public override bool Accept(TMappedFieldVisitor aMappedFieldVisitor)
        {
            aMappedFieldVisitor.Visit(this);

            foreach (TMappedField tmpListField in FChildFields)
            {
                tmpListField.Accept(aMappedFieldVisitor);
            }

            // Runs after the children, so any changes they made inside the nested object reach the
            // owner; a field takes precedence over a property of the same name.
            if (FieldName != string.Empty)
            {
                //set value
                FieldInfo tmpFieldInfo = _owner.GetType().GetField(FieldName, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
                if (tmpFieldInfo != null)
                    tmpFieldInfo.SetValue(_owner, Value);
                else
                    _owner.GetType().GetProperty(FieldName, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).SetValue(_owner, Value, null);
            }

            aMappedFieldVisitor.postVisit(this);

            return true;
        }

        public override void RemapValue(object owner)
        {
            _owner = owner;
            // Children are remapped to the newly read Value rather than to the owner; with an
            // empty FieldName, nothing below this level is remapped.
            if (FieldName != string.Empty)
            {                    
                Value = GetValue();
                foreach (TMappedField tmpListField in FChildFields)
                {
                    tmpListField.RemapValue(Value);
                }
            }
        }

        #region Constructors and destructors

        public TObjectField(string aName, object owner) : base(aName, owner)
        {
            // Reads the nested object at construction, so Value is ready before any child field is
            // added.
            if(FieldName != string.Empty)
            {
                Value = GetValue();
            }
            FDictionary = new Dictionary<string, TMappedField>();
        }

        public TObjectField(string aName, string fieldName, object owner) : base(aName, fieldName, owner)
        {
            if(FieldName != string.Empty)
            {
                Value = GetValue();
            }
            FDictionary = new Dictionary<string, TMappedField>();
        }

        #endregion Constructors and destructors

        public TMappedField FieldByName(string aName)
        {
            // Returns null when no child has that name.
            TMappedField tmpMappedField = null;
            FDictionary.TryGetValue(aName, out tmpMappedField);
            return tmpMappedField; 
        }



        #endregion Methods
    }
}
