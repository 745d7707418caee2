/*
 * Tracks a component's name, owner, state set and child list, and pairs components for mutual free
 * notification. Renaming goes through SetName, which checks the identifier and asks the owner (or
 * the component itself) to ValidateRename so no sibling already uses the name, then stores it.
 * FreeNotification registers two components in each other's _fFreeNotifies lists, and
 * RemoveFreeNotification undoes both sides. Components and ComponentCount read _fComponents, which
 * counts as empty while it is null.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using SynchroStudioCore.Common.Interfaces;

namespace SynchroStudioCore.Common.SupportClasses
{
	public partial class TComponent : IInterface, IInterfaceComponentReference
	{
		public class TComponentsType
		{
			private TComponent _tcomponent;

			public TComponentsType(TComponent baseClass)
			{
				_tcomponent = baseClass;
			}

			// Define the indexer.
			public TComponent this[int index]
			{
				get { return _tcomponent.GetComponent(index); }
			}
		}

		private string _fName = string.Empty;
		private TComponent _fOwner;
		private SetOf<TComponentState> _fComponentState;
		private List<object> _fFreeNotifies;
		private List<object> _fComponents;
		public TComponent.TComponentsType Components;

		public TComponent()
		{
			Components = new TComponentsType(this);
		}

		protected virtual void Notification(TComponent aComponent)
		{
			int i = 0;

			if (_fComponents != null)
			{
				// Children are notified from last to first; if a callback shrinks the list, the
				// index is pulled back to the new last entry so it stays in range.
				i = _fComponents.Count - 1;
				while (i >= 0)
				{
					(_fComponents[i] as TComponent).Notification(aComponent);
					i--;
					if (i >= _fComponents.Count)
						i = _fComponents.Count - 1;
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
					// An emptied list is dropped to null; FreeNotification creates a new one when
					// it is needed again.
					_fFreeNotifies = null;
					_fFreeNotifies = null;
				}
			}
		}

		public void FreeNotification(TComponent aComponent)
		{
			if (Owner == null || aComponent.Owner != Owner)
			{
				// Neither component may be in csDestroying; the union of both state sets is
				// checked in one test.
				SetOf<TComponentState> State = ComponentState + aComponent.ComponentState;
				Trace.Assert(!State.Contains(TComponentState.csDestroying), "Component already destroyed: " + Name);
				if (_fFreeNotifies == null)
					_fFreeNotifies = new List<object>();
				// This membership check ends the mutual calls: A adds B and calls
				// B.FreeNotification(A), B adds A and calls back, and A finds B already listed, so
				// it stops.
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
					IsValidIdent(newName);
				if (_fOwner != null)
					_fOwner.ValidateRename(this, _fName, newName);
				else
					this.ValidateRename(null, _fName, newName);
				SetReference(false);
				ChangeName(newName);
				SetReference(true);
			}
		}

		protected void ValidateRename(TComponent aComponent, string curName, string newName)
		{
			// A rename that only changes letter case (same length, case-insensitive equal) skips
			// the duplicate check; otherwise a name already used by another child of this owner is
			// rejected.
			if (aComponent != null &&
			   (curName.Length != newName.Length || string.Compare(curName, newName, ignoreCase: true) != 0))
			{
				if (aComponent.Owner == this && FindComponent(newName) != null)
					throw new InvalidOperationException("A component named " + newName + " already exists.");
			}
			// While designing, the same check repeats up the owner chain.
			if (_fComponentState.Contains(TComponentState.csDesigning) && Owner != null)
				Owner.ValidateRename(aComponent, curName, newName);
		}

		public TComponent FindComponent(string aName)
		{
			TComponent Result = null;
			int I = 0;

			if (aName != string.Empty && _fComponents != null)
			{
				I = 0;
				for (; I <= _fComponents.Count - 1; I++)
				{
					Result = (TComponent)(_fComponents[I]);
					// Matching is case-insensitive and returns the first hit; an empty name or no
					// children gives null.
					if (Result._fName.Length == aName.Length && string.Compare(Result._fName, aName, ignoreCase: true) == 0)
						return Result;
				}
			}
			Result = null;

			return Result;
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
			var _GetComponentCount = 0;

			if (_fComponents != null)
			{
				_GetComponentCount = _fComponents.Count;
			}
			else
			{
				_GetComponentCount = 0;
			}

			return _GetComponentCount;
		}

		private TComponent GetComponent(int aIndex)
		{
			return _fComponents[aIndex] as TComponent;
		}

		public string Name
		{
			get { return _fName; }
			set { SetName(value); }
		}

		public TComponent Owner => _fOwner;

		public SetOf<TComponentState> ComponentState => _fComponentState;

		public int ComponentCount => GetComponentCount();
	}
}
