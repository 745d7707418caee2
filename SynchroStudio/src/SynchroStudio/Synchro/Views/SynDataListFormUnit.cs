/*
 * Holds shared state for data-file forms: a section name, a fixed nine-by-three integer template,
 * and the static DataAcc form instance that TLayoutFile reads for its pass number and position
 * bounds.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Common.SupportClasses;
// using SynchroStudioCore.MainDLL;
using SynchroStudioCore.Synchro;

namespace SynchroStudio.Synchro.Views
{
    /// <summary>
    /// A parameterless exception that carries no message or data of its own.
    /// </summary>
    internal class ECreateFailure : Exception
    {
        public ECreateFailure() { }
    }

    public class SynDataListFrmUnit
    {

        public static readonly string DataSect = "DataFile70";

        public static readonly int[,] volTemplate =
        {
            {  30, 100,  30 },
            {  20,  40,  20 },
            {  20,  80,  20 },
            { 100, 400, 150 },
            {   0,   0,   0 },
            { 130,1200, 100 },
            {   0,   0,   0 },
            { 180,  40, 300 },
            {   0,   0,   0 },
        };

        public static SynDataListFrm DataAcc { get; set; }

    }
}
