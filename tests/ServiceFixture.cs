using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using Newtonsoft.Json.Linq;
using SolriFen.Core;
using SolriFen.Objects;
using Xunit;

namespace FenroRia.Tests
{
    /// <summary>
    /// Starts the FenroRia service through its own start on a loopback port, with its settings
    /// files pointing at a fresh database of the SQL Server stand-in.
    /// </summary>
    public class ServiceFixture : IDisposable
    {
        public readonly int Port = FreePort();
        public readonly string DataBaseName = "FenroRiaTest" + DateTime.Now.Ticks;
        private readonly TestService service = new TestService();
        private readonly HttpClient client = new HttpClient();

        private class TestService : FenroRia_Service.FenroRiaService
        {
            public void Start() { OnStart(null); }
            public void StopService() { OnStop(); }
        }

        public ServiceFixture()
        {
            var dataBases = new LocalSettings(LocalSettings.DATABASE_SETTINGS)
            {
                DataBaseAddress = "127.0.0.1", DataBasePort = Environment.GetEnvironmentVariable("SQLSERVER_PORT") ?? "1433", DataBaseUsername = "sa", DataBasePassword = "",
                DataBaseSource = DataBaseName, ImagesFolder = Path.Combine(Constants.WORK_DIR, "Images") + "/",
                UserAdminLogin = "admin", UserAdminPassword = "123321", UserAdminBarcode = ""
            };
            dataBases.Save();
            new LocalSettings(LocalSettings.SERVICE_SETTINGS)
            {
                WebServiceAddress = "127.0.0.1", WebServicePort = Port.ToString(), WebServiceUsername = "admin", WebServicePassword = "123321"
            }.Save();
            if (File.Exists(Constants.DEVICES_FILE))
            {
                File.Delete(Constants.DEVICES_FILE);
            }
            // On a thread of its own: Mono's ServiceHost.Open leaves an ambient transaction on
            // the thread that opens it, and SqlClient would enlist the tests' connection in it.
            var start = new System.Threading.Thread(service.Start);
            start.Start();
            start.Join();
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes("admin:123321")));
        }

        private static int FreePort()
        {
            var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            listener.Start();
            int port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// Registers a device in devices.dm as the Devices tab does.
        /// </summary>
        public Device AddDevice(string sn, bool delivery, bool seller)
        {
            Devices.readDevicesFromFile();
            var device = new Device { mSN = sn, mName = sn, isDeliveryActive = delivery, isSellerActive = seller };
            device.setGUIDDelivery(Device.generateNewGUID());
            device.setGUIDSeller(Device.generateNewGUID());
            Devices.addNewDevice(device);
            Devices.saveDevicesToFile();
            return device;
        }

        /// <summary>
        /// The inner ID of an imported row, found by its OutID.
        /// </summary>
        public static int Id(string table, string outID)
        {
            return Convert.ToInt32(Rows("SELECT ID FROM " + table + " WHERE OutID = @p0", outID)[0][0]);
        }

        /// <summary>
        /// Runs a test's query on the program's connection, its values given as @p0, @p1, ...
        /// </summary>
        public static DataRowCollection Rows(string sql, params object[] values)
        {
            using (var command = new SqlCommand(sql, DataBase.GetConnection()))
            {
                for (int i = 0; i < values.Length; i++)
                {
                    command.Parameters.AddWithValue("@p" + i, values[i]);
                }
                var table = new DataTable();
                using (var reader = command.ExecuteReader())
                {
                    table.Load(reader);
                }
                return table.Rows;
            }
        }

        /// <summary>
        /// Runs the calls as on a server whose culture writes a decimal comma.
        /// </summary>
        public static void WithDecimalComma(Action calls)
        {
            System.Globalization.CultureInfo.DefaultThreadCurrentCulture = new System.Globalization.CultureInfo("ru-RU");
            try
            {
                calls();
            }
            finally
            {
                System.Globalization.CultureInfo.DefaultThreadCurrentCulture = null;
            }
        }

        /// <summary>
        /// POSTs a JSON body to an operation of the service and parses the answer.
        /// </summary>
        public JToken Post(string operation, object body)
        {
            string json = body is string text ? text : Newtonsoft.Json.JsonConvert.SerializeObject(body);
            var response = client.PostAsync("http://127.0.0.1:" + Port + "/" + operation, new StringContent(json, Encoding.UTF8, "application/json")).Result;
            string answer = response.Content.ReadAsStringAsync().Result;
            Assert.True(response.IsSuccessStatusCode, operation + ": " + answer);
            return answer == "" ? JValue.CreateNull() : JToken.Parse(answer);
        }

        public void Dispose()
        {
            service.StopService();
        }
    }

    [CollectionDefinition("Service")]
    public class ServiceCollection : ICollectionFixture<ServiceFixture>
    {
    }
}
