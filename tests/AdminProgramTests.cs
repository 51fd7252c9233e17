/*
 * Tests the admin program's rules without opening its windows: the semicolon-separated
 * configuration string built from the application settings, the demo fallback when no licence file
 * exists, when a device module may be unchecked, and how the demo limits switch modules off. The
 * tests that change shared state (the settings object or the device list) put it back in a finally
 * block.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SolriFen.Core;
using SolriFen.Helpers;
using SolriFen.Objects;
using Xunit;

namespace FenroRia.Tests
{
    /// <summary>
    /// The licence and the device list are static in SolriFen, so these tests run apart from the
    /// service tests.
    /// </summary>
    [CollectionDefinition("AdminProgram", DisableParallelization = true)]
    public class AdminProgramCollection { }

    /// <summary>
    /// The logic under the admin program's windows, with no window opened.
    /// </summary>
    [Collection("AdminProgram")]
    public class AdminProgramTests
    {
        [Fact]
        public void AdminProgram_QRConfigurationString_KeepsFieldOrderAndBooleanForms()
        {
            // The settings object is shared, so the finally block's Reload undoes these
            // assignments for later tests.
            var settings = SolriFen.Properties.Settings.Default;
            try
            {
                settings.DB_SHARED_LINK = "http://link";
                settings.WEBSERVICE_USERNAME = "admin";
                settings.WEBSERVICE_PASSWORD = "123321";
                settings.WEBSERVICE_IP = "10.0.0.5";
                settings.KEY_SCANNER_DEVICE = 3;
                settings.WEBSERVICE_PORT = 9000;
                settings.USE_NO_SLEEP_MODE = true;
                settings.USE_CAMERA_AS_SCANNER = false;
                settings.KEY_PAY_DEVICE = 4;
                settings.KEY_KKM_TYPE_DEVICE = 2;
                settings.NEED_PRINT_COPY_CHEQUE = true;
                settings.NEED_WRITE_PLACE_OF_BILLING = false;
                settings.ORDER_REQUEST_COMMENT = true;

                // The test checks only the field positions below, not how GetValues reads each
                // setting.
                string values = new ObleRia.Core.Settings().GetValues();
                string[] fields = values.Split(';');

                // 58 fields, each followed by ";".
                Assert.Equal(59, fields.Length);
                Assert.Equal("", fields[58]);
                Assert.Equal(new[] { "http://link", "admin", "123321", "10.0.0.5", "3", "9000" }, fields.Take(6));
                // The test expects some booleans written as True/False and others, at fields 45,
                // 46 and 55, as 1/0.
                Assert.Equal("True", fields[20]);
                Assert.Equal("False", fields[21]);
                Assert.Equal("1", fields[45]);
                Assert.Equal("0", fields[46]);
                Assert.Equal("1", fields[55]);
                // The pay-device key 4 and the KKM type 2 each appear at two positions (28 and 56,
                // then 39 and 57).
                Assert.Equal("4", fields[28]);
                Assert.Equal("2", fields[39]);
                Assert.Equal("4", fields[56]);
                Assert.Equal("2", fields[57]);
            }
            finally
            {
                settings.Reload();
            }
        }

        [Fact]
        public void AdminProgram_NoLicenceFile_IsDemoWithOneDeliveryAndOneSeller()
        {
            // The test needs the working directory to hold no licence file; otherwise a real
            // licence would be read.
            Assert.False(File.Exists(Constants.LICENSE_FILE));

            License.ReadLicenseFile(Constants.LICENSE_FILE);

            Assert.Equal(Enums.Licenses.DEMO, License.getCurrentLicense());
            Assert.Equal(1, License.getMaxCountDeliveryDevices());
            Assert.Equal(1, License.getMaxCountSellerDevices());
        }

        [Fact]
        public void AdminProgram_DeviceModule_CanBeUncheckedOnlyAfterMoreThanADayWithoutConnection()
        {
            var device = new Device { mSN = "SN-3", mName = "SN-3", isDeliveryActive = true };
            // The date is passed as text in yyyy-MM-dd HH:mm:ss form: one hour without connection
            // keeps the module locked, thirty days frees it.
            device.setDateLastConnection(System.DateTime.Now.AddHours(-1).ToString("yyyy-MM-dd HH:mm:ss"));
            Assert.False(device.canUncheckModule());
            device.setDateLastConnection(System.DateTime.Now.AddDays(-30).ToString("yyyy-MM-dd HH:mm:ss"));
            Assert.True(device.canUncheckModule());
        }

        [Fact]
        public void AdminProgram_CheckDevicesOnDemo_SwitchesOffTheModuleOverTheLimit()
        {
            // With no licence file this gives the demo limits of one delivery and one seller
            // device, as the previous test shows.
            License.ReadLicenseFile(Constants.LICENSE_FILE);
            List<Device> saved = Devices.getDevicesList();
            try
            {
                var first = new Device { mSN = "SN-1", mName = "SN-1", isDeliveryActive = true, isSellerActive = true };
                var second = new Device { mSN = "SN-2", mName = "SN-2", isDeliveryActive = true, isSellerActive = false };
                Devices.setDevicesList(new List<Device> { first, second });

                // Two active delivery modules exceed the limit of one, so the check returns false
                // and switches delivery off on both devices. The single seller module stays on.
                Assert.False(Devices.checkDevicesOnDemo());
                Assert.False(first.isDeliveryActive);
                Assert.False(second.isDeliveryActive);
                Assert.True(first.isSellerActive);

                second.isSellerActive = true;
                // Two seller modules now exceed the limit, so both are switched off in the same
                // way.
                Assert.False(Devices.checkDevicesOnDemo());
                Assert.False(first.isSellerActive);
                Assert.False(second.isSellerActive);

                first.isDeliveryActive = true;
                first.isSellerActive = true;
                // One device with both modules is within both limits, so the check returns true
                // and leaves the modules on.
                Assert.True(Devices.checkDevicesOnDemo());
                Assert.True(first.isDeliveryActive);
                Assert.True(first.isSellerActive);
            }
            finally
            {
                Devices.setDevicesList(saved);
            }
        }
    }
}
