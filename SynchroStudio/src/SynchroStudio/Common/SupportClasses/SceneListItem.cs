using SynchroStudio.Common.SupportClasses;
using SynchroStudioCore.Common.SupportClasses;
using static SynchroStudioCore.Common.SupportClasses.dxfEntsUnitUnit;
using SynchroStudio.Graphics;
using System.Windows.Media;

namespace SynchroStudio.Common.SupportClasses {
    /// <summary>
    /// Base class for scene entities. 
    /// Combines legacy DXF handling with modern WPF-based rendering.
    /// </summary>
    public class SceneListItem : ListNode {
        public int mEntityColor;
        protected DLayer pLayer = null;

        public SceneListItem() {
            pNext = null;
            pLayer = null;
            // -2 means no colour of its own; GetColor then falls back to the layer and then to
            // black.
            mEntityColor = -2;
        }

        /// <summary>
        /// Assigns a layer to this scene item.
        /// </summary>
        public void SetLayer(DLayer lay) {
            pLayer = lay;
        }

        /// <summary>
        /// Virtual render method for WPF visuals.
        /// Returns true if drawing occurred.
        /// </summary>
        public virtual bool Paint(SimCanvas canv) {
            return false; // default: no drawing in base class
        }

        /// <summary>
        /// Render method using a translator.
        /// Returns true if drawing occurred.
        /// </summary>
        public virtual bool PaintTrans(SimCanvas canv, DTranslator rTrans) {
            return false; // default: no drawing in base class
        }

        /// <summary>
        /// Logical type code (like DXF "line", "text", etc.)
        /// </summary>
        public virtual string GetClass() { return "ENTITY"; }

        /// <summary>
        /// Short char representation of the entity type.
        /// </summary>
        public virtual char GetEntType() { return 'e'; }

        /// <summary>
        /// Override to process data groups from DXF reader (legacy).
        /// </summary>
        public virtual void ProcessData(BackScene img, DDXFFile dfile, int nGroup, DVariant varnt) {
            // Default: do nothing
        }

        /// <summary>
        /// Called when DXF parser encounters a "0" group terminator.
        /// </summary>
        public virtual void ProcessZeroGroup(BackScene img, DDXFFile dfile, string szBuffer) {
            dfile.Backup(); // push back the line so next parser def can recognize it
        }

        /// <summary>
        /// Extend the given rectangle by this entity's extent.
        /// </summary>
        public virtual void FindExtents(ref RectInfo rri) {
        }

        /// <summary>
        /// Translate entity by given amount.
        /// </summary>
        public virtual void Translate(PointInfo pi) {
        }

        /// <summary>
        /// Scale entity by a factor.
        /// </summary>
        public virtual void Scale(double scale) {
        }

        /// <summary>
        /// Scale entity by a factor relative to a reference point.
        /// </summary>
        public void Scale(double scale, PointInfo referencePoint) {
            // Scaling first and then moving by (1 - scale) * reference keeps the reference point
            // fixed. With scale 2 and reference (10,10), point (10,10) goes to (20,20) and then
            // back to (10,10) via (-10,-10). The int cast truncates toward zero.
            Scale(scale);
            PointInfo translation = new PointInfo {
                x = (int)((1.0 - scale) * referencePoint.x),
                y = (int)((1.0 - scale) * referencePoint.y)
            };
            Translate(translation);
        }

        /// <summary>
        /// Return whether this entity is visible, based on its layer.
        /// </summary>
        public virtual bool IsVisible() {
            DLayer currentLayer = GetLayer();      // pointer to the layer the object is attached to
            // An item with no layer counts as visible.
            return currentLayer == null || currentLayer.IsVisible();
        }

