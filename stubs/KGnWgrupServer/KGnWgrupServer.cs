// Stand-in for the application server behind IKGnWgrupWCF: no database, every answer is worked out
// from what the call received, and provider data lives in memory while the process runs.
using System;
using System.Collections.Concurrent;
using System.ServiceModel;
using System.Threading;
using KGnWgrupBD.ServiceReference;

namespace KGnWgrupServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class KGnWgrupService : IKGnWgrupWCF
    {
        static readonly ConcurrentDictionary<string, string> providers = new ConcurrentDictionary<string, string>();
        string user;

        public static void Main(string[] args)
        {
            Open(int.Parse(args[0]));
            Console.WriteLine("KGnWgrupServer listening on port " + args[0]);
            Thread.Sleep(Timeout.Infinite);
        }

        public static ServiceHost Open(int port)
        {
            ServiceHost host = new ServiceHost(typeof(KGnWgrupService));
            host.AddServiceEndpoint(typeof(IKGnWgrupWCF), new NetTcpBinding(SecurityMode.None),
                "net.tcp://localhost:" + port + "/IKGnWgrupWCF");
            host.Open();
            return host;
        }

        void Call(string operation, params object[] args)
        {
            Console.WriteLine(operation + "(" + string.Join(", ", Array.ConvertAll(args, Text)) + ")");
            if (user == null)
                throw new FaultException("Sesión no iniciada");
        }

        static string Text(object value)
        {
            object[] items = value as object[];
            return items == null ? Convert.ToString(value) : "[" + string.Join(", ", Array.ConvertAll(items, Text)) + "]";
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Console.WriteLine("ProgramLogin(" + pDataIN[0] + ", ***)");
            pDataOUT = null;
            pStError = "";
            if (string.IsNullOrEmpty(Convert.ToString(pDataIN[0])) || string.IsNullOrEmpty(Convert.ToString(pDataIN[1])))
            {
                pStError = "Usuario o clave incorrectos";
                return 1;
            }
            user = Convert.ToString(pDataIN[0]);
            pDataOUT = new object[] { user };
            return 0;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Call("AS_ApplyUpdates", ProviderName, Delta, MaxErrors, OwnerData);
            providers[ProviderName] = Convert.ToString(Delta);
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Call("AS_GetRecords", ProviderName, Count, Options, CommandText, Params, OwnerData);
            string data;
            if (!providers.TryGetValue(ProviderName, out data))
                throw new FaultException("Proveedor desconocido: " + ProviderName);
            RecsOut = 1;
            return data;
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Call("AS_DataRequest", ProviderName, Data);
            return string.Join("|", Data);
        }

        public object AS_GetProviderNames()
        {
            Call("AS_GetProviderNames");
            return string.Join(",", providers.Keys);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Call("AS_GetParams", ProviderName, OwnerData);
            return OwnerData;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Call("AS_RowRequest", ProviderName, Row, RequestType, OwnerData);
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Call("AS_Execute", ProviderName, CommandText, Params, OwnerData);
            Params = CommandText;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Call("Generic", pDataIN);
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Call("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Call("ActualizarSalidas", pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Call("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
            pDataOUT = Array.ConvertAll(pArrPrograma, p => (object)string.Join("|", p, pStParams, pStTipUsua, pStCodUsua));
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Call("GenerarRMT", pDataIN);
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Call("AsignaEmpresa", pDataIN);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Call("EjecutarSQL", pDataIN);
            pDataOUT = pDataIN;
            pStError = "";
            return pDataIN.Length;
        }
    }
}
