/*
 * Validates product keys, stores them in the Windows registry and shows the key-entry dialog when
 * needed. ShowID drives the flow: ReadIDFromRegistry fetches user, serial and key from the product
 * subkey, trying HKEY_LOCAL_MACHINE before HKEY_CURRENT_USER. If that read reports idOK, CheckID
 * decodes and checks the key. WriteIDToRegistry stores the same values under both hives. Next to
 * the key, the registry values "cx", "bd" and "fg" are kept, and the state of "bd" can make a read
 * report idHardCodeRequired.
 */
using System;
using System.Security.AccessControl;
using System.Text;
using Microsoft.Win32;
using DevExpress.Xpf.Grid;
using SynchroStudioCore.Common.SupportClasses;
using System.Windows;

namespace SynchroStudio.Synchro.Views
{
	public class SynValidateFrmUnit
	{
		/// <summary>
		/// Decodes the key as a mixed-radix number, taking remainders by 3997, 103, 101 and 97 for
		/// expiry, seats, key version and product letter; what remains must equal CheckSum of a
		/// string built from those fields. Example: key 4000 gives 4000 % 3997 = 3, so expDate
		/// 36503; 4000 / 3997 = 1 gives seats 1; version and product are then 0 + 32, a space,
		/// leaving 0 to compare.
		/// </summary>
		public static eValidate CheckID(string User, string serNum, string keyCode, string prodIn, string version, ref char prod, ref int expDate, ref int seats)
		{
			eValidate
			                         rc = eValidate.idOK;
			string
			                         inkey              = string.Empty;
			char
			                         keyVersion;
			
			if (User.ToLower() == "demo only")
			{
				prod = 'D';
				rc   = eValidate.idDemoOK;
				return rc;
			}
			
			rc           = eValidate.idInvalidKey;
			var
			             keycodeLong = 0L;
			
			try
			{
				// TryParse leaves keycodeLong at 0 when keyCode cannot be parsed, and the
				// converted result is discarded, so an unparsable key decodes from zero.
				Convert.ToInt32(!Int64.TryParse(keyCode, out keycodeLong));
			}
			catch (Exception ex)
			{
			}
			
			// expDate is compared below with DateTime.ToOADate, so it is an OLE Automation day
			// number; a remainder of 0 becomes 0, meaning no expiry check.
			expDate      =  (int)(keycodeLong % 3997 + 36500);
			
			if (expDate == 36500)
			{
				expDate = 0;
			}
			
			keycodeLong /= 3997;
			
			seats        =  (int)(keycodeLong % 103);
			keycodeLong /= 103;
			
			keyVersion   =  (char)((ushort)keycodeLong % 101 + 32);
			keycodeLong /= 101;
			
			prod         = (char)((ushort)keycodeLong % 97 + 32);
			keycodeLong /= 97;
			
			// The user name is upper-cased, so User's case does not matter. The serial adds only
			// dVal(serNum) / 100 here; the remainder by 100 is checked against seats below.
			inkey        = User.ToUpper() + GrapHelpUnitUnit.dStr(expDate) + (prod).ToString() + Convert.ToChar(keyVersion) + GrapHelpUnitUnit.dStr(seats) + GrapHelpUnitUnit.dStr(GrapHelpUnitUnit.dVal(serNum) / 100);
			
			if (keycodeLong != GrapHelpUnitUnit.CheckSum(Encoding.ASCII.GetBytes(inkey)))
			{
				// No match!
				return rc;
			}
			
			// A key expiring within 30 days keeps idComingExpiredKey, but any later failed check
			// replaces it.
			if (expDate > 0)
			{
				if (expDate < DateTime.Now.ToOADate())
				{
					rc = eValidate.idExpiredKey;
					return rc;
				}
				else if (expDate < DateTime.Now.AddDays(30).ToOADate())
				{
					rc = eValidate.idComingExpiredKey;
				}
			}
			
			if (prodIn.IndexOf(prod) + 1 == 0)
			{
				rc = eValidate.idWrongProduct;
				return rc;
			}
			
			// If dVal(serNum) is 1205, then 12 goes into the checksum string and 5 must not exceed
			// seats.
			if (GrapHelpUnitUnit.dVal(serNum) % 100 > seats)
			{
				rc = eValidate.idTooManySeats;
				return rc;
			}
			
			if (Convert.ToString(keyVersion) != version)
			{
				rc = eValidate.idWrongVersion;
				return rc;
			}
			
			if (rc != eValidate.idComingExpiredKey)
			{
				rc = eValidate.idOK;
			}
			
			return rc;
		}
		/// <summary>
		/// Writes under the product subkey of HKEY_LOCAL_MACHINE, then of HKEY_CURRENT_USER. An
		/// exception for one hive is swallowed, so the other is still tried. A missing subkey is
		/// not created.
		/// </summary>
		public static void WriteIDToRegistry(string User, string serNum, string id, string product)
		{
			for (int i = 0; i <= 1; i++)
			{
				try
				{
					if (i == 0)
					{
						using (var key = Registry.LocalMachine.OpenSubKey(GrapHelpUnitUnit.SIM_SYROLIO_REGISTRY_FOLDER + @"\" + product, true))
						{
							WriteIDToRegPassingKey(key, User, serNum, id, product);
						}
					}
					else
					{
						using (var key = Registry.CurrentUser.OpenSubKey(GrapHelpUnitUnit.SIM_SYROLIO_REGISTRY_FOLDER + @"\" + product, true))
						{
							WriteIDToRegPassingKey(key, User, serNum, id, product);
						}
					}
				}
				catch
				{
				}
			}
		}
		public static void WriteIDToRegPassingKey(RegistryKey key, string User, string serNum, string id, string product)
		{
			if (key == null) return;
			key.SetValue("Product User", User);
			key.SetValue("Product Serial", serNum);
			key.SetValue("Product Key", id);
			key.SetValue("cx", DateTime.Today);
			if (User.ToLower() != "demo only")
			{
				try
				{
					
					// Only a key differing from the one in "fg" resets "bd" to 956 and updates
					// "fg", so rewriting the same key leaves "bd" unchanged.
					if (Convert.ToString(key.GetValue("fg")) != id)
					{
						key.SetValue("bd", 956);
						key.SetValue("fg", id);
					}
				}
				catch
				{
				}
			}
		}
		public static readonly string[] productStr = new[] { "C", "PGTVE", "PSGLVE" };
		/// <summary>
		/// Stops at the first hive that yields a non-empty key. When the writable open returns
		/// null, the subkey is reopened read-only. An exception clears id, so the next hive is
		/// tried. The result is the status from the last pass.
		/// </summary>
		public static eValidate ReadIDFromRegistry(string product, ref string User, ref string serNum, ref string id)
		{
			bool              isAdminUser = false;
			eValidate
			                  rc          = eValidate.idOK;
			
			for (int i = 0; i <= 1; i++)
			{
				try
				{
					if (i == 0)
					{
						using (var key = Registry.LocalMachine.OpenSubKey(GrapHelpUnitUnit.SIM_SYROLIO_REGISTRY_FOLDER + @"\" + product,
						                                                  true)) // true allows us to open the key with write permissions
						{
							// Check the error level first ('bd').  It's not important to check this for a shared licensee because this 
							// could not have been overwritten by a user on the same computer even if they had hacked with the rest of the 
							// keys (nor could they have changed it on a local administrator account). For this reason, we only check this
							// for the admin key - if we find it there, we're done.
							var isAdminKey = key != null;
							if (isAdminKey)
							{
								isAdminUser = true;
								rc          = ReadIDFromRegPassingKey(key, isAdminKey, product, ref User, ref serNum, ref id);
							}
							else
							{
								isAdminUser = false;
								using (var keyNoWrite =
								       Registry.LocalMachine.OpenSubKey(GrapHelpUnitUnit.SIM_SYROLIO_REGISTRY_FOLDER + @"\" + product,
								                                        false)) // false allows us to just read the key (because we're not an admin user)
								{
									rc = ReadIDFromRegPassingKey(keyNoWrite, isAdminKey, product, ref User, ref serNum, ref id);
								}
							}
						}
					}
					else
					{
						using (var key = Registry.CurrentUser.OpenSubKey(GrapHelpUnitUnit.SIM_SYROLIO_REGISTRY_FOLDER + @"\" + product, true))
						{
							// Check the error level first ('bd').  
							var isAdminKey = key != null;
							if (isAdminKey)
							{
								isAdminUser = true;
								rc          = ReadIDFromRegPassingKey(key, isAdminKey, product, ref User, ref serNum, ref id);
							}
							else
							{
								isAdminUser = false;
								using (var keyNoWrite = Registry.CurrentUser.OpenSubKey(GrapHelpUnitUnit.SIM_SYROLIO_REGISTRY_FOLDER + @"\" + product,
								                                                        false))
								{
									rc = ReadIDFromRegPassingKey(keyNoWrite, isAdminKey, product, ref User, ref serNum, ref id);
								}
							}
						}
					}
				}
				catch (Exception ex)
				{
					id = string.Empty;
				}
				if (id != string.Empty)
				{
					break;
				}
			}
			return rc;
		}
		
		
		/// <summary>
		/// The flag named rc says whether key was opened for writing; only then are "bd" and "cx"
		/// changed. When the stored "cx" date is after today, a writable "bd" steps from 956 to 813
		/// and from 813 to 0. A missing value or wrong type silently ends the reading.
		/// </summary>
		public static eValidate ReadIDFromRegPassingKey(RegistryKey key, bool rc, string product, ref string User, ref string serNum, ref string id)
		{
			eValidate rc2 = eValidate.idOK;
			try
			{
				User   = Convert.ToString(key.GetValue("Product User"));
				serNum = Convert.ToString(key.GetValue("Product Serial"));
				id     = Convert.ToString(key.GetValue("Product Key"));
				if ((DateTime)key.GetValue("cx") > DateTime.Today)
				{
					int bd = (int)key.GetValue("bd");
					if (rc)
					{
						if (bd == 956)
						{
							key.SetValue("bd", 813);
						}
						else if (bd == 813)
						{
							key.SetValue("bd", 0);
						}
					}
				}
			}
			catch (Exception ex)
			{
			}
			if (rc)
			{
				key.SetValue("cx", DateTime.Today);
			}
			
			int kd = 0;
			try
			{
				kd = (int)key.GetValue("bd");
			}
			catch (Exception ex2)
			{
			}
			
			// Unless "bd" holds 956 or 813, a non-empty key that is not "demo only" and whose four
			// characters from index 3 differ from "1234" reports idHardCodeRequired.
			if ((kd != 956) && (kd != 813))
			{
				if ((id.ToLower() != "demo only") && (id != string.Empty) && (id.SafeSubstring(3, 4) != "1234"))
				{
					rc2 = eValidate.idHardCodeRequired;
				}
			}
			return rc2;
		}
		
		public static string GetProductStr(eProduct product)
		{
			string sProduct = string.Empty;
			switch (product)
			{
				case eProduct.cityProduct:
					sProduct = "SimTraffic CI 12";
					break;
				case eProduct.syrolio:
					sProduct = "SimTraffic 12";
					break;
				case eProduct.tollProduct:
					sProduct = "SimTraffic 12 Toll";
					break;
				default:
					sProduct = "Synchro 12";
					break;
			}
			return sProduct;
		}
		/// <summary>
		/// Without bForceShow, no dialog appears for idOK, for idComingExpiredKey (after a
		/// warning), or for idDemoOK outside cityProduct. Other results open SynValidateFrm
		/// prefilled. Confirming rereads the registry and takes prod and the result from the form;
		/// cancelling returns the earlier result.
		/// </summary>
		public static eValidate ShowID(bool bForceShow, eProduct product, ref char prod, ref string User)
		{
			eValidate
			                   resultCode = eValidate.idOK;
			
			int
			                   seats      = 0;
			
			string
			                   kcode      = String.Empty;
			
			string
			                   serNum     = String.Empty;
			
			eValidate
			                   rc         = eValidate.idOK;
			
			int
			                   exp        = 0;
			
			SynValidateFrm
			                   frm        = null;
			
			rc = ReadIDFromRegistry(GetProductStr(product), ref User, ref serNum, ref kcode);
			// CheckID runs only after an idOK read, so otherwise prod is left unchanged.
			if (rc == eValidate.idOK)
				rc = CheckID(User, serNum, kcode, productStr[(int)product], "7", ref prod, ref exp, ref seats);
			
			resultCode = rc;
			
			
			if (!bForceShow)
			{
				if (rc == eValidate.idComingExpiredKey)
				{
					MessageBox.Show("Your temporary Product Key will expire soon.  Contact Syrolio to receive a permanent product key.", "Information", MessageBoxButton.OK, MessageBoxImage.Information);
					return resultCode;
				}
				else if (rc == eValidate.idOK)
				{
					return resultCode;
				}
				else if ((rc == eValidate.idDemoOK) && (product != eProduct.cityProduct))
				{
					return resultCode;
				}
			}
			frm                    = new SynValidateFrm();
			frm.product            = product;
			frm.lblProduct.Content = "Welcome to " + GetProductStr(product) + ", please enter your Product Key.";
			frm.UserEdit.Text      = User;
			frm.SerialEdit.Text    = serNum;
			frm.KeyEdit.Text       = kcode;
			
			if (frm.ShowDialog().GetValueOrDefault())
			{
				rc = ReadIDFromRegistry(GetProductStr(product), ref User, ref serNum, ref kcode);
				prod = frm.resultProd;
				resultCode = frm.resultCode;
			}
			
			
			return resultCode;
		}
	}
}
