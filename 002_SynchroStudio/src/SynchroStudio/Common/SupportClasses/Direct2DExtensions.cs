using SharpDX.Mathematics.Interop;

namespace SynchroStudio.Common.SupportClasses
{
    // Direct2D helpers of the drawing (declared nowhere; written from SimCanvas, which places figures and rotated
    // text by composing a transform with the target's current one).
    public static class Direct2DExtensions
    {
        // a then b (row vectors, as Direct2D applies its 3x2 matrices).
        public static RawMatrix3x2 Multiply(RawMatrix3x2 a, RawMatrix3x2 b)
        {
            return new RawMatrix3x2(
                a.M11 * b.M11 + a.M12 * b.M21,
                a.M11 * b.M12 + a.M12 * b.M22,
                a.M21 * b.M11 + a.M22 * b.M21,
                a.M21 * b.M12 + a.M22 * b.M22,
                a.M31 * b.M11 + a.M32 * b.M21 + b.M31,
                a.M31 * b.M12 + a.M32 * b.M22 + b.M32);
        }
    }
}
