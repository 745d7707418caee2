/*
 * Holds the AWSC and TWSC input structures in class instances that can be shared and changed in
 * place; HCM2010_AWSC_TWSC_DataPtrs carries whichever of the two wrappers it was built with.
 */
using SynchroStudioCore.Synchro.Models.HCM.HCM2010.Structs;

namespace SynchroStudioCore.Synchro.Models.HCM.HCM2010.Pointers
{
    public class HCM2010_InStructPtrAWSC
    {
        public HCM2010_AWSC_IN Value;
        /// <summary>
        /// Reading Value from a null wrapper makes this conversion throw NullReferenceException.
        /// </summary>
        public static implicit operator HCM2010_AWSC_IN(HCM2010_InStructPtrAWSC pointer)
        {
            return pointer.Value;
        }
    }

    public class HCM2010_InStructPtrTWSC
    {
        public HCM2010_TWSC_IN Value;
        public static implicit operator HCM2010_TWSC_IN(HCM2010_InStructPtrTWSC pointer)
        {
            return pointer.Value;
        }
    }

    public class HCM2010_AWSC_TWSC_DataPtrs
    {
        public HCM2010_InStructPtrAWSC PointerAWSC { get; private set; }
        public HCM2010_InStructPtrTWSC PointerTWSC { get; private set; }

        /// <summary>
        /// Each constructor sets only its own wrapper; the other property stays null, and the
        /// private setters keep both fixed after construction.
        /// </summary>
        public HCM2010_AWSC_TWSC_DataPtrs(HCM2010_InStructPtrAWSC pointerAWSC)
        {
            PointerAWSC = pointerAWSC;
        }

        public HCM2010_AWSC_TWSC_DataPtrs(HCM2010_InStructPtrTWSC pointerTWSC)
        {
            PointerTWSC = pointerTWSC;
        }
    }
}
