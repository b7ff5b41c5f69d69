/*
 * Console client that points a KGnWgrup at the server given by HOST and PORT and logs in with USER
 * and PASSWORD. Only when the login code is 0 does it print the server date, write TEXT to
 * provider "Ejemplo", print what AS_GetRecords returns for that provider, and list the provider
 * names. The same object is used through both IAppServerClient and IAppServer.
 */
using System;
using KGnWgrupBD;
using Midas;

namespace KGnWgrupExample
{
    /// <summary>
    /// Plays the COM client: KGnWgrupExample HOST PORT USER PASSWORD TEXT.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            using (KGnWgrup kgnwgrup = new KGnWgrup())
            {
                IAppServerClient client = kgnwgrup;
                IAppServer provider = kgnwgrup;
                client.Set_Appserver(args[0], args[1]);
                object dataOut;
                string error;
                int code = client.ProgramLogin(new object[] { args[2], args[3] }, out dataOut, out error);
                Console.WriteLine("ProgramLogin: " + code + " " + error);
                if (code != 0)
                    return;
                Console.WriteLine("BuscarFechaServidor: " + client.BuscarFechaServidor());
                int errorCount, recsOut;
                object ownerData = null, parameters = DBNull.Value;
                // TEXT is sent as the delta for "Ejemplo" before the read on the next line, and
                // ownerData is shared by both provider calls.
                provider.AS_ApplyUpdates("Ejemplo", args[4], 0, out errorCount, ref ownerData);
                Console.WriteLine("AS_GetRecords: " + provider.AS_GetRecords("Ejemplo", -1, out recsOut, 0, "", ref parameters, ref ownerData));
                Console.WriteLine("AS_GetProviderNames: " + provider.AS_GetProviderNames());
            }
        }
    }
}
