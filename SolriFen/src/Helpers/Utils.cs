/*
 * Collects static helpers for error logging, lenient string conversion, file reading and writing,
 * and date handling. Most conversions catch their own exceptions, print them to the console and
 * return a fallback such as 0, false, null or DateTime.MinValue, so callers must treat those
 * values as possible failures. nullOrEmpty is the shared test for missing text and also counts the
 * literal "null" as missing.
 */
using System;
using System.Data;
using System.Globalization;
using System.IO;
using SolriFen.Core;

namespace SolriFen.Helpers
{
    public class Utils
    {
        /// <summary>
        /// The file name changes once per second, so two errors within one second append to the
        /// same file; write failures, such as a missing folder, propagate.
        /// </summary>
        public static void SaveWSError(String methodName, String message)
        {
            File.AppendAllText(Constants.ERRORS_DIR + "\\Webservice Error " +
                      DateTime.Now.ToString("dd-M-yyyy--HH-mm-ss") + ".txt",
                      "FenroRia Server " + Constants.CurrentProgramVersion + " version " +
                      "\r\nMethod " + methodName + " exception: \r\n\r\n" + message);
        }

        /// <summary>
        /// Same as SaveWSError, but the file name starts with filePrefix, e.g. "DbUpdate Error "
        /// followed by the timestamp.
        /// </summary>
        public static void SaveError(String filePrefix, String methodName, String message)
        {
            File.AppendAllText(Constants.ERRORS_DIR + "\\" + filePrefix + " Error " +
                      DateTime.Now.ToString("dd-M-yyyy--HH-mm-ss") + ".txt",
                      "FenroRia Server " + Constants.CurrentProgramVersion + " version " +
                      "\r\nMethod " + methodName + " exception: \r\n\r\n" + message);
        }

        public static void showYesNoDialog(String message) 
        {

        }

        public static Boolean showYesNoDialog(String title, String message)
        {
            return false;
        }

        /// <summary>Проверка папки. Если не существует - создаем</summary>
        /// /// <param name="path">/// Путь к папке///</param>
        public static void checkDirectory(String path)
        {
            try
            {
                // Any error, such as a bad path or no permission, is swallowed, so the folder may
                // still be missing afterwards.
                if (!Directory.Exists(path)) Directory.CreateDirectory(path);
            }
            catch
            {
            }
        }

