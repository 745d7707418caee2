/*
 * Runs one signalized-intersection evaluation from a JSON string. The input is deserialized into
 * HCMParameters, each public field is copied by name onto a new HCM, EvaluateIntersection runs,
 * and the same fields are copied back and serialized as indented JSON. Every public HCMParameters
 * field therefore needs a same-named public field on HCM.
 */
using System;
using Microsoft.VisualBasic.CompilerServices;
using Newtonsoft.Json;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace HCM7thLib
{
    public class HCM7thInterface
    {

        public class JSON_result
        {
            public string Key;
        }

        public HCM7thInterface()
        {
        }
        /// <summary>
        /// On any exception the return is plain text beginning with the library name rather than
        /// JSON, so callers must tell success from failure by its content.
        /// </summary>
        public string HCM7thEdition_Signalized(string inputParameters)
        {
            string returnJSONSerialized;
            try
            {
                HCM oHCM = new HCM();
                HCMParameters oSerializedParameters = new HCMParameters();

                JsonSerializerSettings jsonSettings = new JsonSerializerSettings();
                jsonSettings.Formatting = Formatting.Indented;

                oSerializedParameters = JsonConvert.DeserializeObject<HCMParameters>(inputParameters);
                CopyParametersToHCMFields(oSerializedParameters, oHCM);
                oHCM.EvaluateIntersection();
                // Copying back after evaluation is what carries the results computed inside HCM
                // into the returned JSON.
                CopyHCMFieldsToParameters(oHCM, oSerializedParameters);
                returnJSONSerialized = JsonConvert.SerializeObject(oSerializedParameters, Formatting.Indented);
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Exception exception = ex;
                returnJSONSerialized = "Error in HCM7th Library (HCM7thLib.dll): " + exception.Message;
                ProjectData.ClearProjectError();
            }

            return returnJSONSerialized;
        }

        public void CopyParametersToHCMFields(HCMParameters oSerializedParameters, HCM oHCM)
        {
            FieldInfo[] fields = oSerializedParameters.GetType().GetFields();
            int cnt = fields.Length - 1;
            int i = 0;
            while (i <= cnt)
            {
                FieldInfo field = fields[i];
                string fieldName = field.Name;
                // GetField returns null when HCM has no field of that name, so a mismatch throws
                // here and the whole call returns the error string.
                oHCM.GetType().GetField(fieldName).SetValue((object)oHCM, RuntimeHelpers.GetObjectValue(field.GetValue((object)oSerializedParameters)));
                checked { i++; }
            }
        }
        public void CopyHCMFieldsToParameters(HCM oHCM, HCMParameters oSerializedParameters)
        {
            // The loop walks HCMParameters' fields, not HCM's, so any HCM field without a
            // same-named parameter field never reaches the output.
            FieldInfo[] fields = oSerializedParameters.GetType().GetFields();
            int cnt = fields.Length - 1;
            int i = 0;
            while (i <= cnt)
            {
                FieldInfo field = fields[i];
                string fieldName = field.Name;
                field.SetValue((object)oSerializedParameters, RuntimeHelpers.GetObjectValue(oHCM.GetType().GetField(fieldName).GetValue((object)oHCM)));
                checked { i++; }
            }
        }
    }
}
