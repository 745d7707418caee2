/*
 * Models a tree of named components, each with an owner, a list of children reached through the
 * Components indexer, and a list of components linked to it for free notification. Setting Name
 * goes through SetName, which checks the identifier and asks the owner to validate the rename
 * against sibling names before storing it. With no owner, the component validates the rename
 * itself. FreeNotification links two components in both directions, and RemoveFreeNotification
 * unlinks both sides.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace AdditionalClasses
{
    public partial class TComponent : IInterface, IInterfaceComponentReference
    {
        /// <summary>
        /// Indexer wrapper: Components[i] returns GetComponent(i) of the owning component, so the
        /// child list must exist and i must be in range.
        /// </summary>
        public class TComponentsType
        {
            private TComponent _tcomponent;

            public TComponentsType(TComponent baseClass)
            {
                this._tcomponent = baseClass;
            }

            public TComponent this[int index]
            {
                get
                {
                    return this._tcomponent.GetComponent(index);
                }
            }
        }

        private string _fName = string.Empty;

        private TComponent _fOwner;

        private SetOf<TComponentState> _fComponentState;

        private List<object> _fFreeNotifies;

        private List<object> _fComponents;

        public TComponentsType Components;

        public TComponent()
        {
            Components = new TComponentsType(this);
        }

        protected virtual void Notification(TComponent aComponent)
        {
            int num = 0;
            if (_fComponents != null)
            {
                num = _fComponents.Count - 1;
                // Children are notified from last to first, and after each step the index is
                // clamped to the current last element. If a notification shrinks the list, say
                // from 3 children to 1 after notifying index 2, the loop goes on at index 0
                // instead of running past the end.
                while (num >= 0)
                {
                    (_fComponents[num] as TComponent).Notification(aComponent);
                    num--;
                    if (num >= _fComponents.Count)
                    {
                        num = _fComponents.Count - 1;
                    }
                }
            }
        }
        public void RemoveFreeNotification(TComponent aComponent)
        {
            RemoveNotification(aComponent);
            aComponent.RemoveNotification(this);
        }

        private void RemoveNotification(TComponent aComponent)
        {
            if (_fFreeNotifies != null)
            {
                _fFreeNotifies.Remove(aComponent);
                if (_fFreeNotifies.Count == 0)
                {
                    // An empty list is dropped, so null means there are no links, and
                    // FreeNotification creates a new list when one is needed.
                    _fFreeNotifies = null;
                    _fFreeNotifies = null;
                }
            }
        }

        public void FreeNotification(TComponent aComponent)
        {
            // Components that share the same owner are not linked, but the free-notification state
            // flag is still set below.
            if (Owner == null || aComponent.Owner != Owner)
            {
                SetOf<TComponentState> cm_varComponentState = ComponentState;
                cm_varComponentState = cm_varComponentState.Union(aComponent.ComponentState);
                // Trace.Assert fails if the state of either component includes csDestroying.
                Trace.Assert(!cm_varComponentState.Contains(TComponentState.csDestroying), "Component already destroyed: " + Name);
                if (_fFreeNotifies == null)
                {
                    _fFreeNotifies = new List<object>();
                }
                // The membership check ends the mutual calls. A adds B and calls
                // B.FreeNotification(A), B adds A and calls back, and A finds B already listed and
                // stops.
                if (_fFreeNotifies.IndexOf(aComponent) < 0)
                {
                    _fFreeNotifies.Add(aComponent);
                    aComponent.FreeNotification(this);
                }
            }
            _fComponentState.Include(TComponentState.csFreeNotification);
        }

        protected void SetName(string newName)
        {
            if (_fName != newName)
            {
                if (newName != string.Empty)
                {
                    IsValidIdent(newName);
                }
                if (_fOwner != null)
                {
                    _fOwner.ValidateRename(this, _fName, newName);
                }
                else
                {
                    ValidateRename(null, _fName, newName);
                }
                SetReference(false);
                ChangeName(newName);
                SetReference(true);
            }
        }

        protected void ValidateRename(TComponent aComponent, string curName, string newName)
        {
            if (aComponent != null)
            {
                // Convert.ToBoolean is true for any non-zero compare result. The duplicate check
                // is skipped only for an equal-length change of letter case, such as "btn" to
                // "Btn", where FindComponent would otherwise find the component itself.
                if (curName.Length != newName.Length || Convert.ToBoolean(string.Compare(curName, newName, true)))
                {
                    if (aComponent.Owner == this)
                    {
                        if (FindComponent(newName) != null)
                        {
                            throw new ArgumentException("A component named " + newName + " already exists");
                        }
                    }
                }
            }
            // While designing, each owner up the chain also validates the rename.
            if (_fComponentState.Contains(TComponentState.csDesigning) && Owner != null)
            {
                Owner.ValidateRename(aComponent, curName, newName);
            }
        }

        public TComponent FindComponent(string aName)
        {
            TComponent rslt = null;
            int num = 0;
            if (aName != string.Empty && _fComponents != null)
            {
                num = 0;
                while (num <= _fComponents.Count - 1)
                {
                    rslt = (TComponent)_fComponents[num];
                    // Names match ignoring case and the first match wins; an empty name or a
                    // missing child list gives null.
                    if (rslt._fName.Length == aName.Length &&
                       string.Compare(rslt._fName, aName, true) == 0)
                    {
                        return rslt;
                    }
                    num++;
                }
            }
            rslt = null;
            return rslt;
        }

        private void SetReference(bool enable)
        {
            if (_fOwner != null && _fOwner.FieldAddress(_fName) != null)
            {
            }
        }

        protected void ChangeName(string newName)
        {
            _fName = newName;
        }

        public int GetComponentCount()
        {
            int rslt = 0;
            if (_fComponents != null)
            {
                rslt = (int)_fComponents.Count;
            }
            else
            {
                rslt = 0;
            }
            return rslt;
        }

        private TComponent GetComponent(int aIndex)
        {
            TComponent rslt = null;
            // No bounds check is made here, and a list element that is not a TComponent comes back
            // as null.
            rslt = _fComponents[aIndex] as TComponent;
            return rslt;
        }

        public string Name
        {
            get
            {
                return _fName;
            }
            set
            {
                SetName(value);
            }
        }

        public TComponent Owner
        {
            get
            {
                return _fOwner;
            }
        }

        public SetOf<TComponentState> ComponentState
        {
            get
            {
                return _fComponentState;
            }
        }

        public int ComponentCount
        {
            get
            {
                return GetComponentCount();
            }
        }
    }
}
