/*
 * Static helpers for reading text count data. ReadString pulls one line at a time from a seekable
 * stream. Several functions turn strings and file names into dates or whole day numbers. The FA
 * and LaneGroup functions map approach numbers and offsets onto SIM_FieldEnum values, using 1 to 9
 * with 5 skipped except in FADInt. initialization sets the current thread's two-digit-year pivot,
 * and clearFilter resets a TTextFilter to fixed starting values.
 */
using System;
using System.IO;
using System.Windows;
using Ispirer.Utils.Pascal;
using AdditionalClasses;
using GrapHelpUnit;
using static TextDataUnit.PseudoDelphi;
using static GrapHelpUnit.GrapHelpUnitUnit;

/*
  Delphi unit: TextDataUnit
*/
namespace TextDataUnit
{
	public partial class TextDataUnitUnit
	{

		public static readonly int maxFlds;
		public static readonly SIM_FieldEnum SIM_FIRST_ALLOWED_FIELD;
		public static readonly SIM_FieldEnum SIM_LAST_ALLOWED_FIELD;

		public static readonly TMasterFieldDefn[] FieldListInfo;
		public static readonly SIM_FieldEnumPD SIM_FIRST_ALLOWED_FIELD_PD;
		public static readonly SIM_FieldEnumPD SIM_LAST_ALLOWED_FIELD_PD;

		public static readonly TMasterFieldDefn[] FieldListInfoPD;

		public static readonly int maxTag;
		public static readonly TTagDef[] tagDefs;

		public static string ReadString(Stream Stream)
		{
			byte[] bBuff;
			int ReadCount;
			int inext;
			int p0;
			string strn;
			string strn2;

			// The start position is saved so the stream can be moved back to just past the line
			// ending after the fixed 1024-byte read, so the stream must support seeking.
			p0 = Convert.ToInt32(Stream.Position);

			bBuff = new byte[1024];

			// A line longer than the bytes read is cut at that length, and the next call resumes
			// where it stopped. At end of stream ReadCount is 0, so an empty string is returned
			// and the position does not move.
			ReadCount = Stream.Read(bBuff, 0, 1024);
			strn2 = System.Text.Encoding.Default.GetString(bBuff);

			// inext counts bytes up to the first CR or LF and is then used as the character length
			// taken from the decoded text.
			inext = 0;
			while (inext < ReadCount)
			{
				if (bBuff[inext] == 10 || bBuff[inext] == 13)
					break;
				inext++;
			}

			if (inext == 0)
				strn = string.Empty;
			else
				strn = strn2.SafeSubstring(0, inext);

			// Up to two CR or LF bytes are consumed, so a CR LF pair ends a single line.
			if (inext < ReadCount)
				if (bBuff[inext] == 10 || bBuff[inext] == 13)
					inext++;

			if (inext < ReadCount)
				if (bBuff[inext] == 10 || bBuff[inext] == 13)
					inext++;

			Stream.Position = p0 + inext;
			return strn;
		}

		public void initialization()
		{
			System.Globalization.CultureInfo ci = (System.Globalization.CultureInfo)System.Globalization.CultureInfo.CurrentCulture.Clone();
			// Two-digit years up to 30 resolve to the 2000s and 31 to 99 to the 1900s, for the
			// current thread only.
			ci.DateTimeFormat.Calendar.TwoDigitYearMax = 2030;
			System.Threading.Thread.CurrentThread.CurrentCulture = ci;
		}

		public static int InterpretDate(string strn)
		{
			// Truncating the OLE Automation date drops the time of day, leaving only the whole-day
			// count.
			return (int)Math.Truncate(CommonDate.CommonDateUnit.StandardStringToDate(strn).ToOADate());
		}

		public static int DateFromFileName(string strn)
		{
			int nDate;
			// Six characters after the first character of the file name are read as a YYMMDD
			// number, and a result of 0 yields -1.
			nDate = dVal(System.IO.Path.GetFileName(strn).SafeSubstring(1, 6));
			if (nDate == 0)
				return -1;

			// Six-digit values are widened to eight digits with a pivot at 50, so 120507 becomes
			// 20120507 and 991231 becomes 19991231. Values from 1000000 up pass unchanged.
			if (nDate < 500000)
				nDate += 20000000;
			else if (nDate < 1000000)
				nDate += 19000000;

			// The eight digits split into year, month and day, so 20120507 gives 2012, 5 and 7. An
			// impossible month or day makes the DateTime constructor throw.
			return (int)Math.Truncate(new DateTime(nDate / 10000, (nDate % 10000) / 100, nDate % 100).ToOADate());
		}

		public static int IntFromFileName(string strn)
		{
			int I2;
			string strn2;
			strn2 = System.IO.Path.GetFileName(strn);
			// I2 is the 1-based position of the first dot, so the substring runs from index 3 up
			// to the dot. For ABC123.txt, I2 is 7 and the length is 3, which gives 123.
			I2 = strn2.IndexOf(".") + 1;

			return dVal(strn2.SafeSubstring(3, I2 - 4));
		}

		public static SIM_FieldEnumPD FAID(int p)
		{
			return (SIM_FieldEnumPD)(p);
		}

		public static int FAPos(SIM_FieldEnumPD PD)
		{
			return (int)PD;
		}

		public static SIM_FieldEnum FAPhase(int p)
		{
			// Phase numbers start at enum value 70, so p = 1 gives 70 and p = 3 gives 72.
			return (SIM_FieldEnum)(70 + p - 1);
		}

		public static SIM_FieldEnum FAData(int p)
		{
			// Data numbers start at enum value 107, so p = 1 gives 107.
			return (SIM_FieldEnum)(107 + p - 1);
		}



