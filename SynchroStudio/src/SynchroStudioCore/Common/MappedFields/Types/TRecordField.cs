/*
 * Object field that adds nothing beyond constructors; its distinct type lets visitors select the
 * TRecordField overloads of Visit and postVisit, which the JSON exporter handles just like an
 * object.
 */
using SynchroStudioCore.Common.MappedFields.Visitor;
namespace SynchroStudioCore.Common.MappedFields.Types
{
    public class TRecordField : TObjectField
    {
        #region Constructors and destructors

        public TRecordField() :
            base()
        {
        }

        #endregion New

        #region Properties


        #endregion

        #region Methods
        public TRecordField(string aName, object owner) : base(aName, owner)
        {
        }

        public TRecordField(string aName, string fieldName, object owner) : base(aName, fieldName, owner)
        {
        }

        #endregion
    }
}
