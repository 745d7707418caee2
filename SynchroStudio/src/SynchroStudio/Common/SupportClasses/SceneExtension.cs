/*
 * DVariant holds one DXF group value tagged as string, int or float, and on demand converts it to
 * an int, to a fixed-point int at a given precision, or to a double. The setters record the tag,
 * and for text the caller fills szBuffer and calls SetString; any tag other than the three handled
 * yields 0.
 */
using System;

namespace SynchroStudio.Common.SupportClasses;
public class DVariant
{
    /// <summary>
    /// Tag choosing which of nInt, dFloat or szBuffer the getters read; the setters do not clear
    /// the other fields.
    /// </summary>
    public SynchroStudioCore.Common.SupportClasses.eType mVariantType;
    public int nInt;
    public double dFloat;
    public string szBuffer = string.Empty;
    /// <summary>
    /// Only sets the tag; szBuffer holds the text separately.
    /// </summary>
    public void SetString()
    {
        mVariantType = SynchroStudioCore.Common.SupportClasses.eType.VarString;
    }

    public void SetInt(int a_nInt)
    {
        nInt = a_nInt;
        mVariantType = SynchroStudioCore.Common.SupportClasses.eType.VarInt;
    }

    public void SetDouble(double a_dFloat)
    {
        dFloat = a_dFloat;
        mVariantType = SynchroStudioCore.Common.SupportClasses.eType.VarFloat;
    }

    public int GetInt()
    {
        int GetInt = 0;
        GetInt = 0;
        switch (mVariantType)
        {
            case SynchroStudioCore.Common.SupportClasses.eType.VarString:
                GetInt = SynchroStudioCore.Common.SupportClasses.linecalc6Unit.dVal(szBuffer);
                break;
            case SynchroStudioCore.Common.SupportClasses.eType.VarInt:
                GetInt = nInt;
                break;
            case SynchroStudioCore.Common.SupportClasses.eType.VarFloat:
                // Half-to-even rounding: 2.5 gives 2 and 3.5 gives 4.
                GetInt = (int)Math.Round(dFloat, MidpointRounding.ToEven);
                break;
        }
        return GetInt;
    }

    public int GetIntWithPrecision(int nPrec)
    {
        int GetIntWithPrecision = 0;
        GetIntWithPrecision = 0;
        switch (mVariantType)
        {
            case SynchroStudioCore.Common.SupportClasses.eType.VarString:
                // The string path stores its parsed value in nInt, overwriting any integer held
                // there before.
                StringToFixed(nPrec);
                GetIntWithPrecision = nInt;
                break;
            case SynchroStudioCore.Common.SupportClasses.eType.VarInt:
                GetIntWithPrecision = nInt;
                break;
            case SynchroStudioCore.Common.SupportClasses.eType.VarFloat:
                // Floats are scaled by the s_Power10 entry for nPrec before half-to-even rounding;
                // a precision of 0 or less rounds the raw value.
                if (nPrec > 0)
                    GetIntWithPrecision = (int)Math.Round(Convert.ToDouble(DXFUnit.DXFUnitUnit.s_Power10[nPrec] * dFloat), MidpointRounding.ToEven);
                else
                    GetIntWithPrecision = (int)Math.Round(dFloat, MidpointRounding.ToEven);
                break;
        }
        return GetIntWithPrecision;
    }

    public double GetDouble()
    {
        double GetDouble = 0;
        double bFloat = 0;
        GetDouble = 0;
        switch (mVariantType)
        {
            case SynchroStudioCore.Common.SupportClasses.eType.VarString:
                // Parses with the current culture; text that fails to parse yields 0.
                if (!double.TryParse(szBuffer, out bFloat))
                    bFloat = 0;
                GetDouble = bFloat;
                break;
            case SynchroStudioCore.Common.SupportClasses.eType.VarInt:
                GetDouble = nInt;
                break;
            case SynchroStudioCore.Common.SupportClasses.eType.VarFloat:
                GetDouble = dFloat;
                break;
        }
        return GetDouble;
    }

    public void StringToFixed(int nPrec)
    {
        bool bOverflow;
        // Parses szBuffer into a fixed-point int at nPrec, bounded by int.MinValue and
        // int.MaxValue, and stores it in nInt.
        nInt = SynchroStudioCore.Common.SupportClasses.GrapHelpUnitUnit.GetLong(szBuffer, nPrec, int.MinValue, int.MaxValue, out bOverflow);
    }

    public string pchr()
    {
        return szBuffer;
    }
}
