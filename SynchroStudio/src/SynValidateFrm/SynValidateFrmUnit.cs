/*
 * Validates a product key and keeps it in the registry. CheckID unpacks a numeric key into expiry
 * day, seat count, version and product characters plus a checksum, then grades the result.
 * WriteIDToRegistry and ReadIDFromRegistry share a per-product subkey, named by GetProductStr,
 * under LocalMachine or CurrentUser, and pass state through its "cx", "bd" and "fg" values. ShowID
 * chains read, check and, when needed or forced, a key-entry dialog.
 */
using System;
using AdditionalClasses;

namespace SynValidateFrm
{
public class SynValidateFrmUnit
{

/// <summary>
/// Each string is a set of accepted product characters; ShowID indexes it with (int)product, so
/// that value must be 0, 1 or 2.
/// </summary>
public static readonly string[] productStr = new string[] {"C", "PGTVE", "PSGLVE"};

/// <remarks>
///  Function CheckID(
///	  User As String
///   , ByVal serNum As String
///   , ByVal keyCode As String
///   , ByVal prodIn As String
///   , ByVal version As String
///   , ByRef prod As Char
///   , ByRef expDate As Integer
///   , ByRef seats As Integer
///   ) As eValidate
/// </remarks>
public static eValidate CheckID(string User, string serNum, string keyCode, string prodIn, string version, ref char prod, ref int expDate, ref int seats)
{
  eValidate result = new eValidate();
  string tmpStr = string.Empty;
  char verID = '\x0';
  long valLong = 0;
  // Demo users skip decoding, so expDate and seats keep whatever the caller passed in.
  if ((User.ToLower() == "demo only"))
  {
    prod = 'D';
    result = eValidate.valDemo;
  }
  else
  {
    result = eValidate.valInvalidKey;
    valLong = (long) (0);
    try
    {
      // A keyCode that is not a number leaves valLong at 0, and the failed parse is ignored.
      Convert.ToInt32(!long.TryParse(keyCode, out valLong));
    }
    catch (Exception _exception)
    {
    }
    // get days
    expDate = (int) ((valLong % 3997) + 36500);
    // expDate is an OLE Automation day number from 36500 to 40496; a zero remainder becomes 0,
    // which makes the expiry check at 130 skip.
    if ((expDate == 36500))
    {
      expDate = 0;
    }

    // The key is peeled as mixed-radix digits: for 20085, 20085 % 3997 = 100 gives day 36600, then
    // 20085 / 3997 = 5 gives 5 seats, then 0 for the version, product and checksum parts.
    valLong = (valLong / 3997);
    // get seats
    seats = (int) ((valLong % 103));
    valLong = (valLong / 103);
    // get version
    verID = (char) (((ushort) valLong % 101) + 32);
    valLong = (valLong / 101);
    // get product type
    prod = (char) (((ushort) valLong % 97) + 32);
    valLong = (valLong / 97);
    // Whatever is left after the four divisions must equal CheckSum over this ASCII string:
    // upper-cased user, day, product, version, seats and the serial value divided by 100.
    tmpStr = (User.ToUpper()
      + (GrapHelpUnit.GrapHelpUnitUnit.dStr(expDate)
      + (prod
      + (Convert.ToString(verID)
      + (GrapHelpUnit.GrapHelpUnitUnit.dStr(seats)
      + GrapHelpUnit.GrapHelpUnitUnit.dStr((GrapHelpUnit.GrapHelpUnitUnit.dVal(serNum) / 100)))))));
    // get check sum
    if ((valLong != GrapHelpUnit.GrapHelpUnitUnit.CheckSum(System.Text.Encoding.ASCII.GetBytes(tmpStr))))
    {
      return result;
    }

    if ((expDate > 0))
    {
      // Now.ToOADate carries a fraction of a day, so a key stays valid through all of its expiry
      // day, and valExpireSoon is set when the expiry falls within the next 30 days.
      if ((expDate < DateTime.Now.ToOADate()))
      {
        result = eValidate.valExpired;
        return result;
      }
      else if ((expDate < DateTime.Now.AddDays(30.0).ToOADate()))
      {
        result = eValidate.valExpireSoon;
      }
    }

    // IndexOf returns -1 when the decoded product character is missing from prodIn.
    if ((prodIn.IndexOf(prod) + 1 == 0))
    {
      result = eValidate.valProduct;
      return result;
    }

    // The serial value's last two digits are the seats asked for: with serial 123405, 1234 goes
    // into the checksum and 5 must not exceed seats.
    if (GrapHelpUnit.GrapHelpUnitUnit.dVal(serNum) % 100 > seats)
    {
      result = eValidate.valSeats;
      return result;
    }

    if ((Convert.ToString(verID) != version))
    {
      result = eValidate.valVersion;
      return result;
    }

    // A pending valExpireSoon survives every later check and is returned instead of valValid.
    if ((result != eValidate.valExpireSoon))
    {
      result = eValidate.valValid;
    }
  }

  return result;
}

/// <remarks>
///  Sub WriteIDToRegistry(
///ByVal User As String
///   , ByVal serNum As String
///   , ByVal id As String
///   , ByVal product As String
///   )
/// </remarks>
public static void WriteIDToRegistry(string User, string serNum, string id, string product)
{
  Microsoft.Win32.RegistryKey key = null;
  int i = 0;
  // Index 0 is LocalMachine and index 1 is CurrentUser; both hives are written, not just the
  // first.
  for (i = 0; 
   i <= 1; 
   i++)
  {
    try
    {
      if ((i == 0))
      {
        key = Microsoft.Win32.Registry.LocalMachine;
      }
      else
      {
        key = Microsoft.Win32.Registry.CurrentUser;
      }

      // The product subkey is never created here; a hive without it is skipped.
      if ((key.OpenSubKey((GrapHelpUnit.GrapHelpUnitUnit.SIM_SYROLIO_REGISTRY_FOLDER
                + ('\\' + product)), true) == null))
      {
        continue;
      }

      key = key.OpenSubKey((GrapHelpUnit.GrapHelpUnitUnit.SIM_SYROLIO_REGISTRY_FOLDER
                + ('\\' + product)), true);
      key.SetValue("Product User", User);
      key.SetValue("Product Serial", serNum);
      key.SetValue("Product Key", id);
      // "cx" records the date of this write; ReadIDFromRegistry compares it with today.
      key.SetValue("cx", DateTime.Today);
      if ((User.ToLower() != "demo only"))
      {
        try
        {
          // Only when the stored "fg" differs from the new key is "bd" set to 956, which
          // ReadIDFromRegistry accepts.
          if ((Convert.ToString(key.GetValue("fg")) != id))
          {
            key.SetValue("bd", 956);
            key.SetValue("fg", id);
          }
        }
        catch (Exception _exception)
        {
        }
      }
    }
    catch (Exception _exception)
    {
    }
  }

  key = null;
}

/// <remarks>
///  Function ReadIDFromRegistry(
///ByVal product As String
///   , ByRef User As String
///   , ByRef serNum As String
///   , ByRef id As String
///   ) As eValidate
/// </remarks>
public static eValidate ReadIDFromRegistry(string product, ref string User, ref string serNum, ref string id)
{
  eValidate result = new eValidate();
  Microsoft.Win32.RegistryKey key = null;
  int i = 0;
  bool localMachineKey = false;
  int testValue = 0;
  result = eValidate.valValid;
  for (i = 0; 
   i <= 1; 
   i++)
  {
    try
    {
      if ((i == 0))
      {
        key = Microsoft.Win32.Registry.LocalMachine;
      }
      else
      {
        key = Microsoft.Win32.Registry.CurrentUser;
      }

      // The name notwithstanding, this is true in either hive whenever the subkey opens writable;
      // only then are "bd" and "cx" updated.
      localMachineKey = (key.OpenSubKey((GrapHelpUnit.GrapHelpUnitUnit.SIM_SYROLIO_REGISTRY_FOLDER
                + ('\\' + product)), true) != null);
      if ((!localMachineKey))
      {
        key = key.OpenSubKey((GrapHelpUnit.GrapHelpUnitUnit.SIM_SYROLIO_REGISTRY_FOLDER
                + ('\\' + product)), false);
      }
      else
      {
        key = key.OpenSubKey((GrapHelpUnit.GrapHelpUnitUnit.SIM_SYROLIO_REGISTRY_FOLDER
                + ('\\' + product)), true);
      }

      try
      {
        User = Convert.ToString(key.GetValue("Product User"));
        serNum = Convert.ToString(key.GetValue("Product Serial"));
        id = Convert.ToString(key.GetValue("Product Key"));
        // A stored "cx" later than today steps "bd" from 956 to 813 and from 813 to 0, one step
        // per such read.
        if (((DateTime) (key.GetValue("cx")) > DateTime.Today))
        {
          testValue = (int) (key.GetValue("bd"));
          if ((localMachineKey))
          {
            if ((testValue == 956))
            {
              key.SetValue("bd", 813);
            }
            else
            {
              if ((testValue == 813))
              {
                key.SetValue("bd", 0);
              }
            }
          }
        }
      }
      catch (Exception _exception)
      {
      }

      if ((localMachineKey == true))
      {
        key.SetValue("cx", DateTime.Today);
      }

      testValue = 0;
      try
      {
        testValue = (int) (key.GetValue("bd"));
      }
      catch (Exception _exception)
      {
      }

      // Any "bd" other than 956 or 813 marks a real key as valDateChange and tries the next hive;
      // demo, empty keys and keys whose SafeSubstring(3, 4) is "1234" are exempt, and a later hive
      // does not reset the result.
      if (((testValue != 956) 
                  && ((testValue != 813) 
                  && ((id.ToLower() != "demo only") 
                  && ((id != string.Empty) 
                  && (id.SafeSubstring(3, 4) != "1234"))))))
      {
        result = eValidate.valDateChange;
        continue;
      }
    }
    catch (Exception _exception)
    {
      // A missing subkey or any failure clears id, so the loop falls through to the next hive.
      id = string.Empty;
    }

    // The first hive that yields a non-empty key ends the search.
    if ((id != string.Empty))
    {
      break;
    }
  }

  key = null;
  return result;
}

/// <remarks>
///  Function GetProductStr(ByVal product As eProduct) As String
/// </remarks>
public static string GetProductStr(eProduct product)
{
  string result = string.Empty;
  // These strings also name the registry subkeys; any other product value falls back to the
  // default name.
  switch (product)
  {
    case eProduct.ptSimTrafficCI:
      result = "SimTraffic CI 12";
      break;
      
    case eProduct.ptSimTraffic:
      result = "SimTraffic 12";
      break;
      
    case eProduct.ptSimTrafficToll:
      result = "SimTraffic 12 Toll";
      break;
      
    default:
      result = "Synchro 12";
      break;
  }

  return result;
}

/// <remarks>
///  Function ShowID(
///ByVal bForceShow As Boolean
///   , ByVal product As eProduct
///   , ByRef prod As Char
///   , ByRef User As String
///   ) As eValidate
/// </remarks>
public static eValidate ShowID(bool bForceShow, eProduct product, ref char prod, ref string User)
{
  eValidate result = new eValidate();
  int seats = 0;
  int expDate = 0;
  eValidate validation = eValidate.valValid;
  TValidateWnd validateWnd = new TValidateWnd();
  string serNum = string.Empty;
  string keyCode = string.Empty;
  // CheckID runs only after a valValid read, so a date-change result reaches the dialog without
  // decoding.
  validation = ReadIDFromRegistry(GetProductStr(product), ref User, ref serNum, ref keyCode);
  if ((validation == eValidate.valValid))
  {
    validation = CheckID(User, serNum, keyCode, productStr[(int)product], "7", ref prod, ref expDate, ref seats);
  }

  result = validation;
  if ((bForceShow == false))
  {
    // Unless forced, valid and expiring keys return at once, and demo returns except for
    // ptSynchroStudio; every other result falls through to the dialog.
    switch (validation)
    {
      case eValidate.valExpireSoon:
        System.Windows.MessageBox.Show("Your temporary Product Key will expire soon.  Contact Syrolio to receive a permanent product key.", "Information", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Information);
        return result;
        
      case eValidate.valValid:
        return result;
        
      case eValidate.valDemo:
        if ((product != eProduct.ptSynchroStudio))
        {
          return result;
        }

        break;
    }
  }

  validateWnd = new TValidateWnd();
  validateWnd.product = product;
  validateWnd.lblProduct.Content = ("Welcome to " + (GetProductStr(product) + ", please enter your Product Key."));
  validateWnd.UserEdit.Text = User;
  validateWnd.SerialEdit.Text = serNum;
  validateWnd.KeyEdit.Text = keyCode;

  bool? validateWndDialogResult = validateWnd.ShowDialog();
  bool validateWndDialogExpectedResult = true;
  // Only an accepted dialog replaces the result; the registry is re-read so the ref outputs match
  // what the window stored.
  if (((validateWndDialogResult == validateWndDialogExpectedResult) 
              && validateWndDialogResult.HasValue))
  {
    ReadIDFromRegistry(GetProductStr(product), ref User, ref serNum, ref keyCode);
    prod = validateWnd.resultProd;
    result = validateWnd.resultCode;
  }

  return result;
}
}
}
