/*
 * Represents a named drawing layer. It reads its name, color and frozen flag from a DXF LAYER
 * table entry, writes that entry back, and saves the name, hidden and frozen state in the binary
 * scene format. A negative DXF color marks the layer hidden, and IsVisible combines that flag with
 * the stored color.
 */
using SynchroStudioCore.Common;
using SynchroStudioCore.Common.SupportClasses;
using System;

using static SynchroStudioCore.Common.SupportClasses.dxfEntsUnitUnit;

namespace SynchroStudio.Common.SupportClasses
{
   public class DLayer : SceneListItem
   {
		public bool bFrozen;
		public bool mLayerIsHidden;
		public DString strName;

		public DLayer()
		{
         strName = new DString(String.Empty);
			bFrozen = false;
			mLayerIsHidden = false;
      }

		public DLayer(string szName, int a_nColor)
      { 
         strName = new DString(szName);			
			bFrozen = false;
			mEntityColor = a_nColor;
			mLayerIsHidden = false;
      }

      public static DLayer Create2(string szName, int a_nColor)
      {
         return new DLayer(szName, a_nColor);
      }

      public override bool IsVisible()
		{
			// A layer counts as visible only when its stored color is non-negative and it was not
			// marked hidden while reading.
			return mEntityColor >= 0 && !mLayerIsHidden;
		}

		public override string GetClass()
		{
			return "LAYER";
		}

		public override char GetEntType()
		{
			return 'L';
		}

		public override void ProcessData(BackScene img, DDXFFile dfile, int nGroup, DVariant varnt)
		{
			int i = 0;

			switch(nGroup)
			{
				case 62:
					i = varnt.GetInt();
					// In DXF a negative layer color means the layer is off. The sign is recorded
					// in mLayerIsHidden before the number goes through CRFromACADColor.
					if(i < 0)
						mLayerIsHidden = true;
					mEntityColor = CRFromACADColor(i).ToInt();
					break;

				case 70:
					// Only bit 1 of the flags is tested. For example, a value of 5 still gives
					// frozen.
					bFrozen = (varnt.GetInt() & 1) > 0;
					break;

				case 2:
					strName.SetStr(varnt.szBuffer);
					break;
			}
		}

		public override bool DXFWrite(BackScene img, DDXFFile dfile)
		{
			int i = 0;

			dfile.WriteCode(0);
			dfile.WriteString("LAYER");
			dfile.WriteCode(2);
			dfile.WriteString(GetName());
			// Frozen is written as 1 or 0 in group 70, which matches the bit that ProcessData
			// reads.
			i = 0;
			if(bFrozen)
				i = 1;
			dfile.WriteCode(70);
			dfile.WriteInt(i);
			dfile.WriteCode(62);
			dfile.WriteInt(ACADColorFromCR(SynchroColor.FromIntBGR(GetColor())));
			dfile.WriteCode(6);
			dfile.WriteString("CONTINUOUS");
			return true;
		}

		public override void WriteBinary(Scene img, DBufferedFile pFile)
		{
			short i16dat = 0;
         
			// The order is base data, name, hidden, frozen. ReadBinary reads the fields in the
			// same order, so both methods must change together.
			base.WriteBinary(img, pFile);

			pFile.WriteStr(GetName());

			i16dat = Convert.ToInt16(mLayerIsHidden);
			pFile.WriteSmallInt(i16dat);

			i16dat = Convert.ToInt16(bFrozen);
			pFile.WriteSmallInt(i16dat);

		}

		public override void ReadBinary(Scene img, DBufferedFile pFile)
		{
			int i16dat = 0;

			base.ReadBinary(img, pFile);

			pFile.ReadDString(ref strName);
			pFile.ReadSmallInt(ref i16dat);
			mLayerIsHidden = Convert.ToBoolean(i16dat);
			pFile.ReadSmallInt(ref i16dat);
			bFrozen = Convert.ToBoolean(i16dat);
		}

		public string GetName()
		{
         return strName.Data();
		}

   }
}
