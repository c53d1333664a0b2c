/*
 * Declares the COM-visible contract, under a fixed Guid, that KSoEpact implements for COM clients.
 * It covers endpoint setup and login, then pass-through calls whose object arguments carry arrays
 * and whose int results or out values come back from the service.
 */
using System;
using System.Runtime.InteropServices;
using KactusDiscovery;


namespace KSoEpactBD
{
    [Guid("5E5D623D-B7CF-43A9-AD5C-C9D114E1CEB5"), ComVisible(true)]
    public interface IKSoEpact
    {
        void Set_Appserver(string valueA, string valueB);
        int ProgramLogin(Object p_data_in, out Object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
        int LocalQuery(object pDataIn, out Object pDataOut, out String pStError);
    }
}
