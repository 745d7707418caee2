/*
 * A mapped field that groups child fields and indexes them by Name for FieldByName. When FieldName
 * is set, it holds the object read through GetValue so its children can be remapped against it.
 * Accept visits this node, then each child, then writes Value back through SetValue before
 * postVisit, so the write-back follows every child visit.
 */
using SynchroStudioCore.Common.MappedFields.Visitor;
using System.Collections.Generic;
using System.Reflection;

namespace SynchroStudioCore.Common.MappedFields.Types
{
    public class TObjectField : TMultiMappedField
    {
        protected Dictionary<string, TMappedField> FDictionary = new Dictionary<string, TMappedField>();

        public TObjectField() : base()
        {
        }

        public override void Add(TMappedField aField)
        {
            base.Add(aField);
            // Dictionary.Add throws ArgumentException on a duplicate Name after base.Add has
            // already run, so a duplicate leaves the child in the base list but not in the lookup.
            FDictionary.Add(aField.Name, aField);
        }

        public override bool Accept(TMappedFieldVisitor aMappedFieldVisitor)
        {
            aMappedFieldVisitor.Visit(this);

            foreach (var child in FChildFields)
            {
                child.Accept(aMappedFieldVisitor);
            }


            if (FieldName != string.Empty)
            {
                SetValue(this.Value);
            }

            aMappedFieldVisitor.postVisit(this);

            return true;
        }

        public override void RemapValue(object owner)
        {
            _owner = owner;
            if (FieldName != string.Empty)
            {
                Value = GetValue();

                foreach (var child in FChildFields)
                {
                    // Children are remapped against the freshly read Value rather than the owner,
                    // so nested fields resolve against this object. With an empty FieldName, no
                    // child is remapped.
                    child.RemapValue(Value);
                }
            }
        }
        /// <summary>
        /// aName need to be uniuqe
        /// </summary>
        public TObjectField(string aName, object owner) : base(aName, owner)
        {
            if (FieldName != string.Empty)
            {
                Value = GetValue();
            }
            FDictionary = new Dictionary<string, TMappedField>();
        }
        /// <summary>
        /// aName and fieldName need to be uniuqe
        /// </summary>
        public TObjectField(string aName, string fieldName, object owner) : base(aName, fieldName, owner)
        {
            if (FieldName != string.Empty)
            {
                Value = GetValue();
            }
            FDictionary = new Dictionary<string, TMappedField>();
        }

        public TMappedField FieldByName(string aName)
        {
            TMappedField retVal = null;
            FDictionary.TryGetValue(aName, out retVal);

            return retVal;
        }
    }
}
