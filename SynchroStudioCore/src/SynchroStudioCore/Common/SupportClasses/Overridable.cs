/*
 * Small reference wrappers around single values. Callers share one P* instance, so a callee can
 * write Value and the caller sees the change, and each wrapper converts implicitly to its
 * underlying type. Overridable is a sequentially laid out struct holding one int, with a preset
 * instance named DataNotOverridenValue.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace SynchroStudioCore.Common.SupportClasses
{
    public class PInteger
    {
        public int Value = 0;

        /// <summary>
        /// Converting a null PInteger throws NullReferenceException; PDouble is the only wrapper
        /// here that maps null to 0.
        /// </summary>
        public static implicit operator int(PInteger pointer)
        {
            return pointer.Value;
        }
    }

    public class PString
    {
        public string Value = null;

        public static implicit operator string(PString pointer)
        {
            return pointer.Value;
        }
    }

    public class PUInteger
    {
        public uint Value = 0;

        public static implicit operator uint(PUInteger pointer)
        {
            return pointer.Value;
        }
    }

    public class PDouble
    {
        public double Value = 0;

        public static implicit operator double(PDouble pointer)
        {
            if (pointer == null)
                return 0;

            return pointer.Value;
        }
    }

    public class PBoolean
    {
        public bool Value = false;

        public static implicit operator bool(PBoolean pointer)
        {
            return pointer.Value;
        }
    }

    public class PFloat
    {
        public float Value;

        public static implicit operator float(PFloat pointer)
        {
            return pointer.Value;
        }
    }

    public class PShort
    {
        public short Value = 0;

        public static implicit operator short(PShort pointer)
        {
            return pointer.Value;
        }
    }

    public class PGuid
    {
        public Guid Value = new Guid();

        public static implicit operator Guid(PGuid pointer)
        {
            return pointer.Value;
        }
    }

    public class PByte
    {
        public byte Value = 0;

        public static implicit operator byte(PByte pointer)
        {
            return pointer.Value;
        }
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct Overridable
    {
        /// <summary>
        /// Sequential layout with this single int makes the struct marshal as a plain 4-byte
        /// integer.
        /// </summary>
        public int mDataAndFlag;

        /// <summary>
        /// Its mDataAndFlag is -9999. Being static readonly, the field cannot be reassigned, though
        /// copies taken from it can be changed.
        /// </summary>
        public static readonly Overridable DataNotOverridenValue = new Overridable()
        {
            mDataAndFlag = -9999
        };
    }
}
