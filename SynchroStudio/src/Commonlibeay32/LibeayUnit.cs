/*
 * Holds the libeay32.dll file name, the names of its add-all-algorithms entry points, message
 * texts for a missing library or entry point, and a set of EVP_ constants and methods. Every
 * numeric constant here is 0. Each EVP_ method with a result returns 0 without reading its
 * arguments, and EVP_SignInit and EVP_VerifyInit have empty bodies.
 */
using System.Security;
using AdditionalClasses;
using CommonConstants;
using CommonSystem;
using Microsoft.Win32;
using static AdditionalClasses.StringExtentions;
using static CommonLicensing.Support.MarshalUnit;
using static TracerData_TLB.TracerDataUnit;
using static System.Reflection.MethodBase;
using static log4net.LogManager;

namespace Commonlibeay32
{
    public class Commonlibeay32Unit
    {
        /// <summary>
        /// File name of the library that the entry-point names below belong to.
        /// </summary>
        public static readonly string LIBEAY_DLL_NAME = "libeay32.dll";
        /// <summary>
        /// Two spellings of the add-all-algorithms entry point: the no-config variant here and the
        /// plain one on the next line.
        /// </summary>
        public static readonly string PROC_ADD_ALL_ALGORITHMS_NOCONF = "OPENSSL_add_all_algorithms_noconf";
        public static readonly string PROC_ADD_ALL_ALGORITHMS = "OpenSSL_add_all_algorithms";
        public static readonly int EVP_PKEY_RSA = 0;
        public static readonly int PKCS5_SALT_LEN = 0;
        public static readonly int EVP_MAX_KEY_LENGTH = 0;
        public static readonly int EVP_MAX_IV_LENGTH = 0;
        public static readonly int EVP_MAX_MD_SIZE = 0;
        /// <summary>
        /// Message texts for a missing DLL or a missing add-all-algorithms entry point; they are
        /// internal, so only code in this assembly can use them.
        /// </summary>
        internal static readonly string sLibeay32NotLoaded = "libeay32.dll not loaded";
        internal static readonly string sAddAllAlgorithmsProcNotFound = "OpenSSL_add_all_algorithms procedure not defined in libeay32.dll";

        public static int EVP_PKEY_assign_RSA()
        {
            int result=0;

            return result;
        }

        public static int EVP_SealUpdate(byte data_out, ref int outl, byte data_in, int inl)
        {
            int result = 0;

            return result;
        }

        public static int EVP_OpenUpdate(byte data_out, ref int outl, byte data_in, int inl)
        {
            int result = 0;

            return result;
        }

        public static void EVP_SignInit()
        {
        }

        public static int EVP_SignInit_ex()
        {
            int result=0;

            return result;
        }

        public static int EVP_SignUpdate(byte data, int cnt)
        {
            int result=0;

            return result;
        }

        public static void EVP_VerifyInit()
        {
        }

        public static int EVP_VerifyInit_ex()
        {
            int result=0;

            return result;
        }

        public static int EVP_VerifyUpdate()
        {
            int result = 0;

            return result;
        }
    }
}
