/*
 * Holds one device's serial, name, module flags, per-module GUIDs and connection data as a
 * JSON-mapped object, with Java-style get/set wrappers over the same members. Changes to the three
 * module flags, isNeedUploadDB and BgBrush go through OnPropertyChanged, which notifies listeners
 * and then saves the whole device list via Devices. Every other setter only assigns its property,
 * so nothing is notified or saved on its own. canUncheckModule reads the flags, report state and
 * last-connection date to decide whether a module may be switched off.
 */
using SolriFen.Core;
using SolriFen.Helpers;
using Newtonsoft.Json;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace SolriFen.Objects
{
    public class Device
    {
        [JsonProperty("mSN")]
        public string mSN { get; set; }

        [JsonProperty("mName")]
        public string mName { get; set; }


        private bool _isDeliveryActive;
        /// <summary>
        /// Each of these flag setters stores the value first and then notifies, so listeners and
        /// the file save read the new value.
        /// </summary>
        [JsonProperty("isDeliveryActive")]
        public bool isDeliveryActive
        {
            get
            {
                return _isDeliveryActive;
            }
            set
            {
                _isDeliveryActive = value;
                this.OnPropertyChanged("isDeliveryActive");
            }
        }

        private bool _isSellerActive;
        [JsonProperty("isSellerActive")]
        public bool isSellerActive
        {
            get
            {
                return _isSellerActive;
            }
            set
            {
                _isSellerActive = value;
                this.OnPropertyChanged("isSellerActive");
            }
        }

        private bool _isBuyerActive;
        [JsonProperty("isBuyerActive")]
        public bool isBuyerActive
        {
            get
            {
                return _isBuyerActive;
            }
            set
            {
                _isBuyerActive = value;
                this.OnPropertyChanged("isBuyerActive");
            }
        }


        [JsonProperty("mGUIDDelivery")]
        public string mGUIDDelivery { get; set; }

        /// <summary>
        /// Private, yet still read and written by Newtonsoft.Json because of the JsonProperty
        /// attribute; code outside the class reaches it only through getGUIDSeller/setGUIDSeller.
        /// </summary>
        [JsonProperty("mGUIDSeller")]
        private string mGUIDSeller { get; set; }

        [JsonProperty("mGUIDBuyer")]
        private string mGUIDBuyer { get; set; }

        /// <summary>
        /// Private and JSON-mapped, like the seller and buyer GUIDs; it is read through
        /// isReportWasSended and set through setReportWasSended.
        /// </summary>
        [JsonProperty("mReportWasSended")]
        private bool mReportWasSended { get; set; }

        [JsonProperty("mDateLastConnection")]
        public string mDateLastConnection { get; set; }

        [JsonProperty("usingDb")]
        public string usingDb { get; set; }

        private bool _isNeedUploadDB ;
        public bool isNeedUploadDB
        {
            get
            {
                return _isNeedUploadDB;
            }
            set
            {
                _isNeedUploadDB = value;
                this.OnPropertyChanged("isNeedUploadDB");
            }
        }

        private string _bgBrush;
        public string BgBrush
        {
            get
            {
                return _bgBrush;
            }
            set
            {
                _bgBrush = value;
                this.OnPropertyChanged("BgBrush");
            }
        }


        public static string STATE_ERROR_MODULE_NOT_ACTIVATED = "ERROR_MODULE_NOT_ACTIVATED";
        public static string STATE_ERROR_GUID_NOT_VALID = "ERROR_GUID_NOT_VALID";
        public static string STATE_ERROR = "ERROR";
        public static string STATE_OK_GUID_SENDED = "OK_GUID_SENDED";
        public static string STATE_OK_GUID_CORRECT = "OK_GUID_CORRECT";

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The event and Devices.saveDevicesToFile both run only when at least one handler is
        /// attached. A device with no subscribers (for example one just deserialized and not yet
        /// bound) changes its flags without writing anything to file.
        /// </summary>
        public void OnPropertyChanged([CallerMemberName]string prop = "")
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(prop));
                Devices.saveDevicesToFile();
            }
        }

        #region Util Methods 

        /// <summary>
        /// Returns true when neither the seller nor the delivery flag is set; the buyer flag plays
        /// no part. Any exception is written to the console and also yields true.
        /// </summary>
        public bool canUncheckModule()
        {
            try
            {
                if (isSellerActive || isDeliveryActive)
                {
                    // A missing date is replaced with the current time before the day difference
                    // is computed. The new date is stored through the plain property, so it is not
                    // notified or saved here.
                    if (Utils.nullOrEmpty(getDateLastConnection()))
                    {
                        setDateLastConnection(Utils.getCurrentDateTime());
                    }
                    int diffDays = Utils.getDifferenceIdDays(mDateLastConnection);
                    // Either condition allows unchecking. With no report sent, a day difference of
                    // 1 returns false, while a difference of 2 returns true.
                    if (isReportWasSended() || diffDays > 1)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                return true;
            }
        }

        public String getSN()
        {
            return mSN;
        }

        public void setSN(String SN)
        {
            this.mSN = SN;
        }

        public String getName()
        {
            return mName;
        }

        public void setName(String name)
        {
            this.mName = name;
        }

        /// <summary>
        /// Static and independent of any device. Guid.ToString() gives the 36-character hyphenated
        /// form, for example 8-4-4-4-12 hex digits.
        /// </summary>
        public static string generateNewGUID()
        {
            return Guid.NewGuid().ToString();
        }

        public String getGUIDDelivery()
        {
            return mGUIDDelivery;
        }

        public void setGUIDDelivery(String mGUIDDelivery)
        {
            this.mGUIDDelivery = mGUIDDelivery;
        }

        public String getGUIDSeller()
        {
            return mGUIDSeller;
        }

        public void setGUIDSeller(String mGUIDSeller)
        {
            this.mGUIDSeller = mGUIDSeller;
        }

        public String getGUIDBuyer()
        {
            return mGUIDBuyer;
        }

        public void setGUIDBuyer(String mGUIDBuyer)
        {
            this.mGUIDBuyer = mGUIDBuyer;
        }

        public bool isReportWasSended()
        {
            return mReportWasSended;
        }

        public void setReportWasSended(bool mReportWasSended)
        {
            this.mReportWasSended = mReportWasSended;
        }

        public String getDateLastConnection()
        {
            return mDateLastConnection;
        }

        public void setDateLastConnection(String mDateLastConnection)
        {
            this.mDateLastConnection = mDateLastConnection;
        }

        public String getUsingDb()
        {
            return usingDb;
        }

        public void setUsingDb(String usingDb)
        {
            this.usingDb = usingDb;
        }

        /// <summary>
        /// Unlike the other setters, this one assigns through the notifying property, so it raises
        /// PropertyChanged and triggers the file save when listeners exist.
        /// </summary>
        public void setIsNeedUploadDB(bool isNeedUploadDB)
        {
            this.isNeedUploadDB = isNeedUploadDB;
        }

        #endregion
    }
}
