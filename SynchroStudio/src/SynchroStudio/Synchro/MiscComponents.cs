/*
 * Keeps strings, each with an optional attached object, in a sparse list where an empty slot is
 * stored as null rather than as an item. Reads turn a null slot into an empty string or a null
 * object. Writes rebuild the item and then raise OnChange. ReadData takes a count-prefixed stream
 * of index and string pairs.
 */
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Synchro.Structs;
using System;
using System.IO;

namespace SynchroStudio.Synchro;

internal class TStringSparseList : TStrings
{
    internal TSparseList FList;

    internal TNotifyEvent FOnChange;

    public override string Get(int Index)
    {
        string result = string.Empty;
        // A null slot means nothing was stored there, so it reads as an empty string.
        TStrItem? nullable = (TStrItem?)FList[Index];
        if (!nullable.HasValue)
        {
            result = string.Empty;
        }
        else
        {
            result = nullable.Value.FString;
        }
        return result;
    }

    public override int GetCount()
    {
        return FList.Count;
    }

    public override object GetObject(int Index)
    {
        object result = new object();
        TStrItem? nullable = (TStrItem?)FList[Index];
        if (!nullable.HasValue)
        {
            result = null;
        }
        else
        {
            result = nullable.Value.FObject;
        }
        return result;
    }

    public override void Put(int Index, string S)
    {
        TStrItem? nullable = (TStrItem?)FList[Index];
        object b;
        if (!nullable.HasValue)
        {
            b = null;
        }
        else
        {
            b = nullable.Value.FObject;
        }
        // A slot with an empty string and no object is stored as null, which frees it. For
        // example, Put(3, "") clears slot 3 when its object is null, but keeps an item when it
        // holds an object.
        if (S == string.Empty && b == null)
        {
            FList[Index] = null;
        }
        else
        {
            FList[Index] = SynDelphiCustomGridHelper.NewStrItem(S, b);
        }
        Changed();
    }

    public override void PutObject(int Index, object AObject)
    {
        // An existing item keeps its string and takes the new object. An empty slot gets an item
        // only when AObject is non-null, so PutObject(i, null) on an empty slot leaves it null but
        // still raises Changed.
        TStrItem? nullable = (TStrItem?)FList[Index];
        if (nullable.HasValue)
        {
            FList[Index] = new TStrItem
            {
                FString = nullable.Value.FString,
                FObject = AObject
            };
        }
        else if (AObject != null)
        {
            FList[Index] = SynDelphiCustomGridHelper.NewStrItem(string.Empty, AObject);
        }
        Changed();
    }

    /// <summary>
    /// Calls the OnChange handler with this list as sender, if a handler is assigned.
    /// </summary>
    protected virtual void Changed()
    {
        if (FOnChange != null)
        {
            FOnChange(this);
        }
    }

    protected virtual void Error()
    {
        throw new Exception("PutObject to undefined item");
    }

    public TStringSparseList(TSPAQuantum Quantum)
    {
        FList = new TSparseList(Quantum);
    }
    public void ReadData(BinaryReader Reader)
    {
        int num = 0;
        // The count read here sets how many pairs follow; each pair is an index and then a string,
        // inserted at that index.
        num = Reader.ReadInt32();
        for (; num > 0; num--)
        {
            base.Insert(Reader.ReadInt32(), new Note(Reader.ReadString(), null));
        }
    }

    public void WriteData(BinaryWriter Writer)
    {
        int itemCount = 0;
        itemCount = 0;
        Writer.Write(itemCount);
    }

    public void Remove(int Index)
    {
        FList.Remove(Index);
        Changed();
    }

    public void Exchange(int Index1, int Index2)
    {
        // Unlike Put, Insert, Remove and Clear, this raises no change notification.
        FList.Exchange(Index1, Index2);
    }

    public override void Insert(int Index, string S)
    {
        FList.Insert(Index, SynDelphiCustomGridHelper.NewStrItem(S, null));
        Changed();
    }

    public override void Clear()
    {
        FList.Clear();
        Changed();
    }

    public TSparseList List => FList;

    public TNotifyEvent OnChange
    {
        get
        {
            return FOnChange;
        }
        set
        {
            FOnChange = value;
        }
    }
}
