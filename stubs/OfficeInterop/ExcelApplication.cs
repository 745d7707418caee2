// Stand-in (stubs/) for Microsoft.Office.Interop.Excel.Application, the COM class of an installed Microsoft Excel
// (the interop assembly is not served here, and there is no Excel on this machine). Only what the callers use: the
// developer panel's "HCM comp engine" buttons create it and open a workbook through it, falling back to nothing when
// Excel cannot be started. As Excel is not installed, creating it fails as the COM class would ("class not
// registered"), and the panel carries on without the workbook.
using System;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Excel
{
    public class Application
    {
        private const int REGDB_E_CLASSNOTREG = unchecked((int)0x80040154);

        public Application()
        {
            throw new COMException("Microsoft Excel is not installed on this machine (class not registered).", REGDB_E_CLASSNOTREG);
        }
    }
}