		public static SIM_FieldEnum LaneGroupFieldEnum(int d, DirectionEnum lg)
		{
			SIM_FieldEnum Result;
			SIM_FieldEnum startingSIMFieldNum;


			// faComment is only a placeholder that every branch overwrites. Above 9, the
			// ApproachIdPedHoldEnum result for d picks faPedMovement for alPedOnly and
			// faHoldMovement otherwise.
			Result = SIM_FieldEnum.faComment;

			// Each approach selects a block of consecutive fields beginning at its U field. The
			// values 5 and 9, and any value below 1, all fall to the faSWU block.
			if (d <= 9)
			{   // turn movement field
				switch (d)
				{
				case 1:
					startingSIMFieldNum = SIM_FieldEnum.faNEU;
					break;
				case 2:
					startingSIMFieldNum = SIM_FieldEnum.faNBU;
					break;
				case 3:
					startingSIMFieldNum = SIM_FieldEnum.faNWU;
					break;
				case 4:
					startingSIMFieldNum = SIM_FieldEnum.faEBU;
					break;
				case 6:
					startingSIMFieldNum = SIM_FieldEnum.faWBU;
					break;
				case 7:
					startingSIMFieldNum = SIM_FieldEnum.faSEU;
					break;
				case 8:
					startingSIMFieldNum = SIM_FieldEnum.faSBU;
					break;
				default:
					startingSIMFieldNum = SIM_FieldEnum.faSWU;
					break;
				}

				// lg is a 1-based offset into the block, so ordinal 1 returns the U field itself
				// and ordinal 3 returns the field two after it.
				Result = (SIM_FieldEnum)((int)startingSIMFieldNum + (int)(lg)-1);
			}
			else
				if (ApproachIdPedHoldEnum(d) == ApproachIdPedHoldEnum.alPedOnly)
				Result = SIM_FieldEnum.faPedMovement;
			else
				Result = SIM_FieldEnum.faHoldMovement;
				

			return Result;
		}

		public static SIM_FieldEnum FADir(int d)
		{
			SIM_FieldEnum Result;


			Result = SIM_FieldEnum.faComment;
			
			// 5 has no case, so it and anything outside 1 to 8 give faSW.
			switch (d)
			{
			case 1:
				Result = SIM_FieldEnum.faNE;
				break;
			case 2:
				Result = SIM_FieldEnum.faNB;
				break;
			case 3:
				Result = SIM_FieldEnum.faNW;
				break;
			case 4:
				Result = SIM_FieldEnum.FAEB;
				break;
			case 6:
				Result = SIM_FieldEnum.FAWB;
				break;
			case 7:
				Result = SIM_FieldEnum.faSE;
				break;
			case 8:
				Result = SIM_FieldEnum.faSB;
				break;
			default:
				Result = SIM_FieldEnum.faSW;
				break;
			}
			return Result;

		}

		public static SIM_FieldEnum FAName(int d)
		{
			SIM_FieldEnum Result;


			Result = SIM_FieldEnum.faComment;

			// Here 1 gives faSWName and 9 gives faNEName, the reverse of FADir, where 1 gives
			// faNE. Unmatched values, including 5, return the same field as 1.
			switch (d)
			{
			case 1:
				Result = SIM_FieldEnum.faSWName;
				break;
			case 2:
				Result = SIM_FieldEnum.faSName;
				break;
			case 3:
				Result = SIM_FieldEnum.faSEName;
				break;
			case 4:
				Result = SIM_FieldEnum.faWName;
				break;
			case 6:
				Result = SIM_FieldEnum.faEName;
				break;
			case 7:
				Result = SIM_FieldEnum.faNWName;
				break;
			case 8:
				Result = SIM_FieldEnum.faNName;
				break;
			case 9:
				Result = SIM_FieldEnum.faNEName;
				break;
			default:
				Result = SIM_FieldEnum.faSWName;
				break;
			}
			return Result;

		}

		public static SIM_FieldEnum FADInt(int d)
		{
			SIM_FieldEnum Result;


			Result = SIM_FieldEnum.faComment;

			// Unlike the other approach mappings, 5 has its own case here and returns faDATE.
			switch (d)
			{
			case 1:
				Result = SIM_FieldEnum.faSWInt;
				break;
			case 2:
				Result = SIM_FieldEnum.faSInt;
				break;
			case 3:
				Result = SIM_FieldEnum.faSEInt;
				break;
			case 4:
				Result = SIM_FieldEnum.faWInt;
				break;
			case 5:
				Result = SIM_FieldEnum.faDATE;
				break;
			case 6:
				Result = SIM_FieldEnum.faEInt;
				break;
			case 7:
				Result = SIM_FieldEnum.faNWInt;
				break;
			case 8:
				Result = SIM_FieldEnum.faNInt;
				break;
			case 9:
				Result = SIM_FieldEnum.faNEInt;
				break;
			default:
				Result = SIM_FieldEnum.faSWInt;
				break;
			}

			return Result;

		}

		public static void clearFilter(ref TTextFilter filt)
		{
			filt.curI = 0;
			// curZone gets a wildcard marker rather than an empty string, while planID and comment
			// are emptied.
			filt.curZone = "%any%";
			filt.planID = string.Empty;
			filt.numRecNames = 0;
			// Date and time bounds are set to -1, not 0, and dow becomes an empty set.
			filt.date1 = -1;
			filt.date2 = -1;

			filt.time1 = -1;
			filt.time2 = -1;
			filt.duration = 0;
			filt.comment = string.Empty;
			filt.dow = new SetOf<DayOfWeek> { };
			filt.bAddInts = false;
		}

		public static DateTime StrToDateD(string S)
		{
			// Keeps the time of day, unlike InterpretDate, which truncates the same parse to a
			// whole day number.
			return CommonDate.CommonDateUnit.StandardStringToDate(S);
		}
	}
}
