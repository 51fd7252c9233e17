/*
 * Lists the files in Settings.FOLDER_IN and tests each lower-cased path against name fragments. It
 * skips arts files (but not artschars), artcategories files and properties files (but not
 * artproperties). Listing failures are logged through Utils.SaveError and shown in an error
 * dialog.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows;
using SolriFen.Helpers;

namespace ObleRia.Core
{
    public class LoadData
    {
        public void LoadFiles()
        {
            try
            {
                foreach (string s in Directory.GetFiles(Settings.FOLDER_IN))
                {
                    // Lower-casing the full path makes the tests case-insensitive, and folder
                    // names in the path are matched too.
                    string mFile = s.ToLower();

                    if (mFile.IndexOf("arts") > -1 && mFile.IndexOf("artschars") ==  -1)
                    {
                        continue;
                    }
                    
                    if (mFile.IndexOf("artcategories") > -1)
                    {
                        continue;
                    }

                    if (mFile.IndexOf("properties") > -1 && mFile.IndexOf("artproperties") == -1)
                    {
                        continue;
                    }

                    if (mFile.IndexOf("artproperties") > -1)
                    {
                    }
                }
            }
            catch (Exception exception)
            {
                Utils.SaveError("App", MethodBase.GetCurrentMethod().Name, exception.Message);
                DialogManager.ShowError("Ошибка загрузки файлов", exception.Message);
            }
        }
    }
}
