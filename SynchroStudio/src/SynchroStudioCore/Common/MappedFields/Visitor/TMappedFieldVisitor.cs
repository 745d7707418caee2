/*
 * Base visitor for the mapped-field tree, with one virtual Visit overload per field type and a
 * matching postVisit for most of them, each doing nothing and returning true. Each shown field's
 * Accept passes itself typed as its own class, so the compiler picks the overload. Subclasses such
 * as the JSON import and export visitors override only the types they handle and inherit these
 * no-ops for the rest.
 */
using SynchroStudioCore.Common.MappedFields.Types;
namespace SynchroStudioCore.Common.MappedFields.Visitor
{
    /// <summary>
    /// Instantiable itself; an instance walks a tree without effect.
    /// </summary>
    public class TMappedFieldVisitor
    {
        #region Constructors and destructors

        public TMappedFieldVisitor()
        {
        }

        #endregion

        #region Methods
        /// <summary>
        /// Scalar Accept methods return this result directly to their caller.
        /// </summary>
        public virtual bool Visit(TByteField aField)
        {
            return true;
        }
        public virtual bool Visit(TWordField aField)
        {
            return true;
        }
        public virtual bool Visit(TLongIntField aField)
        {
            return true;
        }
        /// <summary>
        /// For container fields, Visit runs before their children and postVisit after them, which
        /// the JSON visitors use to push and pop their stacks.
        /// </summary>
        public virtual bool Visit(TRecordField aField)
        {
            return true;
        }
        public virtual bool Visit(TArrayField aField)
        {
            return true;
        }
        public virtual bool Visit(TObjectField aField)
        {
            return true;
        }
        public virtual bool Visit(TIntegerField aField)
        {
            return true;
        }
        /// <summary>
        /// Neither JSON visitor overrides the TCardinalField overloads, so those fields fall back
        /// to these no-ops there.
        /// </summary>
        public virtual bool Visit(TCardinalField aField)
        {
            return true;
        }
        public virtual bool Visit(TSmallIntField aField)
        {
            return true;
        }
        public virtual bool Visit(TBooleanField aField)
        {
            return true;
        }
        public virtual bool Visit(TSingleField aField)
        {
            return true;
        }
        public virtual bool Visit(TDoubleField aField)
        {
            return true;
        }
        public virtual bool Visit(TShortStringField aField)
        {
            return true;
        }
        /// <summary>
        /// Every TStringifiedField subclass arrives here; there is no matching postVisit overload.
        /// </summary>
        public virtual bool Visit(TStringifiedField aField)
        {
            return true;
        }
        public virtual bool Visit(TStringField aField)
        {
            return true;
        }
        public virtual bool Visit(TBase64StringField aField)
        {
            return true;
        }
        /// <summary>
        /// The scalar postVisit overloads are not overridden by either JSON visitor; they complete
        /// the set for visitors that need an after-step.
        /// </summary>
        public virtual bool postVisit(TByteField aField)
        {
            return true;
        }
        public virtual bool postVisit(TWordField aField)
        {
            return true;
        }
        public virtual bool postVisit(TLongIntField aField)
        {
            return true;
        }
        public virtual bool postVisit(TRecordField aField)
        {
            return true;
        }
        public virtual bool postVisit(TObjectField aField)
        {
            return true;
        }
        public virtual bool postVisit(TIntegerField aField)
        {
            return true;
        }
        public virtual bool postVisit(TCardinalField aField)
        {
            return true;
        }
        public virtual bool postVisit(TSmallIntField aField)
        {
            return true;
        }
        public virtual bool postVisit(TBooleanField aField)
        {
            return true;
        }
        public virtual bool postVisit(TDoubleField aField)
        {
            return true;
        }
        public virtual bool postVisit(TSingleField aField)
        {
            return true;
        }
        public virtual bool postVisit(TShortStringField aField)
        {
            return true;
        }
        public virtual bool postVisit(TArrayField aField)
        {
            return true;
        }
        public virtual bool postVisit(TStringField aField)
        {
            return true;
        }
        public virtual bool postVisit(TBase64StringField aField)
        {
            return true;
        }

        #endregion
    }
}
