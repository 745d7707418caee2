using System;
using HCM7thLib;
using Microsoft.VisualBasic.CompilerServices;
using Newtonsoft.Json;

namespace HCM6thLib
{
    // Entry of the HCM 6th-edition signalized engine (called by SynchroStudioCore SignalHCM6thSupport). The 6th edition is the
    // earlier version of HCM7thLib's engine: HCM6thLib.HCM derives from HCM7thLib.HCM and puts the 6th-edition routines of
    // this part in place of the 7th-edition ones; the JSON and the field copies are those of HCM7thInterface.
    public class HCM6thInterface : HCM7thInterface
    {
        /// <summary>
        /// Returns the indented JSON of the parameters with the results copied in. On any exception
        /// it returns a plain text starting "Error in HCM6th Library" instead, which is not JSON,
        /// so a caller must check for it before parsing.
        /// </summary>
        public string HCM6thEdition_Signalized(string inputParameters)
        {
            string returnJSONSerialized;
            try
            {
                HCM oHCM = new HCM();
                HCMParameters oSerializedParameters = JsonConvert.DeserializeObject<HCMParameters>(inputParameters);
                CopyParametersToHCMFields(oSerializedParameters, oHCM);
                oHCM.EvaluateIntersection();
                CopyHCMFieldsToParameters(oHCM, oSerializedParameters);
                returnJSONSerialized = JsonConvert.SerializeObject(oSerializedParameters, Formatting.Indented);
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                returnJSONSerialized = "Error in HCM6th Library (HCM6thLib.dll): " + ex.Message;
                ProjectData.ClearProjectError();
            }

            return returnJSONSerialized;
        }
    }
}
