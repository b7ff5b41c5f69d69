/*
 * Connects COM callers to a WCF session service. Each public method turns COM variants into object
 * arrays, forwards the call over the IKGnWgrupWCF channel held in com, and converts failures into
 * COMException. Set_Appserver stores its arguments and ProgramLogin stores its input, so
 * InicializaServer can later rebuild the channel and log in again. AS_ApplyUpdates, AS_GetRecords
 * and EjecutarSQL reconnect and retry once after a communication error or a timeout. The other AS_
 * readers retry only after communication errors, and the remaining methods just report the error.
 * Dispose closes the channel, or aborts it if it has faulted.
 */
using System;
using System.Runtime.InteropServices;
using Midas;
using System.ServiceModel;
using KGnWgrupBD.ServiceReference;
using KactusDiscovery;

namespace KGnWgrupBD
{
    [Guid("99B678AC-2987-4AE8-B56E-C762065DF819")]
    [ProgId("KGnWgrupBD.KGnWgrup")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    public class KGnWgrup : IAppServerClient, IAppServer, IDisposable
    {
        /// <summary>
        /// Client channel to the service. It is null until Set_Appserver runs, and Set_Appserver
        /// and InicializaServer replace it.
        /// </summary>
        IKGnWgrupWCF com;

        /// <summary>
        /// Fixed user-facing inactivity text. Many handlers append it after the exception type name
        /// instead of the exception's own message.
        /// </summary>
        private String Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        /// <summary>
        /// Error text from the most recent replayed login inside InicializaServer, used as the
        /// COMException message.
        /// </summary>
        private String g_Txterror;
        /// <summary>
        /// Login input stored by ProgramLogin, so InicializaServer can send the same data again
        /// after a reconnect.
        /// </summary>
        private object g_data_in;
        private object g_data_out;
        /// <summary>
        /// Last Set_Appserver arguments, reused by InicializaServer to build a new channel.
        /// </summary>
        private string g_valueA;
        private string g_valueB;

        public KGnWgrup()
        {
        }

        #region Connection Interface

        /// <summary>
        /// Rebuilds the channel from the stored arguments and repeats the stored login. A result of
        /// 1 throws with the server's error text. A communication error or timeout inside
        /// ProgramLogin returns 0, so it does not throw here.
        /// </summary>
        private void InicializaServer()
        {            
            this.Set_Appserver(g_valueA, g_valueB);
            if (this.ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                throw new COMException(g_Txterror);
            }
        }

        /// <summary>
        /// Replaces com with a new channel each call, aborting the previous one, and keeps the
        /// arguments for later reconnects.
        /// </summary>
        public void Set_Appserver(string valueA, string valueB) 
        {            
            g_valueA = valueA;
            g_valueB = valueB;
            if (com != null)
            {
                ((IClientChannel)com).Abort();
            }
            com = new ServiceWrapper<IKGnWgrupWCF>(valueA, valueB).Channel;            
        }

        #endregion

        private void OnChannelFaulted(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// WCF throws when Close is called on a faulted channel, so a faulted channel is aborted
        /// instead. A null com means Set_Appserver never ran and there is nothing to release.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                if (((IClientChannel)com).State == CommunicationState.Faulted)
                {
                    ((IClientChannel)com).Abort();
                }
                else
                {
                    ((IClientChannel)com).Close();
                }
            }
        }

        #region IAppServer Members

        /// <summary>
        /// A null result from the service is returned as DBNull.Value, which COM interop marshals
        /// as a null variant rather than an empty one.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            try
            {
                object result = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                return result == null ? DBNull.Value : result;
            }
            catch (FaultException faultEx)
            {
                throw new COMException(faultEx.Message);
            }
            catch (CommunicationException)
            {
                // Reconnects and retries exactly once. Because the retry runs inside a catch
                // block, any exception it throws is not caught by the sibling handlers and reaches
                // the caller unconverted.
                InicializaServer();
                object result = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                return result == null ? DBNull.Value : result;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object result = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                return result == null ? DBNull.Value : result;
            }
            catch (Exception ex)
            {
                // The type name and the message are joined with no separator, for example
                // "System.InvalidCastException" directly followed by the text.
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Normalises COM inputs before forwarding. A null CommandText becomes "". A DBNull Params
        /// becomes "" and is then wrapped, giving {""}. An object[] is passed as it is, and any
        /// other single value such as 5 becomes {5}.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            if (CommandText == null)
                CommandText = "";
            if (Params is System.DBNull)
                Params = "";
            object[] arParams;
            if (Params is object[] && !(Params is System.DBNull))
                arParams = (object[])Params;
            else
            {
                arParams = new object[1];
                arParams[0] = Params;
            }

            try
            {
                object obj = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref arParams, ref OwnerData);
                // Params is reset to "" after every successful call, so whatever the service
                // returns through the ref array is not handed back to the caller.
                Params = "";
                return obj;
            }
            catch (FaultException faultEx)
            {
                throw new COMException(faultEx.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                object obj = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref arParams, ref OwnerData);
                Params = "";
                return obj;
            }
            catch (TimeoutException)
            {
                // Timeouts are retried here after a fresh login, the same way as communication
                // errors.
                InicializaServer();
                object obj = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref arParams, ref OwnerData);
                Params = "";
                return obj;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Only DBNull is replaced, with {""}. Any other value must be an object[]. The cast runs
        /// before the try, so a wrong type throws InvalidCastException without being wrapped in
        /// COMException.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {

            object[] arData;

            if (!(Data is System.DBNull))
                arData = (object[])Data;
            else
            {
                arData = new object[1];
                arData[0] = "";
            }

            try
            {
                return com.AS_DataRequest(ProviderName, arData);
            }
            catch (FaultException faultEx)
            {
                throw new COMException(faultEx.Message);
            }
            catch (CommunicationException)
            {
                // Retries once after reconnecting. An exception from that retry propagates
                // unconverted.
                InicializaServer();
                return com.AS_DataRequest(ProviderName, arData);
            }
            catch (TimeoutException toutex)
            {
                // Timeouts are not retried here. They are reported as the exception type name
                // followed by the inactivity text.
                throw new COMException(toutex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Same pattern as AS_DataRequest: one reconnect and retry after a communication error, and
        /// a reported message after a timeout.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException faultEx)
            {
                throw new COMException(faultEx.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException toutex)
            {
                throw new COMException(toutex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Same pattern as AS_DataRequest. OwnerData passes through to the service by reference, so
        /// the caller sees any value the server returns in it.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException faultEx)
            {
                throw new COMException(faultEx.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException toutex)
            {
                throw new COMException(toutex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Row and OwnerData are forwarded as they are, with no DBNull or array conversion, unlike
        /// AS_DataRequest.
        /// </summary>
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException faultEx)
            {
                throw new COMException(faultEx.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException toutex)
            {
                throw new COMException(toutex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Never retries. A communication error is reported with its own message rather than the
        /// inactivity text.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException faultEx)
            {
                throw new COMException(faultEx.Message);
            }
            catch (CommunicationException commEx)
            {
                throw new COMException(commEx.Message);
            }
            catch (TimeoutException toutex)
            {
                throw new COMException(toutex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        #endregion

        #region KGnWgrup Implementation

        /// <summary>
        /// Stores the raw input before casting, so InicializaServer can replay the same login. It
        /// is also the login that InicializaServer itself calls, with the stored data.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                g_data_in = p_data_in;
                object[] arData = (object[])p_data_in;
                object[] objDataOUT = null;
                int i = com.ProgramLogin(arData, out objDataOUT, out p_txtError);
                p_data_out = objDataOUT;
                return i;
            }
            catch (FaultException faultEx)
            {
                // Server faults are reported as COMException without a type name.
                throw new COMException(faultEx.Message);
            }
            catch (CommunicationException commEx)
            {
                // Communication errors and timeouts do not throw. They return 0, with p_data_out
                // set to a boxed 0 and the exception message in p_txtError.
                p_data_out = 0;
                p_txtError = commEx.Message;
                return 0;
            }
            catch (TimeoutException toutex)
            {
                p_data_out = 0;
                p_txtError = toutex.Message;
                return 0;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.Message);
            }
        }

        /// <summary>
        /// DBNull input becomes {""}. Any other value is cast to object[] outside the try, so a
        /// wrong type fails with an unwrapped InvalidCastException.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] arData;
            if (pDataIN is System.DBNull)
            {
                arData = new object[1];
                arData[0] = "";
            }
            else
            {
                arData = (object[])pDataIN;
            }

            try
            {
                object[] objDataOUT = null;
                int i = com.Generic(arData, out objDataOUT);
                pDataOUT = objDataOUT;
                return i;
            }
            catch (FaultException faultEx)
            {
                throw new COMException(faultEx.Message);
            }
            catch (CommunicationException commEx)
            {
                // No retry. Both communication errors and timeouts report the exception type name
                // followed by the inactivity text.
                throw new COMException(commEx.GetType().FullName + Message);
            }
            catch (TimeoutException toutex)
            {
                throw new COMException(toutex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }

        }

        /// <summary>
        /// Returns the server's date without a reconnect. From here on, messages put two spaces
        /// between the type name and the text.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException faultEx)
            {
                throw new COMException(faultEx.Message);
            }
            catch (CommunicationException commEx)
            {
                throw new COMException(commEx.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException toutex)
            {
                throw new COMException(toutex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// A one-way pass-through of the program code with no retry. Errors are reported as in
        /// BuscarFechaServidor.
        /// </summary>
        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException faultEx)
            {
                throw new COMException(faultEx.Message);
            }
            catch (CommunicationException commEx)
            {
                throw new COMException(commEx.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException toutex)
            {
                throw new COMException(toutex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// The cast is inside the try, so a non-array pArrPrograma is reported as a COMException
        /// carrying "System.InvalidCastException". The three string parameters are forwarded
        /// unchanged.
        /// </summary>
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] arPrograma = (object[])pArrPrograma;
                object[] objDataOUT = null;
                com.BuscarPathProgramaArreglo(arPrograma, pStParams, pStTipUsua, pStCodUsua, out objDataOUT);
                pDataOUT = objDataOUT;
            }
            catch (FaultException faultEx)
            {
                throw new COMException(faultEx.Message);
            }
            catch (CommunicationException commEx)
            {
                throw new COMException(commEx.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException toutex)
            {
                throw new COMException(toutex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Casts the input to object[] and returns the service's integer result directly, without
        /// reconnecting on failure.
        /// </summary>
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                object[] arData = (object[])pDataIN;
                return com.GenerarRMT(arData);
            }
            catch (FaultException faultEx)
            {
                throw new COMException(faultEx.Message);
            }
            catch (CommunicationException commEx)
            {
                throw new COMException(commEx.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException toutex)
            {
                throw new COMException(toutex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Same shape as GenerarRMT, but with no result. A bad input type surfaces as a wrapped
        /// InvalidCastException.
        /// </summary>
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                object[] arData = (object[])pDataIN;
                com.AsignaEmpresa(arData);
            }
            catch (FaultException faultEx)
            {
                throw new COMException(faultEx.Message);
            }
            catch (CommunicationException commEx)
            {
                throw new COMException(commEx.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException toutex)
            {
                throw new COMException(toutex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// The cast sits inside the try, so each retry branch casts pDataIN again; the first arData
        /// is out of scope in the catch blocks.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] arData = (object[])pDataIN;
                object[] objDataOUT = null;
                int i = com.EjecutarSQL(arData, out objDataOUT, out pStError);
                pDataOUT = objDataOUT;
                return i;
            }
            catch (FaultException faultEx)
            {
                throw new COMException(faultEx.Message);
            }
            catch (CommunicationException)
            {
                // Reconnects with the stored login and runs the statement once more. An exception
                // from this second attempt reaches the caller unconverted.
                InicializaServer();
                object[] arData = (object[])pDataIN;
                object[] objDataOUT = null;
                int i = com.EjecutarSQL(arData, out objDataOUT, out pStError);
                pDataOUT = objDataOUT;
                return i;
            }
            catch (TimeoutException)
            {
                // Timeouts get the same single reconnect and retry as communication errors.
                InicializaServer();
                object[] arData = (object[])pDataIN;
                object[] objDataOUT = null;
                int i = com.EjecutarSQL(arData, out objDataOUT, out pStError);
                pDataOUT = objDataOUT;
                return i;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        #endregion
    }
}
