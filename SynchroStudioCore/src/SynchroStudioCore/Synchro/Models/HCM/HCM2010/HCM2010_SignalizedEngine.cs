using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using HCM6thLib;
using HCM7thLib;
using Newtonsoft.Json;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010.Structs;

// The HCM 2010 signalized engine that HCM2010SignalSupportUnit.HCM_Signalized calls; the maker's native SIGNAL_HCM2010
// cannot be had. On Linux the stand-in libSIGNAL_HCM2010.so (stubs/HcmNativeEngines/signal_hcm2010.c) takes the call
// and hands it here: this registers itself with it when the assembly loads (on Windows nothing is done).
// The HCM signalized method (iChapt 18) is the one the managed 6th-edition engine (HCM6thLib) computes, and
// HCM2010_SIGNAL_IN carries its fields under the same names, flattened row by row ([2,9] as 18 values, [2,19] as 38,
// [2,9,4] as 72; strings as 100 bytes each, a single string as the one of intersection 1): they are copied into
// HCMParameters, run and the results copied back.
namespace SynchroStudioCore.Synchro.Models.HCM.HCM2010
{
    /// <summary>
    /// Registers its own callback with the native SIGNAL_HCM2010 library on other platforms and
    /// answers its signalized calls through the managed 6th-edition engine.
    /// </summary>
    public static unsafe class HCM2010_SignalizedEngine
    {
        private const int STRING_BYTES = 100;

        [ModuleInitializer]
        internal static void RegisterWithStandIn()
        {
            if (OperatingSystem.IsWindows())
            {
                return;
            }
            if (NativeLibrary.TryLoad("SIGNAL_HCM2010", typeof(HCM2010_SignalizedEngine).Assembly, null, out IntPtr lib)
                && NativeLibrary.TryGetExport(lib, "HCM_StandIn_SetSignalizedEngine", out IntPtr register))
            {
                ((delegate* unmanaged[Cdecl]<delegate* unmanaged[Cdecl]<IntPtr, int>, void>)register)(&RunNative);
            }
        }

        /// <summary>
        /// Exceptions must not cross back into native code from an UnmanagedCallersOnly method, so
        /// any failure, in marshalling or in the engine, returns 2 like a refused input.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvCdecl) })]
        private static int RunNative(IntPtr state)
        {
            try
            {
                HCM2010_SIGNAL_IN input = Marshal.PtrToStructure<HCM2010_SIGNAL_IN>(state);
                int result = Run(ref input);
                // false: the caller's memory is overwritten in place, and nothing the old contents
                // pointed to is freed.
                Marshal.StructureToPtr(input, state, false);
                return result;
            }
            catch (Exception)
            {
                return 2;
            }
        }

        // 0 when computed, 2 when the engine refuses the input.
        public static int Run(ref HCM2010_SIGNAL_IN input)
        {
            // Boxed once so the reflection writes in Copy land in this box, which is unboxed back
            // into input afterwards. Writing into the struct directly would change only a
            // temporary copy.
            object state = input;
            var parameters = new HCMParameters { iChapt = 18, NbrIntersections = 1 };
            Copy(state, parameters);
            // What the 2010 input leaves to its engine, as the 6th/7th supports give it: one analysis period (the 2010
            // input's MultiPeriod 0 is single-period), intergreen = yellow + red clearance, no spillback or mid-segment
            // capacity factor (the later editions' factors, 1).
            parameters.MultiPeriod = Math.Max(1, parameters.MultiPeriod);
            for (int phase = 1; phase <= 8; phase++)
            {
                parameters.PhaseIntergreenN[1, phase] = parameters.PhaseYellowN[1, phase] + parameters.PhaseRedClearN[1, phase];
            }
            for (int movement = 0; movement <= 18; movement++)
            {
                parameters.IntSpillbackFactorN[1, movement] = 1f;
                parameters.IntMidSegCapFactorN[1, movement] = 1f;
            }
            string output = new HCM6thInterface().HCM6thEdition_Signalized(JsonConvert.SerializeObject(parameters));
            // Anything but a JSON object counts as a refusal, and input is then left as it came
            // in.
            if (!output.TrimStart().StartsWith("{"))
            {
                return 2;
            }
            Copy(JsonConvert.DeserializeObject<HCMParameters>(output), state);
            input = (HCM2010_SIGNAL_IN)state;
            return 0;
        }

