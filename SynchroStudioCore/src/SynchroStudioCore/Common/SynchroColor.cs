namespace SynchroStudioCore.Common
{
    // A colour with separate A, R, G and B bytes. Files and the legacy records hold colours as a Delphi TColor
    // integer ($00BBGGRR); clNone ($1FFFFFFF) stands for a transparent colour.
    public struct SynchroColor
    {
        /// <summary>
        /// TColor value for a transparent colour; written whenever A is 0 and read back as
        /// Transparent.
        /// </summary>
        private const int clNone = 0x1FFFFFFF;

        public byte A;
        public byte R;
        public byte G;
        public byte B;

        public SynchroColor(byte a, byte r, byte g, byte b)
        {
            A = a;
            R = r;
            G = g;
            B = b;
        }

        public static SynchroColor Transparent => new SynchroColor(0, 255, 255, 255);
        public static SynchroColor Black => new SynchroColor(255, 0, 0, 0);
        public static SynchroColor White => new SynchroColor(255, 255, 255, 255);
        public static SynchroColor Red => new SynchroColor(255, 255, 0, 0);
        public static SynchroColor Green => new SynchroColor(255, 0, 128, 0);
        public static SynchroColor Blue => new SynchroColor(255, 0, 0, 255);

        public static SynchroColor FromIntBGR(int value)
        {
            if (value == clNone)
            {
                return Transparent;
            }
            // R sits in the low byte, then G, then B; the top byte is ignored. E.g. 0x00FF8000
            // gives R=0x00, G=0x80, B=0xFF. Alpha is always 255 unless the value is clNone.
            return new SynchroColor(255, (byte)(value & 0xFF), (byte)((value >> 8) & 0xFF), (byte)((value >> 16) & 0xFF));
        }

        public int ToInt()
        {
            // Any alpha of 0 becomes clNone, whatever R, G and B hold. Other alpha values are
            // dropped.
            if (A == 0)
            {
                return clNone;
            }
            return R | (G << 8) | (B << 16);
        }

        // The scale window stores a WPF colour's TColor integer in the network's colours
        public static implicit operator SynchroColor(int value) => FromIntBGR(value);

        public static bool operator ==(SynchroColor a, SynchroColor b) => a.A == b.A && a.R == b.R && a.G == b.G && a.B == b.B;
        public static bool operator !=(SynchroColor a, SynchroColor b) => !(a == b);
        public override bool Equals(object obj) => obj is SynchroColor c && c == this;
        /// <summary>
        /// Colours that are equal give equal hashes, and every fully transparent colour shares the
        /// clNone hash.
        /// </summary>
        public override int GetHashCode() => ToInt();
    }
}
