/*
 * Scans the configured inbound exchange folder and loads what it finds into the database.
 * Spreadsheet files are parsed, imported and deleted one at a time inside the scan loop. XML files
 * are gathered into one map and imported together after the loop. Both paths set the device clear
 * and load stacks first, then run the same ordered sequence of per-kind import methods, each of
 * which forwards its XML to the mDBConnection field. checkDir is the entry point: it returns early
 * when the folder setting is empty or the database is not connected, and otherwise ends by
 * disconnecting the database.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using ObleRia.Helpers;
using SolriFen.Core;
using SolriFen.Helpers;
using SolriFen.Objects;

namespace ObleRia.Core
{
    /// <summary>
    /// Imports exchange files from the external exchange folder into the database through one
    /// shared EvdeTec instance. Every failure is written to the console and never rethrown to
    /// the caller.
    /// </summary>
    public class ExternalDirLoader
    {
        /// <summary>
        /// The outer try catches listing failures, such as GetFiles throwing for a missing folder.
        /// The inner try wraps the import so that its finally block can disconnect the database
        /// whether the import succeeds or fails.
        /// </summary>
        public void checkDir()
        {
            try
            {
                // This return happens before the inner try is entered, so the finally that
                // disconnects the database does not run on this path.
                if (Utils.nullOrEmpty(Settings.EXTERNAL_EXCHANGE_DIR_IN))
                {
                    return;
                }

                // Directory.GetFiles returns full paths of the files directly inside the folder;
                // subfolders are not searched.
                string[] files = System.IO.Directory.GetFiles(Settings.EXTERNAL_EXCHANGE_DIR_IN);

                if (files != null)
                {
                    System.IO.Directory.GetFiles(Settings.EXTERNAL_EXCHANGE_DIR_IN);
                }
                // A single null or empty entry ends the whole scan before the database is checked
                // or any file is read.
                foreach (string s in files)
                {
                    if (s == null || s.Length == 0)
                    {
                        return;
                    }
                }

                try
                {

                    // Without a connection the scan ends with every file left in place. The
                    // finally below then finds no connection and calls nothing.
                    if (!DataBase.IsConnected())
                    {
                        return;
                    }
                    // The dictionary is keyed by bare file name; the FileInfo holds the full path.
                    // GetFiles lists a single folder, so names are unique and ToDictionary cannot
                    // hit a duplicate key.
                    Dictionary<string, System.IO.FileInfo> aLoadFiles = files.Select(file => new System.IO.FileInfo(file)).ToDictionary(
                                        f => f.Name,
                                        f => f
                                    );
                    // XML files are only collected here and imported as one batch after the loop,
                    // whereas spreadsheets are imported immediately when they are met.
                    Dictionary<string, FileInfo> aLoadXMLFiles = new Dictionary<string, System.IO.FileInfo>();
                    foreach (KeyValuePair<string, FileInfo> item in aLoadFiles)
                    {
                        if (item.Key == null || item.Value == null)
                        {
                            continue;
                        }

                        // The bare name is resolved against the process's current directory rather
                        // than the exchange folder, but only the extension of the result is used.
                        string mExtension = Utils.getFileExtension(System.IO.Path.GetFullPath(item.Key));
                        // Files without an extension are skipped and remain in the folder.
                        if (Utils.nullOrEmpty(mExtension))
                        {
                            continue;
                        }

                        // string.Equals is an ordinal, case-sensitive comparison. The extension
                        // returned by getFileExtension (with its dot) must therefore match these
                        // lower-case literals exactly to be picked up.
                        if (mExtension.Equals(".xml"))
                        {
                            // Keyed without the extension, so that readXMLFromFile finds a kind by
                            // the end of the name.
                            string mFileNameWithoutExtension = item.Key.Replace(".xml", "");
                            // Replace removes every ".xml" in the name, so "Arts.xml" becomes the
                            // key "Arts". "Arts.xml.xml" would also become "Arts"; Add then
                            // throws, control jumps to the catch below, and the rest of the loop
                            // and the XML batch are skipped.
                            aLoadXMLFiles.Add(mFileNameWithoutExtension, item.Value);
                            continue;
                        }

                        // loadExcelFile catches its own errors, so a workbook that fails to parse
                        // returns normally and is still deleted. If Delete throws, the scan stops
                        // at the catch below.
                        if (mExtension.Equals(".xls") || mExtension.Equals(".xlsx"))
                        {
                            loadExcelFile(item.Value.FullName);
                            item.Value.Delete();
                        }
                    }

                    // The XML batch runs only after every spreadsheet has been handled, and only
                    // when at least one XML file was collected.
                    if (aLoadXMLFiles.Count > 0)
                    {
                        loadXMLFiles(aLoadXMLFiles);
                    }
                }
                catch (Exception exception)
                {
                    // Any exception that reaches here, such as a failed Delete or a duplicate XML
                    // key, stops the remaining files and the XML batch; those files stay in the
                    // folder.
                    Console.WriteLine(exception);

                }
                finally
                {
                    // Runs after both success and failure, so every call that got past the
                    // connection check leaves the database disconnected.
                    if (DataBase.IsConnected())
                    {
                        DataBase.Disconnect();
                    }
                }
            }
            catch (Exception e)
            {

                Console.WriteLine(e);

            }        
        }
        
        
        /// <summary>
        /// Reads every kind from one workbook into typed collections, closes the parser, serializes
        /// each collection with DataConverter.ObjectToXml, sets both stacks and then imports the
        /// kinds in the shared order. No database call happens until parsing and serialization have
        /// both finished.
        /// </summary>
        public void loadExcelFile(string mFile)
        {
            try
            {
               
                ExcelDataParser mExcelDataParser = new ExcelDataParser(mFile);
                Categories mCategories = new Categories(mExcelDataParser.getCategories());
                Arts mArts = new Arts(mExcelDataParser.getArts());
                ArtChars mArtChars = new ArtChars(mExcelDataParser.getArtChars());
                Barcodes mBarcodes = new Barcodes(mExcelDataParser.getBarcodes());
                Shops mShops = new Shops(mExcelDataParser.getShops());
                Users mUsers = new Users(mExcelDataParser.getUsers());
                BuyerCards mBuyerCards = new BuyerCards(mExcelDataParser.getBuyerCards());
                DeliveryReasonsCancel mDeliveryReasonsCancel = new DeliveryReasonsCancel(mExcelDataParser.getDeliveryReasonsCancel());
                DocStatuses mDocStatuses = new DocStatuses(mExcelDataParser.getDocStatuses());
                PayStatuses mPayStatuses = new PayStatuses(mExcelDataParser.getPayStatuses());
                Prices mPrices = new Prices(mExcelDataParser.getPrices());
                SolriFen.Objects.Properties mProperties = new SolriFen.Objects.Properties(mExcelDataParser.getProperties());
                PropertyValues mPropertyValues = new PropertyValues(mExcelDataParser.getPropertyValues());
                Rests mRests = new Rests(mExcelDataParser.getRests());
                Deliveries mDeliveries = new Deliveries(mExcelDataParser.getDeliveries());
                DeliveryDetails mDeliveryDetails = new DeliveryDetails(mExcelDataParser.getDeliveryDetails());
                DeliveryPayments mDeliveryPayments = new DeliveryPayments(mExcelDataParser.getDeliveryPayments());
                // The workbook supplies two separate stacks, one for data to clear and one for
                // data to load, unlike the XML path, which uses one stack for both.
                Stack mStackToLoad = mExcelDataParser.getLoadStack();
                Stack mStackToClear = mExcelDataParser.getClearStack();

         

                // If any getter above throws, Close is skipped and control goes straight to the
                // catch.
                mExcelDataParser.Close();

                string mXMLCategories = DataConverter.ObjectToXml<Categories>(mCategories);
                string mXMLArts = DataConverter.ObjectToXml<Arts>(mArts);
                string mXMLArtChars = DataConverter.ObjectToXml<ArtChars>(mArtChars);
                string mXMLBarcodes = DataConverter.ObjectToXml<Barcodes>(mBarcodes);
                string mXMLShops = DataConverter.ObjectToXml<Shops>(mShops);
                string mXMLUsers = DataConverter.ObjectToXml<Users>(mUsers);
                string mXMLBuyerCards = DataConverter.ObjectToXml<BuyerCards>(mBuyerCards);
                string mXMLDeliveryReasonsCancel = DataConverter.ObjectToXml<DeliveryReasonsCancel>(mDeliveryReasonsCancel);
                string mXMLDocStatuses = DataConverter.ObjectToXml<DocStatuses>(mDocStatuses);
                string mXMLPayStatuses = DataConverter.ObjectToXml<PayStatuses>(mPayStatuses);
                string mXMLPrices = DataConverter.ObjectToXml<Prices>(mPrices);
                string mXMLProperties = DataConverter.ObjectToXml<SolriFen.Objects.Properties>(mProperties);
                string mXMLPropertyValues = DataConverter.ObjectToXml<PropertyValues>(mPropertyValues);
                string mXMLRests = DataConverter.ObjectToXml<Rests>(mRests);
                string mXMLDeliveries = DataConverter.ObjectToXml<Deliveries>(mDeliveries);
                string mXMLDeliveryDetails = DataConverter.ObjectToXml<DeliveryDetails>(mDeliveryDetails);
                string mXMLDeliveryPayments = DataConverter.ObjectToXml<DeliveryPayments>(mDeliveryPayments);

                // The stacks are set before any kind is imported, in the same order as in
                // loadXMLFiles.
                setStack(mStackToClear, mStackToLoad);

                // Each import method catches its own exceptions, so a failing kind does not stop
                // the kinds after it.
                importCategories(mXMLCategories);
                importArts(mXMLArts);
                importArtChars(mXMLArtChars);
                importBarcodes(mXMLBarcodes);
                importShops(mXMLShops);
                importUsers(mXMLUsers);
                importBuyerCards(mXMLBuyerCards);
                importDeliveryReasonsCancel(mXMLDeliveryReasonsCancel);
                importDocStatuses(mXMLDocStatuses);
                importPayStatuses(mXMLPayStatuses);
                importPrices(mXMLPrices);
                importProperties(mXMLProperties);
                importPropertyValues(mXMLPropertyValues);
                importRests(mXMLRests);
                importDeliveries(mXMLDeliveries);
                importDeliveryDetails(mXMLDeliveryDetails);
                importDeliveryPayments(mXMLDeliveryPayments);
            }
            catch (Exception exception)
            {
                // Only parsing, Close or serialization can fail into this catch, because setStack
                // and every import method catch their own errors. In that case nothing from this
                // workbook is imported.
                Console.WriteLine(exception);
            }

        }
        
        /// <summary>
        /// Created together with the loader and reused by setStack and every import method, so
        /// repeated scans on one loader all go through this same object.
        /// </summary>
        SolriFen.Core.EvdeTec mDBConnection = new SolriFen.Core.EvdeTec();

        /// <summary>
        /// Looks each kind up in the map by name through DataConverter.readXMLFromFile. A kind
        /// whose XML comes back null or empty is skipped by its import method, so a batch may hold
        /// any subset of the kinds.
        /// </summary>
        public void loadXMLFiles(Dictionary<string, System.IO.FileInfo> mFileMap)
        {
            try
            {
                string mXMLCategories = DataConverter.readXMLFromFile(mFileMap, "Categories");
                string mXMLArts = DataConverter.readXMLFromFile(mFileMap, "Arts");
                string mXMLArtChars = DataConverter.readXMLFromFile(mFileMap, "ArtChars");
                string mXMLBarcodes = DataConverter.readXMLFromFile(mFileMap, "Barcodes");
                string mXMLShops = DataConverter.readXMLFromFile(mFileMap, "Shops");
                string mXMLUsers = DataConverter.readXMLFromFile(mFileMap, "Users");
                string mXMLBuyerCards = DataConverter.readXMLFromFile(mFileMap, "BuyerCards");
                string mXMLDeliveryReasonsCancel = DataConverter.readXMLFromFile(mFileMap, "DeliveryReasonsCancel");
                string mXMLDocStatuses = DataConverter.readXMLFromFile(mFileMap, "DocStatuses");
                string mXMLPayStatuses = DataConverter.readXMLFromFile(mFileMap, "PayStatuses");
                string mXMLPrices = DataConverter.readXMLFromFile(mFileMap, "Prices");
                string mXMLProperties = DataConverter.readXMLFromFile(mFileMap, "Properties");
                string mXMLPropertyValues = DataConverter.readXMLFromFile(mFileMap, "PropertyValues");
                string mXMLRests = DataConverter.readXMLFromFile(mFileMap, "Rests");
                string mXMLDeliveries = DataConverter.readXMLFromFile(mFileMap, "Deliveries");
                string mXMLDeliveryDetails = DataConverter.readXMLFromFile(mFileMap, "DeliveryDetails");
                string mXMLDeliveryPayments = DataConverter.readXMLFromFile(mFileMap, "DeliveryPayments");

                // The stack file is optional. When it is found, the one deserialized stack is
                // passed through the single-argument setStack overload, which uses it as both the
                // clear and the load stack.
                string mXMLStackToLoad = DataConverter.readXMLFromFile(mFileMap, "Stack");

                if (mXMLStackToLoad != null)
                {
                    Stack mStackToLoad = DataConverter.XmlToObject<Stack>(mXMLStackToLoad);
                    setStack(mStackToLoad);
                }

                importCategories(mXMLCategories);
                importArts(mXMLArts);
                importArtChars(mXMLArtChars);
                importBarcodes(mXMLBarcodes);
                importShops(mXMLShops);
                importUsers(mXMLUsers);
                importBuyerCards(mXMLBuyerCards);
                importDeliveryReasonsCancel(mXMLDeliveryReasonsCancel);
                importDocStatuses(mXMLDocStatuses);
                importPayStatuses(mXMLPayStatuses);
                importPrices(mXMLPrices);
                importProperties(mXMLProperties);
                importPropertyValues(mXMLPropertyValues);
                importRests(mXMLRests);
                importDeliveries(mXMLDeliveries);
                importDeliveryDetails(mXMLDeliveryDetails);
                importDeliveryPayments(mXMLDeliveryPayments);

                // Every file in the map is deleted, including files whose names matched no kind. A
                // failure while reading or deserializing leaves them all in place; a failed Delete
                // leaves that file and those after it.
                foreach (KeyValuePair<string, System.IO.FileInfo> item in mFileMap)
                {
                    item.Value.Delete();
                }
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);
            }

        }

        /// <summary>
        /// The same pattern holds for every import method below: input rejected by
        /// Utils.nullOrEmpty is a no-op, other input goes to the mDBConnection method of the same
        /// name, and any exception is printed and swallowed so the caller continues with the next
        /// kind.
        /// </summary>
        public void importCategories(string mXML)
        {
            try
            {
                if (Utils.nullOrEmpty(mXML))
                {
                    return;
                }

                mDBConnection.importCategories(mXML);
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);
            }
        }

        public void importArts(string mXML)
        {
            try
            {
                if (Utils.nullOrEmpty(mXML))
                {
                    return;
                }

                mDBConnection.importArts(mXML);
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);
            }
        }

        public void importArtChars(string mXML)
        {
            try
            {
                if (Utils.nullOrEmpty(mXML))
                {
                    return;
                }

                mDBConnection.importArtChars(mXML);
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);

            }
        }

        public void importBarcodes(string mXML)
        {
            try
            {
                if (Utils.nullOrEmpty(mXML))
                {
                    return;
                }

                mDBConnection.importBarcodes(mXML);
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);

            }
        }

        public void importShops(string mXML)
        {
            try
            {
                if (Utils.nullOrEmpty(mXML))
                {
                    return;
                }

                mDBConnection.importShops(mXML);
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);

            }
        }

        public void importUsers(string mXML)
        {
            try
            {
                if (Utils.nullOrEmpty(mXML))
                {
                    return;
                }

                mDBConnection.importUsers(mXML);
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);

            }
        }

        public void importBuyerCards(string mXML)
        {
            try
            {
                if (Utils.nullOrEmpty(mXML))
                {
                    return;
                }

                mDBConnection.importBuyerCards(mXML);
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);

            }
        }

        public void importDeliveryReasonsCancel(string mXML)
        {
            try
            {
                if (Utils.nullOrEmpty(mXML))
                {
                    return;
                }

                mDBConnection.importDeliveryReasonsCancel(mXML);
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);

            }
        }

        public void importDocStatuses(string mXML)
        {
            try
            {
                if (Utils.nullOrEmpty(mXML))
                {
                    return;
                }

                mDBConnection.importDocStatuses(mXML);
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);

            }
        }

        public void importPayStatuses(string mXML)
        {
            try
            {
                if (Utils.nullOrEmpty(mXML))
                {
                    return;
                }

                mDBConnection.importPayStatuses(mXML);
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);

            }
        }

        public void importPrices(string mXML)
        {
            try
            {
                if (Utils.nullOrEmpty(mXML))
                {
                    return;
                }

                mDBConnection.importPrices(mXML);
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);

            }
        }

        public void importProperties(string mXML)
        {
            try
            {
                if (Utils.nullOrEmpty(mXML))
                {
                    return;
                }

                mDBConnection.importProperties(mXML);
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);

            }
        }

        public void importPropertyValues(string mXML)
        {
            try
            {
                if (Utils.nullOrEmpty(mXML))
                {
                    return;
                }

                mDBConnection.importPropertyValues(mXML);
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);

            }
        }



        public void importRests(string mXML)
        {
            try
            {
                if (Utils.nullOrEmpty(mXML))
                {
                    return;
                }

                mDBConnection.importRests(mXML);
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);

            }
        }

        public void importDeliveries(string mXML)
        {
            try
            {
                if (Utils.nullOrEmpty(mXML))
                {
                    return;
                }

                mDBConnection.importDeliveries(mXML);
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);

            }
        }

        public void importDeliveryDetails(string mXML)
        {
            try
            {
                if (Utils.nullOrEmpty(mXML))
                {
                    return;
                }

                mDBConnection.importDeliveryDetails(mXML);
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);

            }
        }

        public void importDeliveryPayments(string mXML)
        {
            try
            {
                if (Utils.nullOrEmpty(mXML))
                {
                    return;
                }

                mDBConnection.importDeliveryPayments(mXML);
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);

            }
        }

        /// <summary>
        /// Used by the spreadsheet path. The clear stack is applied before the load stack; if
        /// applying the clear stack throws, the load stack is not set.
        /// </summary>
        public void setStack(Stack mStackToClear, Stack mStackToLoad)
        {
            try
            {
                mDBConnection.setClearDataForDevice(mStackToClear);
                mDBConnection.setLoadDataForDevice(mStackToLoad);
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);

            }
        }

        /// <summary>
        /// Used by the XML path, where a single stack file provides both settings, so the same
        /// object is passed to both calls.
        /// </summary>
        public void setStack(Stack mStack)
        {
            try
            {
                mDBConnection.setClearDataForDevice(mStack);
                mDBConnection.setLoadDataForDevice(mStack);
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);

            }
        }
    }
}
