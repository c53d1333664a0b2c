// Stand-in for the application server (database, company data) that KSoEpact forwards to. Each
// answer is computed from the call's input; users come from App.config, companies and MIDAS
// providers are kept in memory for all sessions.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using KSoEpactBD.ServiceReference;

namespace AppServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class ServicioKSoEpact : IKSoEpactWCF
    {
        internal static IDictionary<string, string> Usuarios = new Dictionary<string, string>();
        static readonly Dictionary<string, string> empresas = new Dictionary<string, string>();
        static readonly Dictionary<string, List<object>> proveedores = new Dictionary<string, List<object>>();
        /// <summary>Usuario que ingresó en esta sesión; null hasta un ProgramLogin correcto.</summary>
        string usuario;

        /// <summary>Escribe una línea por llamada: la operación, la dirección de llegada y la entrada.</summary>
        internal static void Registrar(string operacion, params object[] entrada)
        {
            Console.WriteLine("{0} {1} {2}", operacion, OperationContext.Current.IncomingMessageHeaders.To, Texto(entrada));
        }

        static string Texto(object valor)
        {
            object[] arreglo = valor as object[];
            return arreglo == null ? Convert.ToString(valor) : "{ " + string.Join(", ", arreglo.Select(Texto)) + " }";
        }

        void Ingresar(string operacion, params object[] entrada)
        {
            Registrar(operacion, entrada);
            if (usuario == null)
                throw new FaultException("La sesión no ha ingresado: llame primero a ProgramLogin");
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Registrar("ProgramLogin", pDataIN);
            string clave;
            string usuarioIN = Convert.ToString(pDataIN[0]);
            if (Usuarios.TryGetValue(usuarioIN, out clave) && clave == Convert.ToString(pDataIN[1]))
            {
                usuario = usuarioIN;
                string empresa;
                lock (empresas)
                    empresas.TryGetValue(usuario, out empresa);
                pDataOUT = new object[] { empresa ?? "" };
                pStError = "";
                return 0;
            }
            pDataOUT = new object[0];
            pStError = "Usuario o clave no válidos: " + usuarioIN;
            return 1;
        }

        public DateTime BuscarFechaServidor()
        {
            Registrar("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Ingresar("AsignaEmpresa", pDataIN);
            lock (empresas)
                empresas[Convert.ToString(pDataIN[0])] = Convert.ToString(pDataIN[1]);
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Ingresar("AS_ApplyUpdates", ProviderName, Delta, MaxErrors, OwnerData);
            lock (proveedores)
            {
                if (!proveedores.ContainsKey(ProviderName))
                    proveedores[ProviderName] = new List<object>();
                proveedores[ProviderName].AddRange((object[])Delta);
            }
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Ingresar("AS_GetRecords", ProviderName, Count, Options, CommandText, Params, OwnerData);
            object[] filas;
            lock (proveedores)
            {
                if (!proveedores.ContainsKey(ProviderName))
                    throw new FaultException("Proveedor desconocido: " + ProviderName);
                filas = proveedores[ProviderName].Take(Count >= 0 ? Count : int.MaxValue).ToArray();
            }
            RecsOut = filas.Length;
            return filas;
        }

        /// <summary>
        /// El contrato no da a esta operación el tipo conocido object[], así que los nombres van en un
        /// solo texto, separados por comas.
        /// </summary>
        public object AS_GetProviderNames()
        {
            Ingresar("AS_GetProviderNames");
            lock (proveedores)
                return string.Join(",", proveedores.Where(p => p.Value.Count > 0).Select(p => p.Key));
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Ingresar("AS_DataRequest", ProviderName, Data);
            return Data;
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Ingresar("AS_GetParams", ProviderName, OwnerData);
            return OwnerData;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Ingresar("AS_RowRequest", ProviderName, Row, RequestType, OwnerData);
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Ingresar("AS_Execute", ProviderName, CommandText, Params, OwnerData);
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Ingresar("Generic", pDataIN);
            pDataOUT = pDataIN;
            return 0;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Ingresar("ActualizarSalidas", pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Ingresar("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
            pDataOUT = pArrPrograma.Concat(new object[] { pStParams, pStTipUsua, pStCodUsua }).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Ingresar("GenerarRMT", pDataIN);
            return pDataIN.Length;
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Ingresar("EjecutarSQL", pDataIN);
            pDataOUT = pDataIN;
            pStError = "";
            return 0;
        }

        public int LocalQuery(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            Ingresar("LocalQuery", pDataIn);
            pDataOut = pDataIn;
            pStError = "";
            return 0;
        }
    }
}
