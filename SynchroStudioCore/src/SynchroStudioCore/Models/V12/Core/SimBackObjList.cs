/*
 * Keeps a project's background objects in an ordered list that owns them. Add numbers each new
 * object by its position, while RemoveAt, Remove and Clear dispose what they drop. Assign refills
 * the list from another list's objects. ReadFromSTX and WriteToSTX move the list through an
 * ISimSettings section; because the writer puts Bing objects first, the order read back can differ
 * from the order held in memory.
 */
using System;
using System.Collections.Generic;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Graphics;
using SynchroStudioCore.Models.Interfaces;

namespace SynchroStudioCore.Models.V12.Core
{
    /// <summary>
    /// The background objects (bitmaps, DXF and shape files, Bing tiles) of a project, kept in the
    /// project's settings file section by section ("BackInfo0", "BackInfo1", ...).
    /// </summary>
    public class SimBackObjList
    {
        /// <summary>
        /// Handed to every TBackObj this list creates, in GetOrAddBackObj and ReadFromSTX.
        /// </summary>
        private readonly SynchroProjectModel _synchroProjectModel;
        private readonly List<TBackObj> _backObjs = new List<TBackObj>();

        public SimBackObjList(SynchroProjectModel synchroProjectModel)
        {
            _synchroProjectModel = synchroProjectModel;
        }

        public int Count => _backObjs.Count;

        public TBackObj GetBackObj(int index) => _backObjs[index];

        public void Add(TBackObj backObj)
        {
            // The ID is the count before the add, so the first object gets 0, and each ID equals
            // its index as long as nothing has been removed.
            backObj.mBackObjID = _backObjs.Count;
            _backObjs.Add(backObj);
        }

        public void RemoveAt(int index)
        {
            // The object is disposed before it leaves the list, so a caller must not use it
            // afterwards.
            _backObjs[index].Dispose();
            _backObjs.RemoveAt(index);
        }

        /// <summary>The background object of this file (import background, Bing tiles); a new one when the list has none.</summary>
        public TBackObj GetOrAddBackObj(string fileName)
        {
            // Takes the first object whose file name matches ignoring case, so "Map.BMP" finds
            // "map.bmp"; an empty list gives null.
            TBackObj backObj = _backObjs.Find(b => string.Equals(b.mBackObjFilename, fileName, StringComparison.OrdinalIgnoreCase));
            if (backObj == null)
            {
                backObj = new TBackObj(_synchroProjectModel) { mBackObjFilename = fileName };
                Add(backObj);
            }
            return backObj;
        }

        public void Remove(TBackObj backObj)
        {
            int index = _backObjs.IndexOf(backObj);
            if (index >= 0)
            {
                RemoveAt(index);
            }
        }

        public void Clear()
        {
            foreach (var backObj in _backObjs)
            {
                backObj.Dispose();
            }
            _backObjs.Clear();
        }

        public void Assign(SimBackObjList source)
        {
            Clear();
            for (int i = 0; i < source.Count; i++)
            {
                // Each source object goes through duplicate(), and Add renumbers the results 0, 1,
                // 2, ... in source order.
                Add(source.GetBackObj(i).duplicate());
            }
        }

        public bool IsChanged(SimBackObjList source)
        {
            // Compares position by position, so the same objects in another order count as
            // changed.
            if (source.Count != Count) return true;
            for (int i = 0; i < Count; i++)
            {
                if (_backObjs[i].IsChanged(source.GetBackObj(i))) return true;
            }
            return false;
        }

        public void ReadFromSTX(ISimSettings stxFile, string sect)
        {
            Clear();
            // The section as the program writes it (SIM_BackObjList, BackgroundObjectUnit.cs): "Number", then "BackInfo{i}".
            int count = stxFile.ReadInteger(sect, "Number", 0);
            for (int i = 0; i < count; i++)
            {
                var backObj = new TBackObj(_synchroProjectModel);
                backObj.ReadFromSTX(stxFile, sect, i);
                Add(backObj);
            }
        }

        public void WriteToSTX(ISimSettings stxFile, string sect)
        {
            // Erasing first drops entries left from a longer earlier list, such as BackInfo3 after
            // the list shrinks from four objects to three.
            stxFile.EraseSection(sect);
            stxFile.WriteInteger(sect, "Number", Count);
            // Bing tiles first, the other backgrounds after them (as SIM_BackObjList.WriteToSTX writes them).
            int n = 0;
            // FindAll keeps the list order inside each group, so [bitmap, Bing, DXF] is written as
            // BackInfo0 Bing, BackInfo1 bitmap, BackInfo2 DXF.
            foreach (var backObj in _backObjs.FindAll(b => b.IsBing()))
            {
                backObj.WriteToSTX(stxFile, sect, n++);
            }
            foreach (var backObj in _backObjs.FindAll(b => !b.IsBing()))
            {
                backObj.WriteToSTX(stxFile, sect, n++);
            }
        }
    }
}