        // Sets each field of the target from the source's field of the same name: values of the same type as they
        // are, numbers between flat and many-dimensional arrays in row order, strings to and from 100-byte slots.
        private static void Copy(object source, object target)
        {
            foreach (System.Reflection.FieldInfo tf in target.GetType().GetFields())
            {
                object value = source.GetType().GetField(tf.Name)?.GetValue(source);
                object to = tf.GetValue(target);
                // A source without the field, or with it null, leaves the target value as it was.
                if (value == null)
                {
                    continue;
                }
                if (value is sbyte[] bytes && tf.FieldType == typeof(string))
                {
                    tf.SetValue(target, bytes.SbyteArrayToString(STRING_BYTES, STRING_BYTES));
                }
                else if (value is string text && to is sbyte[] slots)
                {
                    Write(text, slots, STRING_BYTES);
                }
                else if (value is sbyte[] fromBytes && to is string[,] or string[,,])
                {
                    var strings = (Array)to;
                    for (int i = 0; i < Math.Min(strings.Length, fromBytes.Length / STRING_BYTES); i++)
                    {
                        strings.SetValue(fromBytes.SbyteArrayToString(i * STRING_BYTES, STRING_BYTES), Indices(strings, i));
                    }
                }
                else if (value is string[,] or string[,,] && to is sbyte[] toBytes)
                {
                    var strings = (Array)value;
                    for (int i = 0; i < Math.Min(strings.Length, toBytes.Length / STRING_BYTES); i++)
                    {
                        Write((string)strings.GetValue(Indices(strings, i)), toBytes, i * STRING_BYTES);
                    }
                }
                else if (value is Array from && to is Array array && from.GetType().GetElementType() == array.GetType().GetElementType())
                {
                    // row by row: the flat PhaseIntergreenN holds its two rows 19 apart, the engine's 9 apart
                    int rows = Math.Max(from.Rank, array.Rank) > 1 ? 2 : 1;
                    // Buffer works only on arrays of primitives. Example: the flat
                    // PhaseIntergreenN holds 38 floats and the engine's 18, so row 1 is read from
                    // float 19, written at float 9, and 9 floats are copied per row.
                    int size = Buffer.ByteLength(from) / Math.Max(1, from.Length);
                    int fromRow = from.Length / rows, toRow = array.Length / rows;
                    for (int r = 0; r < rows; r++)
                    {
                        Buffer.BlockCopy(from, r * fromRow * size, array, r * toRow * size, Math.Min(fromRow, toRow) * size);
                    }
                }
                else if (tf.FieldType == value.GetType())
                {
                    tf.SetValue(target, value);
                }
            }
        }

        /// <summary>
        /// Row-major: the last index changes fastest, so flat 11 in a [2,9] array is [1,2].
        /// </summary>
        private static int[] Indices(Array array, int flat)
        {
            var indices = new int[array.Rank];
            for (int d = array.Rank - 1; d >= 0; d--)
            {
                indices[d] = flat % array.GetLength(d);
                flat /= array.GetLength(d);
            }
            return indices;
        }

        private static void Write(string text, sbyte[] slots, int start)
        {
            // The whole slot is cleared so a shorter string leaves nothing of an older one behind.
            Array.Clear(slots, start, STRING_BYTES);
            // At most 99 characters, so the slot always ends in a zero byte. Each char keeps only
            // its low 8 bits.
            for (int i = 0; text != null && i < Math.Min(text.Length, STRING_BYTES - 1); i++)
            {
                slots[start + i] = (sbyte)text[i];
            }
        }
    }
}
