/*
 * Holds integer constants for the MSHTML IDocHostUIHandler interface: DOCHOSTUIFLAG bit values
 * that a host joins with bitwise OR into one flags word, plus double-click and UI-type codes. The
 * class has no methods and no state beyond these static readonly fields.
 */
using System.Runtime.CompilerServices;

namespace SynDocHostUIHandlerUnit
{
    #region IDocHostUIHandler
    public class SynDocHostUIHandlerUnitUnit
    {
        #region DOCHOSTUIFLAG constants

        /// <summary>
        /// Each flag here is a distinct power of two, so flags can be combined:
        /// DOCHOSTUIFLAG_NO3DBORDER | DOCHOSTUIFLAG_SCROLL_NO gives 0x4 | 0x8 = 0xC, and one flag
        /// is tested with (flags &amp; flag) != 0. As static readonly fields rather than const,
        /// these cannot be used as switch case labels or attribute arguments.
        /// </summary>
        public static readonly int DOCHOSTUIFLAG_DIALOG = 0x1;
        public static readonly int DOCHOSTUIFLAG_DISABLE_HELP_MENU = 0x2;
        public static readonly int DOCHOSTUIFLAG_NO3DBORDER = 0x4;
        public static readonly int DOCHOSTUIFLAG_SCROLL_NO = 0x8;
        public static readonly int DOCHOSTUIFLAG_DISABLE_SCRIPT_INACTIVE = 0x10;
        public static readonly int DOCHOSTUIFLAG_OPENNEWWIN = 0x20;
        public static readonly int DOCHOSTUIFLAG_DISABLE_OFFSCREEN = 0x40;
        public static readonly int DOCHOSTUIFLAG_FLAT_SCROLLBAR = 0x80;
        public static readonly int DOCHOSTUIFLAG_DIV_BLOCKDEFAULT = 0x100;
        public static readonly int DOCHOSTUIFLAG_ACTIVATE_CLIENTHIT_ONLY = 0x200;
        public static readonly int DOCHOSTUIFLAG_OVERRIDEBEHAVIORFACTORY = 0x400;
        public static readonly int DOCHOSTUIFLAG_CODEPAGELINKEDFONTS = 0x800;
        public static readonly int DOCHOSTUIFLAG_URL_ENCODING_DISABLE_UTF8 = 0x1000;
        public static readonly int DOCHOSTUIFLAG_URL_ENCODING_ENABLE_UTF8 = 0x2000;
        public static readonly int DOCHOSTUIFLAG_ENABLE_FORMS_AUTOCOMPLETE = 0x4000;
        /// <summary>
        /// The values jump from 0x4000 to 0x10000, so no constant here uses the 0x8000 bit.
        /// </summary>
        public static readonly int DOCHOSTUIFLAG_ENABLE_INPLACE_NAVIGATION = 0x10000;
        public static readonly int DOCHOSTUIFLAG_IME_ENABLE_RECONVERSION = 0x20000;
        public static readonly int DOCHOSTUIFLAG_THEME = 0x40000;
        public static readonly int DOCHOSTUIFLAG_NOTHEME = 0x80000;
        public static readonly int DOCHOSTUIFLAG_NOPICS = 0x100000;
        public static readonly int DOCHOSTUIFLAG_NO3DOUTERBORDER = 0x200000;
        public static readonly int DOCHOSTUIFLAG_DISABLE_EDIT_NS_FIXUP = 0x1;
        public static readonly int DOCHOSTUIFLAG_LOCAL_MACHINE_ACCESS_CHECK = 0x1;
        public static readonly int DOCHOSTUIFLAG_DISABLE_UNTRUSTEDPROTOCOL = 0x1;

        #endregion

        /// <summary>
        /// Unlike the flags above, these are alternative codes to pick one of, not bits to combine;
        /// 0 selects the default behaviour.
        /// </summary>
        public static readonly int DOCHOSTUIDBLCLK_DEFAULT = 0;
        public static readonly int DOCHOSTUIDBLCLK_SHOWPROPERTIES = 0x1;
        public static readonly int DOCHOSTUIDBLCLK_SHOWCODE = 0x2;

        public static readonly int DOCHOSTUITYPE_BROWSE = 0;
        public static readonly int DOCHOSTUITYPE_AUTHOR = 0x1;
    }
    #endregion
}
