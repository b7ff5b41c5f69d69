/*
 * Declares the set of calls that KGnWgrup exposes to COM clients under a fixed interface GUID.
 * Set_Appserver has to be called before any other member, because the implementing class creates
 * its service channel only there.
 */
using System;
using System.Runtime.InteropServices;

namespace KGnWgrupBD
{
    [Guid("497EB6AE-B46E-4006-9A81-44AA7EA73862")]
    [ComVisible(true)]
    public interface IAppServerClient
    {

        void Set_Appserver(string valueA, string valueB);

        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);

        int Generic(object pDataIN, out object pDataOUT);

        DateTime BuscarFechaServidor();

        void ActualizarSalidas(string pStCodProg);

        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);

        int GenerarRMT(object pDataIN);

        void AsignaEmpresa(object pDataIN);

        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
    }
}