        /// <summary>Проверка существования файла</summary>
        /// /// <param name="path">/// Путь к файлу///</param>
        public static Boolean fileIsAviable(String path)
        {
            try
            {
                return File.Exists(path);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Treats null, "" and the exact text "null" as empty; whitespace such as " " counts as
        /// present.
        /// </summary>
        public static Boolean nullOrEmpty(String mData)
        {
            try
            {
                if (mData == null) return true;
                if (mData.Equals("")) return true;
                if (mData.Equals("null")) return true;
                return false;
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                return true;
            }
        }

        /// <summary>
        /// Only the exact strings true, True and 1 give true; anything else, e.g. TRUE or yes,
        /// gives false.
        /// </summary>
        public static Boolean stringToBool(String mValue)
        {
            try
            {
                if (mValue == null || mValue.Equals("false") || mValue.Equals("0") || mValue.Equals("False"))
                {
                    return false;
                }
                if (mValue.Equals("true") || mValue.Equals("1") || mValue.Equals("True"))
                {
                    return true;
                }
                return false;
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                return false;
            }
        }

        /// <summary>
        /// Parses with the current culture; empty, "null", non-numeric or out-of-range text all
        /// give 0, which looks the same as a real zero.
        /// </summary>
        public static int stringToInt(String mValue)
        {
            try
            {
                if (nullOrEmpty(mValue)) return 0;
                return Convert.ToInt32(mValue);
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                return 0;
            }
        }

        /// <summary>
        /// How "1.5" parses depends on the current culture's separators; a failure returns 0.
        /// </summary>
        public static double stringToDouble(String mValue)
        {
            try
            {
                if (nullOrEmpty(mValue)) return 0;
                return Convert.ToDouble(mValue);
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                return 0;
            }
        }

        /// <summary>
        /// Returns the extension with its dot, e.g. ".txt" for "a.txt", or "" when there is none;
        /// on an exception the input path itself comes back.
        /// </summary>
        public static String getFileExtension(String mFilePath)
        {
            try
            {
                return Path.GetExtension(mFilePath);
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                return mFilePath;
            }
        }

        /// <summary>
        /// Decodes the whole file as UTF-8; a byte-order mark stays as the first character, and any
        /// error gives null.
        /// </summary>
        public static String readFile(String mFilePath)
        {
            String outFileString = null;

            try
            {
                using (FileStream fs = File.OpenRead(mFilePath))
                {
                    var outFile = new Byte[fs.Length];
                    fs.Read(outFile, 0, outFile.Length);
                    outFileString = System.Text.Encoding.UTF8.GetString(outFile);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
            return outFileString;
        }

        /// <summary>
        /// With appendFile false the file is deleted and rewritten; a newly created file starts
        /// with a UTF-8 byte-order mark because Encoding.UTF8 emits one.
        /// </summary>
        public static Boolean writeFile(String mFilePath, String mText, Boolean appendFile)
        {
            try
            {
                if (appendFile == false)
                {
                    if (File.Exists(mFilePath)) File.Delete(mFilePath);
                }
                StreamWriter sw = new StreamWriter(mFilePath, appendFile, System.Text.Encoding.UTF8);
                sw.Write(mText);
                sw.Close();
                return true;
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                return false;
            }
        }

        public static DateTime stringToDate(String mDate)
        {
            return stringToDate(mDate, "yyyy-MM-dd HH:mm:ss");
        }

        /// <summary>
        /// A null provider means the current culture; text not matching the format exactly gives
        /// DateTime.MinValue.
        /// </summary>
        public static DateTime stringToDate(String mDate, String mFormat)
        {
            try
            {
                return DateTime.ParseExact(mDate, mFormat, null);
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                return DateTime.MinValue;
            }
        }

        public static DateTime stringToSQLDate(String mDate)
        {
            return stringToSQLDate(mDate, "yyyy-MM-dd HH:mm:ss");
        }

        /// <summary>
        /// Parses with en-US rules, so the result does not depend on the machine culture; failure
        /// gives DateTime.MinValue.
        /// </summary>
        public static DateTime stringToSQLDate(String mDateStr, String mFormat)
        {
            try
            {
                var format = new CultureInfo("en-US");
                return DateTime.ParseExact(mDateStr, mFormat, format);
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                return DateTime.MinValue;
            }
        }

        /// <summary>
        /// Local time in the default layout stringToDate expects, so the two round-trip.
        /// </summary>
        public static String getCurrentDateTime()
        {
            try
            {
                DateTime currentDT = DateTime.Now;
                return currentDT.ToString("yyyy-MM-dd HH:mm:ss");
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                return "";
            }
        }

        /// <summary>
        /// Milliseconds from the Unix epoch to the parsed local time, as a decimal string; an
        /// unparsable date becomes DateTime.MinValue and gives a large negative number.
        /// </summary>
        private static String GetTime(String date)
        {
            TimeSpan span = stringToDate(date) - new DateTime(1970, 1, 1);
            return ((Int64)span.TotalMilliseconds).ToString();
        }

        /// <summary>
        /// Parses the input with the current culture, cuts both times to whole seconds through the
        /// string format, and divides the absolute millisecond gap by 86400000, the milliseconds in
        /// a day, truncating; e.g. a gap of 2 days 5 hours is 190800000 ms and returns 2. A future
        /// date also gives a positive count, and any parse failure returns 0.
        /// </summary>
        public static int getDifferenceIdDays(String mDateLastActive)
        {
            try
            {
                DateTime oDateLastActive = System.DateTime.Parse(mDateLastActive);

                DateTime oDateNow = DateTime.Now;

                Int64 iSecondsStart = Convert.ToInt64(Utils.GetTime(oDateLastActive.ToString("yyyy-MM-dd HH:mm:ss")));
                Int64 iSecondsLast = Convert.ToInt64(Utils.GetTime(oDateLastActive.ToString("yyyy-MM-dd HH:mm:ss")));

                Int64 iSecondsResult = Math.Abs(Convert.ToInt64(Utils.GetTime(oDateNow.ToString("yyyy-MM-dd HH:mm:ss"))) - iSecondsLast);
                int iDaysResult = (int)(iSecondsResult / 86400000);

                return iDaysResult;
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                return 0;
            }
        }

    }
}