        /// <summary>
        /// Read entity properties from a DXF file.
        /// </summary>
        public virtual bool ReadDXF(BackScene img, DDXFFile dfile) {
            int nGroup = 0;

            // All state is reset, so a reused item keeps nothing from an earlier read.
            pNext = null;
            pLayer = null;
            mEntityColor = -2;

            DVariant varnt = new DVariant();    // the data of the container leaves the function

            while (!dfile.IsEOF()) {
                nGroup = dfile.ReadVariantGroup(varnt);  // read group code & value

                switch (nGroup) {
                    case 0:
                        ProcessZeroGroup(img, dfile, varnt.szBuffer);
                        // Group 0 starts the next entity and ends this one. By default it is
                        // pushed back for the caller to read. True is returned only when the file
                        // runs out.
                        return false; // end of entity parsing

                    case 8: // "layer"
                        pLayer = (DLayer)img.GetLayer(varnt.szBuffer);
                        break;

                    case 62:
                        // The colour is stored already converted, and subclasses still receive the
                        // raw group through ProcessData.
                        mEntityColor = CRFromACADColor(varnt.GetInt()).ToInt(); // translate color
                        ProcessData(img, dfile, nGroup, varnt);
                        break;

                    case 6: // line type (ignored)
                        break;

                    default:
                        ProcessData(img, dfile, nGroup, varnt);
                        break;
                }
            }
            varnt = null; // release memory
            return true;
        }

        /// <summary>
        /// Write entity to DXF (legacy/ACAD format).
        /// </summary>
        public virtual bool DXFWrite(BackScene img, DDXFFile dfile) {
            return false; // default: not supported
        }

        /// <summary>
        /// Write entity to binary stream.
        /// </summary>
        public virtual void WriteBinary(Scene img, DBufferedFile pFile) {
            short shortValue = (short)GetEntType();
            pFile.WriteSmallInt(shortValue);

            if (GetLayer() != null) {
                shortValue = (short)img.GetNumbForLayer(GetLayer());
            } else {
                shortValue = -1; // layer does not exist
            }
            // -1 marks no layer; ReadBinary reads it back as a negative index and sets no layer.
            pFile.WriteSmallInt(shortValue);

            img.Write16or32(pFile, ref mEntityColor); // write color
        }

        /// <summary>
        /// Read entity from binary stream.
        /// </summary>
        public virtual void ReadBinary(Scene img, DBufferedFile pFile) {
            int layerIndex = 0;
            // Reading starts at the layer index, so the type code that WriteBinary writes first
            // must already be consumed by the caller.
            pFile.ReadSmallInt(ref layerIndex);

            // A negative index leaves pLayer as it was.
            if (layerIndex >= 0) {
                pLayer = (DLayer)img.GetLayerByNumb(layerIndex);
            }

            img.Read16or32(pFile, ref mEntityColor);

            // In 16-bit files the stored value is an ACAD colour index and is converted here.
            if (img.b16Bit) {
                mEntityColor = CRFromACADColor(mEntityColor).ToInt(); // convert color
            }
        }

        /// <summary>
        /// Returns layer assigned to this entity.
        /// </summary>
        public DLayer GetLayer() {
            return pLayer;
        }

        /// <summary>
        /// Returns effective color (entity-specific or layer's).
        /// </summary>
        public int GetColor() {
            // Precedence: the entity's own colour, then the layer's colour, then black.
            if (mEntityColor != -2) {
                return mEntityColor;
            }

            DLayer currentLayer = GetLayer();
            if (currentLayer != null) {
                return currentLayer.GetColor();
            }

            // Default legacy BLACK
            return ColorExtensions.ColorToInt(System.Windows.Media.Colors.Black);
        }

        /// <summary>
        /// Returns entity-specific color without fallback to layer.
        /// </summary>
        public int GetEntColor() {
            return mEntityColor;
        }

        /// <summary>
        /// Write common DXF 'header' style code into the file.
        /// </summary>
        public void DXFWriteClassLayCol(DDXFFile dfile) {
            dfile.WriteCode(0);
            dfile.WriteString(GetClass());

            if (GetLayer() != null) {
                dfile.WriteCode(8);
                dfile.WriteString(GetLayer().GetName());
            } else {
                dfile.WriteCode(8);
                // Without a layer, "0" is written as the layer name.
                dfile.WriteString("0");
            }

            // Group 62 is left out when no colour of its own is set, so ReadDXF leaves -2 on the
            // way back in.
            if (mEntityColor != -2) {
                dfile.WriteCode(62);
                dfile.WriteInt(ACADColorFromCR(SynchroStudioCore.Common.SynchroColor.FromIntBGR(mEntityColor)));
            }
        }

        /// <summary>
        /// Assigns entity-specific color.
        /// </summary>
        public void SetColor(int clr) {
            mEntityColor = clr;
        }
    }
}
