/*
 * Builds a machine identifier on Windows and reports the running OS family.
 * getUniqueComputerID_Windows asks wmic, through cmd, for the system UUID and falls back to the
 * processor id when that comes back empty, then hashes the text with MD5, so a successful result
 * is "WIN" plus 32 uppercase hex digits, 35 characters in all. Any failure, including an empty
 * fallback or cmd not starting, yields the fixed error id instead of throwing.
 */
using SolriFen.Entities;
using SolriFen.Objects;
using System;
using System.Diagnostics;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace SolriFen.Helpers
{
    public class PCInfo
    {
        public static String getUniqueComputerID_Windows()
        {
            try
            {
                String sn = GetUUID();
                if (Utils.nullOrEmpty(sn)) sn = GetProcID();

                if (Utils.nullOrEmpty(sn)) throw new Exception("SN = null");
                sn = CreateMD5(sn);
                return "WIN" + sn.ToUpper();
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                return "WIN_DEFAULT_ID_ERR";
            }
        }

        /// <summary>
        /// Reads the input as ASCII, so characters outside ASCII become '?' before hashing; each of
        /// the 16 hash bytes becomes two uppercase hex digits via X2.
        /// </summary>
        public static string CreateMD5(string input)
        {
            using (MD5 md5 = System.Security.Cryptography.MD5.Create())
            {
                Byte[] inputBytes = Encoding.ASCII.GetBytes(input);
                Byte[] hash = md5.ComputeHash(inputBytes);

                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < hash.Length; i++)
                {
                    sb.Append(hash[i].ToString("X2"));
                }
                return sb.ToString();
            }
        }

        private static string GetUUID()
        {
            ProcessStartInfo procStartInfo = new ProcessStartInfo("cmd", "/c wmic csproduct get UUID");

            procStartInfo.RedirectStandardOutput = true;
            procStartInfo.UseShellExecute = false;
            procStartInfo.CreateNoWindow = true;

            Process proc = new Process();
            proc.StartInfo = procStartInfo;
            proc.Start();
            // ReadToEnd blocks until the command closes its output; the header word, surrounding
            // whitespace and dashes are then dropped, leaving the bare UUID in upper case.
            string sn = proc.StandardOutput.ReadToEnd().Replace("UUID", string.Empty).Trim().ToUpper().Replace("-", string.Empty);

            return sn;
        }

        private static string GetProcID()
        {
            ProcessStartInfo procStartInfo = new ProcessStartInfo("cmd", "/c wmic cpu get processorId");

            procStartInfo.RedirectStandardOutput = true;
            procStartInfo.UseShellExecute = false;
            procStartInfo.CreateNoWindow = true;

            Process proc = new Process();
            proc.StartInfo = procStartInfo;
            proc.Start();
            string sn = proc.StandardOutput.ReadToEnd().Replace("UUID", string.Empty).Trim().ToUpper();

            return sn;
        }

        /// <summary>
        /// Maps the PlatformID values; every value not listed, such as Xbox, falls to Other.
        /// </summary>
        public static Enums.OSType getOperatingSystemType()
        {
            switch (Environment.OSVersion.Platform)
            {
                case PlatformID.Win32NT:
                case PlatformID.Win32S:
                case PlatformID.Win32Windows:
                case PlatformID.WinCE:
                    return Enums.OSType.Windows;
                case PlatformID.MacOSX:
                    return Enums.OSType.MacOS;
                case PlatformID.Unix:
                    return Enums.OSType.Linux;
                default:
                    return Enums.OSType.Other;
            }
        }
    }
}
