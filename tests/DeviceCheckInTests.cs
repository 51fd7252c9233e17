/*
 * Tests the device check-in calls of the running service over HTTP, and the admin-login check of
 * ServiceAuthenticator. Each test registers a device through the shared fixture, and the device's
 * delivery and seller flags decide which of CheckDeliveryDevice and CheckSellerDevice will answer.
 * A call without DeviceGUID asks the service to send the stored GUID, and a call with one asks it
 * to compare.
 */
using System;
using JalvaNix;
using Xunit;

namespace FenroRia.Tests
{
    /// <summary>
    /// Classes in this collection share one fixture instance and do not run in parallel against the
    /// same port and database.
    /// </summary>
    [Collection("Service")]
    public class DeviceCheckInTests
    {
        private readonly ServiceFixture service;

        public DeviceCheckInTests(ServiceFixture service)
        {
            this.service = service;
        }

        [Fact]
        public void CheckDeliveryDevice_SendsChecksAndRefusesGuids()
        {
            // Only the delivery module is activated, which the last call of this test relies on.
            var device = service.AddDevice("SN-DELIVERY", true, false);

            // Without DeviceGUID the service answers the delivery GUID the device was registered
            // with, along with the database name from the fixture's settings.
            var sent = service.Post("CheckDeliveryDevice", new { DeviceSN = "SN-DELIVERY" });
            Assert.Equal("OK_GUID_SENDED", (string)sent["State"]);
            Assert.Equal(device.getGUIDDelivery(), (string)sent["Guid"]);
            Assert.Equal(service.DataBaseName, (string)sent["DataBase"]);

            var correct = service.Post("CheckDeliveryDevice", new { DeviceSN = "SN-DELIVERY", DeviceGUID = device.getGUIDDelivery() });
            Assert.Equal("OK_GUID_CORRECT", (string)correct["State"]);

            // A freshly generated GUID cannot match the stored one, so the service reports it as
            // not valid instead of sending the GUID again.
            var wrong = service.Post("CheckDeliveryDevice", new { DeviceSN = "SN-DELIVERY", DeviceGUID = Guid.NewGuid().ToString() });
            Assert.Equal("ERROR_GUID_NOT_VALID", (string)wrong["State"]);

            // The same serial number fails the seller check because its seller flag was registered
            // as false.
            var seller = service.Post("CheckSellerDevice", new { DeviceSN = "SN-DELIVERY" });
            Assert.Equal("ERROR_MODULE_NOT_ACTIVATED", (string)seller["State"]);
        }

        [Fact]
        public void CheckSellerDevice_SendsAndChecksTheSellerGuid()
        {
            var device = service.AddDevice("SN-SELLER", false, true);

            var sent = service.Post("CheckSellerDevice", new { DeviceSN = "SN-SELLER" });
            Assert.Equal("OK_GUID_SENDED", (string)sent["State"]);
            Assert.Equal(device.getGUIDSeller(), (string)sent["Guid"]);
            Assert.Equal("OK_GUID_CORRECT", (string)service.Post("CheckSellerDevice", new { DeviceSN = "SN-SELLER", DeviceGUID = device.getGUIDSeller() })["State"]);
            Assert.Equal("ERROR_MODULE_NOT_ACTIVATED", (string)service.Post("CheckDeliveryDevice", new { DeviceSN = "SN-SELLER" })["State"]);
        }

        [Fact]
        public void GetVersion_AnswersTheServiceVersion()
        {
            // No device is registered under this serial number, yet the answer is the GUID-correct
            // state.
            var version = service.Post("GetVersion", new { DeviceSN = "SN-VERSION" });
            Assert.Equal("OK_GUID_CORRECT", (string)version["State"]);
        }

        [Fact]
        public void ServiceAuthenticator_ComparesNameLooselyAndPasswordExactly()
        {
            var authenticator = new ServiceAuthenticator("admin", "123321");
            // This passes without throwing: the name matches after trimming and ignoring case.
            authenticator.Validate(" ADMIN ", "123321");
            // The password is compared exactly, so a single trailing space makes the call throw.
            Assert.ThrowsAny<Exception>(() => authenticator.Validate("admin", "123321 "));
            Assert.ThrowsAny<Exception>(() => authenticator.Validate("", "123321"));
            Assert.ThrowsAny<Exception>(() => authenticator.Validate("admin", ""));
        }
    }
}
