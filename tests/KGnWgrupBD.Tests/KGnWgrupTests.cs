/*
 * Tests KGnWgrup against the WCF service in KGnWgrupServer, which each test hosts in-process on
 * its own free loopback port. A test gets a client from Connect, which only sets the address, or
 * from Login, which also logs in. The server works out its answers from its inputs by echoing,
 * "|"-joining and counting, so each expected value can be traced from the arguments. The server
 * refuses every call except ProgramLogin on a session with no user, and its faults are expected to
 * surface as COMException.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KGnWgrupBD;
using KGnWgrupServer;
using Midas;
using Xunit;

namespace KGnWgrupBD.Tests
{
    /// <summary>
    /// Each test opens the stand-in application server on a free loopback port and drives
    /// KGnWgrup through its COM interfaces, as a COM client does.
    /// </summary>
    public class KGnWgrupTests : IDisposable
    {
        /// <summary>
        /// Checked with Assert.Contains, so the client may add text around this message.
        /// </summary>
        const string Inactividad = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        readonly int port;
        ServiceHost host;

        public KGnWgrupTests()
        {
            // Port 0 lets the OS choose an unused port; the listener is stopped so that the
            // service host can bind that port.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            host = KGnWgrupService.Open(port);
        }

        public void Dispose()
        {
            // Abort drops the host and its sessions without waiting; xUnit calls Dispose after
            // each test, since each test gets a new instance of this class.
            host.Abort();
        }

        /// <summary>
        /// No login yet, so the server session has no user and any call except ProgramLogin is
        /// refused with "Sesión no iniciada".
        /// </summary>
        KGnWgrup Connect()
        {
            KGnWgrup kgnwgrup = new KGnWgrup();
            ((IAppServerClient)kgnwgrup).Set_Appserver("localhost", port.ToString());
            return kgnwgrup;
        }

        /// <summary>
        /// Any non-empty user and password pass the server's check, and a failed login stops the
        /// test here.
        /// </summary>
        KGnWgrup Login()
        {
            KGnWgrup kgnwgrup = Connect();
            object dataOut;
            string error;
            Assert.Equal(0, ((IAppServerClient)kgnwgrup).ProgramLogin(new object[] { "ana", "clave" }, out dataOut, out error));
            return kgnwgrup;
        }

        static void Store(IAppServer server, string provider, string data)
        {
            int errorCount;
            object ownerData = null;
            // The server's AS_ApplyUpdates returns null and sets ErrorCount to 0; the client is
            // expected to turn that null into DBNull.Value.
            Assert.Equal(DBNull.Value, server.AS_ApplyUpdates(provider, data, 0, out errorCount, ref ownerData));
            Assert.Equal(0, errorCount);
        }

        static object GetRecords(IAppServer server, string provider, ref object parameters)
        {
            int recsOut;
            object ownerData = null;
            // The server sets RecsOut to 1 for any provider it holds and faults for an unknown
            // one, which ServerFault_ReachesCallerAsCOMException relies on.
            object data = server.AS_GetRecords(provider, -1, out recsOut, 0, null, ref parameters, ref ownerData);
            Assert.Equal(1, recsOut);
            return data;
        }

        [Fact]
        public void ProgramLogin_ReturnsUserOrRefusal()
        {
            object dataOut;
            string error;
            using (KGnWgrup kgnwgrup = Connect())
            {
                Assert.Equal(0, kgnwgrup.ProgramLogin(new object[] { "ana", "clave" }, out dataOut, out error));
                Assert.Equal(new object[] { "ana" }, (object[])dataOut);
            }
            using (KGnWgrup kgnwgrup = Connect())
            {
                // An empty password makes the server return 1 with this error before it sets the
                // session user.
                Assert.Equal(1, kgnwgrup.ProgramLogin(new object[] { "ana", "" }, out dataOut, out error));
                Assert.Equal("Usuario o clave incorrectos", error);
            }
        }

        [Fact]
        public void ProviderData_IsStoredReadAndNamed()
        {
            using (KGnWgrup kgnwgrup = Login())
            {
                IAppServer server = kgnwgrup;
                Store(server, "Empleados", "datos");
                object parameters = "p";
                Assert.Equal("datos", GetRecords(server, "Empleados", ref parameters));
                // Goes in as "p" and is expected back as "", although the server's AS_GetRecords
                // never assigns Params.
                Assert.Equal("", parameters);
                // The provider map is static on the server, so other tests may have added names;
                // only membership is checked.
                Assert.Contains("Empleados", ((string)server.AS_GetProviderNames()).Split(','));
            }
        }

        [Fact]
        public void AS_DataRequest_SendsItemsAndDBNullAsEmpty()
        {
            using (KGnWgrup kgnwgrup = Login())
            {
                IAppServer server = kgnwgrup;
                Assert.Equal("a|b", server.AS_DataRequest("Empleados", new object[] { "a", "b" }));
                // DBNull.Value is expected to give "", which the server's "|"-join yields for an
                // empty array or for { "" }.
                Assert.Equal("", server.AS_DataRequest("Empleados", DBNull.Value));
            }
        }

        [Fact]
        public void AS_GetParamsAndRowRequest_ReturnTheirValues()
        {
            using (KGnWgrup kgnwgrup = Login())
            {
                IAppServer server = kgnwgrup;
                object ownerData = "dueño";
                Assert.Equal("dueño", server.AS_GetParams("Empleados", ref ownerData));
                Assert.Equal("fila", server.AS_RowRequest("Empleados", "fila", 1, ref ownerData));
            }
        }

        [Fact]
        public void AS_Execute_ReturnsCommandTextInParams()
        {
            using (KGnWgrup kgnwgrup = Login())
            {
                object parameters = "", ownerData = null;
                ((IAppServer)kgnwgrup).AS_Execute("Empleados", "DELETE", ref parameters, ref ownerData);
                // The server's AS_Execute writes CommandText into Params.
                Assert.Equal("DELETE", parameters);
            }
        }

        [Fact]
        public void Generic_SendsDataAndDBNullAsEmpty()
        {
            using (KGnWgrup kgnwgrup = Login())
            {
                IAppServerClient client = kgnwgrup;
                object dataOut;
                Assert.Equal(2, client.Generic(new object[] { "a", "b" }, out dataOut));
                Assert.Equal(new object[] { "a", "b" }, (object[])dataOut);
                // DBNull.Value is expected to reach the server as { "" }: the server echoes it and
                // returns its length, 1.
                Assert.Equal(1, client.Generic(DBNull.Value, out dataOut));
                Assert.Equal(new object[] { "" }, (object[])dataOut);
            }
        }

        [Fact]
        public void BuscarFechaServidor_ReturnsServerDate()
        {
            using (KGnWgrup kgnwgrup = Login())
            {
                TimeSpan offset = ((IAppServerClient)kgnwgrup).BuscarFechaServidor() - DateTime.Now;
                Assert.True(Math.Abs(offset.TotalMinutes) < 1);
            }
        }

        [Fact]
        public void ActualizarSalidasAndAsignaEmpresa_NeedLogin()
        {
            using (KGnWgrup kgnwgrup = Connect())
            {
                IAppServerClient client = kgnwgrup;
                // The server's login fault is expected as a COMException with the same message.
                Assert.Equal("Sesión no iniciada", Assert.Throws<COMException>(() => client.ActualizarSalidas("KNM")).Message);
                Assert.Equal("Sesión no iniciada", Assert.Throws<COMException>(() => client.AsignaEmpresa(new object[] { "1" })).Message);
            }
            using (KGnWgrup kgnwgrup = Login())
            {
                IAppServerClient client = kgnwgrup;
                client.ActualizarSalidas("KNM");
                client.AsignaEmpresa(new object[] { "1" });
            }
        }

        [Fact]
        public void BuscarPathProgramaArreglo_ReturnsOneEntryPerProgram()
        {
            using (KGnWgrup kgnwgrup = Login())
            {
                object dataOut;
                ((IAppServerClient)kgnwgrup).BuscarPathProgramaArreglo(new object[] { "KNM", "KRH" }, "p", "A", "ana", out dataOut);
                Assert.Equal(new object[] { "KNM|p|A|ana", "KRH|p|A|ana" }, (object[])dataOut);
            }
        }

        [Fact]
        public void GenerarRMTAndEjecutarSQL_ReturnCount()
        {
            using (KGnWgrup kgnwgrup = Login())
            {
                IAppServerClient client = kgnwgrup;
                Assert.Equal(3, client.GenerarRMT(new object[] { "a", "b", "c" }));
                object dataOut;
                string error;
                Assert.Equal(1, client.EjecutarSQL(new object[] { "SELECT 1" }, out dataOut, out error));
                Assert.Equal(new object[] { "SELECT 1" }, (object[])dataOut);
                Assert.Equal("", error);
            }
        }

        [Fact]
        public void LostSession_RetriedCallsReconnectOthersFail()
        {
            using (KGnWgrup records = Login())
            using (KGnWgrup sql = Login())
            using (KGnWgrup generic = Login())
            using (KGnWgrup execute = Login())
            {
                Store(records, "Nomina", "datos");
                // A new host on the same port has no sessions, so every client's session is lost,
                // but the static provider map keeps "Nomina" as "datos".
                host.Abort();
                host = KGnWgrupService.Open(port);

                object parameters = "";
                // This can only succeed if the client opens a new session and logs in again, since
                // the new host refuses calls without a user; EjecutarSQL is expected to recover
                // the same way.
                Assert.Equal("datos", GetRecords(records, "Nomina", ref parameters));
                object dataOut, ownerData = null;
                string error;
                Assert.Equal(1, sql.EjecutarSQL(new object[] { "SELECT 1" }, out dataOut, out error));
                // Generic and AS_Execute are expected not to recover: Generic reports the
                // inactivity message, and AS_Execute fails with any COMException.
                Assert.Contains(Inactividad, Assert.Throws<COMException>(() => generic.Generic(new object[] { "a" }, out dataOut)).Message);
                Assert.Throws<COMException>(() => execute.AS_Execute("Nomina", "DELETE", ref parameters, ref ownerData));
            }
        }

        [Fact]
        public void ServerFault_ReachesCallerAsCOMException()
        {
            using (KGnWgrup kgnwgrup = Login())
            {
                object parameters = "";
                // The server's "Proveedor desconocido: NoExiste" fault is expected to reach the
                // caller with the provider name.
                Assert.Contains("NoExiste", Assert.Throws<COMException>(() => GetRecords(kgnwgrup, "NoExiste", ref parameters)).Message);
            }
        }

        [Fact]
        public void Dispose_ClosesChannel()
        {
            KGnWgrup kgnwgrup = Login();
            kgnwgrup.Dispose();
            // After Dispose, even a call that returns nothing is expected to fail.
            Assert.Throws<COMException>(() => ((IAppServerClient)kgnwgrup).ActualizarSalidas("KNM"));
        }
    }
}
