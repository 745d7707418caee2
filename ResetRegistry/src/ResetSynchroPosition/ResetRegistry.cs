/*
 * Resets five fixed string values under each of four subkeys of the current user's synchro12.ini
 * registry key, creating the key or subkeys where they are missing.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;

namespace ResetSynchroPosition
{
    public class Reset
    {
        [STAThread]
        static void Main(string[] args)
        {
            try
            {
                string chave = "synchro12.ini";
                List<string> listaTabelas = new List<string>();
                listaTabelas.Add("Position60");
                listaTabelas.Add("SimTraf60"); 
                listaTabelas.Add("Params70");
                listaTabelas.Add("Preview60");

                foreach (var tabela in listaTabelas)
                {
                    // The null-conditional chain yields null when either the parent key or the
                    // subkey is absent, which sends control to the create branch.
                    var registro = Registry.CurrentUser.OpenSubKey(chave, true)?.OpenSubKey(tabela, true);

                    if (registro == null)
                    {
                        // CreateSubKey opens a key that already exists, so this also covers a
                        // present parent with a missing subkey.
                        registro = Registry.CurrentUser.CreateSubKey(chave, true)?.CreateSubKey(tabela, true);
                    }

                    if (registro != null)
                    {
                        // String arguments make every value a REG_SZ entry, even the numeric ones.
                        registro.SetValue("X", "0");
                        registro.SetValue("Y", "0");
                        registro.SetValue("H", "500");
                        registro.SetValue("W", "650");
                        registro.SetValue("State", "0");
                    }
                }
            }
            catch (Exception ex)
            {
                // One exception ends the whole loop, so later subkeys stay unwritten.
                Console.WriteLine(ex.Message);
            }
        }
    }
}
