/*
 * Declares enumerations that name site pages and supported export formats, and the handler
 * signature for an export request that carries a format and a data-only flag.
 */
using Syrolio.Properties;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Diagnostics.CodeAnalysis;

namespace DevExpressHelper
{
    public enum dxSitePage
    {
        spFeatures,
        spDownloads,
        spSupport,
        spStart,
        spProducts,
        spMyDX
    }

    public enum TSupportedExportType
    {
        exHTML, exXML, exExcel97, exExcel, exPDF, exText
    }

    public delegate void TExportEvent(TSupportedExportType AExportType, bool ADataOnly);
}
