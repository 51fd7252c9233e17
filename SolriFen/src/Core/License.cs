/*
 * Keeps the process-wide license state in static fields: the license type, three device-count
 * limits and an error text. ReadLicenseFile first computes this machine's ID into Core.DEVICE_ID
 * with SetUniqueComputerID. It then reads and decrypts the license file and hands the text to
 * parseLicenseText, which applies key=value lines in order. A missing file, empty content, an SN
 * mismatch or an exception while reading or parsing falls back to the demo settings. On Windows
 * the ID is "WIN" plus the MD5 of the system UUID read through wmic, or of the processor ID if the
 * UUID is empty. Because every member is static, the last setter or loader call decides what every
 * caller sees.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.IO;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using SolriFen.Helpers;
using System.Diagnostics;
using static SolriFen.Helpers.Enums;

namespace SolriFen.Core
{
    public class License
    {

        /// <summary>
        /// Starts as DEMO with all three limits at zero, which is not the same as setDemo's limits
        /// of 1, 1 and 0.
        /// </summary>
        private static Licenses mCurrentLicense = Licenses.DEMO;
        private static int maxCountDeliveryDevices = 0;
        private static int maxCountSellerDevices = 0;
        private static int maxCountBuyerDevices = 0;
        /// <summary>
        /// Only setErrorText writes this and only getErrorText reads it.
        /// </summary>
        private static string LIC_ERROR_TEXT = "";

        /// <summary>
        /// Keys recognised in the decrypted license text, each compared case-sensitively with the
        /// text before the first '=' of a line.
        /// </summary>
        private static String FILE_PARAM_SN = "SN";
        private static String FILE_PARAM_TYPE_LIC = "TypeLic";
        private static String FILE_PARAM_COUNT_DELIVERY_DEVICES = "CountDeliveryDevices";
        private static String FILE_PARAM_COUNT_SELLER_DEVICES = "CountSellerDevices";
        private static String FILE_PARAM_COUNT_BUYER_DEVICES = "CountBuyerDevices";

        /// <summary>
        /// Builds a new list on every call holding the device IDs that IsDeveloper accepts.
        /// </summary>
        public static List<String> DeveloperList()
        {
            List<String> mList = new List<String>();
            mList.Add("WIN131C0A02ECB1CEE696372598BCD2AC44");
            return mList;
        }

        /// <summary>
        /// Uses exact, case-sensitive equality with Core.DEVICE_ID, so SetUniqueComputerID must
        /// have run first or the comparison uses whatever that field held before.
        /// </summary>
        public static bool IsDeveloper()
        {
            foreach (String mItem in DeveloperList())
            {
                if (mItem.Equals(Core.DEVICE_ID))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Grants ONLINE with a limit of 99 for each device kind; it does not call IsDeveloper
        /// itself.
        /// </summary>
        public static void SetDeveloperLicense()
        {
            setCurrentLicense(Licenses.ONLINE);
            setMaxCountDeliveryDevices(99);
            setMaxCountSellerDevices(99);
            setMaxCountBuyerDevices(99);
        }


        /// <summary>
        /// Fallback on every failure path: DEMO with one delivery device, one seller device and no
        /// buyer devices.
        /// </summary>
        private static void setDemo()
        {
            setCurrentLicense(Licenses.DEMO);
            setMaxCountDeliveryDevices(1);
            setMaxCountSellerDevices(1);
            setMaxCountBuyerDevices(0);
        }

        /// <summary>
        /// Changes only the type, so device limits keep the values set last, such as counts parsed
        /// earlier from the file.
        /// </summary>
        private static void setOnline()
        {
            setCurrentLicense(Licenses.ONLINE);
        }

        public static Licenses getCurrentLicense()
        {
            return mCurrentLicense;
        }

        public static void setCurrentLicense(Licenses mCurrentLicense)
        {
            License.mCurrentLicense = mCurrentLicense;
        }

        /// <summary>
        /// Exactly "Online" (case-sensitive) gives ONLINE; null, empty or any other text, "Offline"
        /// included, calls setDemo, which also resets the limits, so such a TypeLic line overwrites
        /// counts parsed on lines before it.
        /// </summary>
        private static void setCurrentLicense(String mLicValue)
        {
            if (SolriFen.Helpers.Utils.nullOrEmpty(mLicValue))
            {
                setDemo();
                return;
            }

            if (mLicValue.Equals("Online"))
            {
                setOnline();
                return;
            }
            setDemo();
        }

        public static void setMaxCountDeliveryDevices(int maxCountDeliveryDevices)
        {
            License.maxCountDeliveryDevices = maxCountDeliveryDevices;
        }

        public static void setMaxCountSellerDevices(int maxCountSellerDevices)
        {
            License.maxCountSellerDevices = maxCountSellerDevices;
        }

        public static void setMaxCountBuyerDevices(int macCountBuyerDevices)
        {
            License.maxCountBuyerDevices = macCountBuyerDevices;
        }

        public static int getMaxCountDeliveryDevices()
        {
            return maxCountDeliveryDevices;
        }

        public static int getMaxCountSellerDevices()
        {
            return maxCountSellerDevices;
        }

        public static int getMaxCountBuyerDevices()
        {
            return maxCountBuyerDevices;
        }

        /// <summary>
        /// Any enum value outside the three named cases is shown as "Demo".
        /// </summary>
        public static string getLicenseStateText()
        {
            switch (getCurrentLicense())
            {
                case Licenses.OFFLINE:
                    return "Offline";
                case Licenses.ONLINE:
                    return "Online";
                case Licenses.DEMO:
                    return "Demo";
                default:
                    return "Demo";
            }
        }

        public static void setErrorText(String mText)
        {
            LIC_ERROR_TEXT = mText;
        }

        public static string getErrorText()
        {
            return LIC_ERROR_TEXT;
        }


        /// <summary>
        /// Returns its argument for DEMO, OFFLINE and ONLINE, and DEMO for any other enum value.
        /// </summary>
        private static Licenses CastLicenses(Licenses mCurrentLicense)
        {
            switch (mCurrentLicense)
            {
                case Licenses.DEMO:
                    return Licenses.DEMO;
                case Licenses.OFFLINE:
                    return Licenses.OFFLINE;
                case Licenses.ONLINE:
                    return Licenses.ONLINE;
                default:
                    return Licenses.DEMO;
            }
        }

        /// <summary>
        /// The ID is computed before anything else because both the blocked-ID check below and the
        /// SN line in parseLicenseText compare against Core.DEVICE_ID.
        /// </summary>
        public static void ReadLicenseFile(String filePath)
        {
            try
            {
                SetUniqueComputerID();

                // A device whose ID equals this literal always gets demo, whatever the file
                // contains.
                if (!Utils.fileIsAviable(filePath) || Core.DEVICE_ID.Equals("WINA5F305B33223B518F180BFC6FD5FF65B"))
                {
                    setDemo();
                    return;
                }  
                String licContent = "";

                if(filePath == "")
                    filePath = Constants.LICENSE_FILE;

                using (FileStream fs = File.OpenRead(filePath))
                {
                    // The buffer is sized to the file length and decoded with the platform default
                    // encoding.
                    byte[] b = new byte[fs.Length];

                    fs.Read(b, 0, b.Length);
                    licContent = System.Text.Encoding.Default.GetString(b);
                    fs.Close();
                }
                if (Utils.nullOrEmpty(licContent))
                {
                    setDemo();
                    return;
                }
                    

                // The file holds ciphertext decrypted with Encryptor.keyLic; the parse result is
                // not checked because parseLicenseText applies demo itself when it fails.
                parseLicenseText(SolriFen.Helpers.Encryptor.Decrypt(Helpers.Encryptor.keyLic, licContent));
            }
            catch(Exception ex)
            {
                // Logs the method name and message, then falls back to demo so a failed load never
                // leaves a half-applied license.
                Utils.SaveWSError(System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                Console.WriteLine(ex);
                setDemo();
            }
        }

        /// <summary>
        /// Applies each line as soon as it is read. Example: "SN=&lt;this
        /// ID&gt;\nTypeLic=Online\nCountSellerDevices=3" gives ONLINE with three seller devices,
        /// while the other limits keep their previous values. Lines without '=' are skipped, and
        /// only the text between the first and second '=' is used as the value.
        /// </summary>
        private static bool parseLicenseText(String mText)
        {
            try
            {
                String[] lic = mText.Split('\n');
                if (lic == null)
                    return false;

                foreach (String mItem in lic)
                {
                    String[] split = mItem.Split('=');
                    if (split != null && split.Length >= 2)
                    {
                        String key = split[0];
                        String value = split[1];

                        if (key.Equals(FILE_PARAM_SN))
                        {
                            // A matching SN just moves on; a mismatch sets demo and returns at
                            // once, so no later line is applied.
                            if ((value.Equals(Core.DEVICE_ID)))
                                continue;
                            else
                            {
                                setDemo();
                                return false;
                            }    
                        }
                        else if (key.Equals(FILE_PARAM_TYPE_LIC))
                            setCurrentLicense(value);
                        else if (key.Equals(FILE_PARAM_COUNT_DELIVERY_DEVICES))
                            setMaxCountDeliveryDevices(Utils.stringToInt(value));
                        else if (key.Equals(FILE_PARAM_COUNT_SELLER_DEVICES))
                            setMaxCountSellerDevices(Utils.stringToInt(value));
                        else if (key.Equals(FILE_PARAM_COUNT_BUYER_DEVICES))
                            setMaxCountBuyerDevices(Utils.stringToInt(value));
                    }
                }
                // True means the loop finished, not that a paid license was granted.
                return true;
            }
            catch
            {
                setDemo();
                return false;
            }
        }

        /// <summary>
        /// Copies the file named by Constants.LICENSE_FILE_NAME to Constants.LICENSE_FILE and then
        /// loads fName. It returns true even when the load ends in demo, and false only for a null
        /// name or an exception while reading or copying.
        /// </summary>
        public static bool installLicense()
        {
            try
            {
                String fName = Constants.LICENSE_FILE_NAME;
                if (fName != null)
                {
                    String licContent = "";
                    using (FileStream fs = File.OpenRead(fName))
                    {
                        byte[] b = new byte[fs.Length];

                        fs.Read(b, 0, b.Length);
                        licContent = System.Text.Encoding.Default.GetString(b);
                        fs.Close();

                        // The copy is written while the source stream is still open, using the
                        // text decoded above.
                        File.WriteAllText(Constants.LICENSE_FILE, licContent);
                    }
                    ReadLicenseFile(fName);
                    return true;
                }
                return false;
            }
            catch
            {
                return false;
            }
        }

        public static void SetUniqueComputerID()
        {
            // Reset first, so on MacOS, where the switch assigns nothing, the ID stays
            // "DEFAULT_ID".
            Core.DEVICE_ID = "DEFAULT_ID";

            try
            {
                OSType mOs = getOperatingSystemType();
                switch (mOs)
                {
                    case OSType.Windows:
                        Core.DEVICE_ID = getUniqueComputerID_Windows();
                        break;
                    case OSType.MacOS:
                        break;
                    case OSType.Linux:
                        Core.DEVICE_ID = "DEFAULT_ID_IS_LINUX_NOT_SUPPORTED_OS";
                        break;
                    default:
                        Core.DEVICE_ID = "DEFAULT_ID_NOT_SUPPORTED_OS";
                        break;
                }

                // IDs equal to either literal, ignoring case, are replaced by "LOCKED_ID", so
                // those machines report that text instead of their computed ID.
                if (Core.DEVICE_ID.Equals("WINE7B66308B627451E7CDD2516A839CD74", StringComparison.InvariantCultureIgnoreCase) || Core.DEVICE_ID.Equals("WINFB026E9A486B24C3F04D5040151EE222", StringComparison.InvariantCultureIgnoreCase))
                    Core.DEVICE_ID = "LOCKED_ID";
            }
            catch(Exception ex)
            {
                // On an exception the ID keeps the last value assigned before it was thrown.
                Utils.SaveError("App", System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                Console.WriteLine(ex);
            }
        }

        public static OSType getOperatingSystemType()
        {
            // The four Windows platform IDs map to Windows, Unix to Linux, MacOSX to MacOS and
            // anything else to Other.
            switch (Environment.OSVersion.Platform)
            {
                case PlatformID.Win32S:
                case PlatformID.Win32Windows:
                case PlatformID.Win32NT:
                case PlatformID.WinCE:
                    return OSType.Windows;
                case PlatformID.Unix:
                    return OSType.Linux;
                case PlatformID.MacOSX:
                    return OSType.MacOS;
                default:
                    return OSType.Other;
            }
        }

        public static String getUniqueComputerID_Windows()
        {
            try
            {
                // If both sources are empty, the exception below is caught and the ID becomes
                // "WIN_DEFAULT_ID_ERR".
                String mUniqueID = GetUUID();
                if (Utils.nullOrEmpty(mUniqueID))
                    mUniqueID = GetProcID();

                if (Utils.nullOrEmpty(mUniqueID))
                    throw new Exception("SN = null");

                mUniqueID = CreateMD5(mUniqueID);
                // MD5 gives 32 hex characters, so a normal ID is "WIN" plus 32, 35 characters in
                // all, the same length as the developer list entry.
                return "WIN" + mUniqueID.ToUpper();

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                return "WIN_DEFAULT_ID_ERR";
            }

        }


        /// <summary>
        /// Non-ASCII characters are encoded as '?', and each of the 16 hash bytes becomes two
        /// uppercase hex digits, so byte 0x0A becomes "0A".
        /// </summary>
        public static string CreateMD5(string input)
        {
            using (System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create())
            {
                byte[] inputBytes = System.Text.Encoding.ASCII.GetBytes(input);
                byte[] hashBytes = md5.ComputeHash(inputBytes);

                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < hashBytes.Length; i++)
                {
                    sb.Append(hashBytes[i].ToString("X2"));
                }
                return sb.ToString();
            }
        }

        /// <summary>
        /// Runs wmic through cmd and reads all of its output; ReadToEnd blocks until the process
        /// closes its output.
        /// </summary>
        static string GetUUID()
        {
            ProcessStartInfo startInfo = new ProcessStartInfo("cmd", "/c wmic csproduct get UUID")
            {
                RedirectStandardOutput = true,
                UseShellExecute = false,
                CreateNoWindow = true
            };
            Process proc = new Process()
            {
                StartInfo = startInfo,
            };
            proc.Start();
            // Removes the header word, trims, uppercases and strips hyphens, so
            // "UUID\r\n1234-abcd\r\n" becomes "1234ABCD".
            string result = proc.StandardOutput.ReadToEnd().Replace("UUID", string.Empty).Trim().ToUpper().Replace("-", string.Empty);
            return result;
        }

        /// <summary>
        /// Follows the same pattern as GetUUID, but hyphens are not stripped; the result is only
        /// used as MD5 input.
        /// </summary>
        static string GetProcID()
        {
            ProcessStartInfo startInfo = new ProcessStartInfo("cmd", "/c wmic cpu get processorId")
            {
                RedirectStandardOutput = true,
                UseShellExecute = false,
                CreateNoWindow = true
            };
            Process proc = new Process()
            {
                StartInfo = startInfo,
            };
            proc.Start();
            string result = proc.StandardOutput.ReadToEnd().Replace("UUID", string.Empty).Trim().ToUpper();
            return result;
        }
    }
}
