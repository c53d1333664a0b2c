/*
 * Exposes a COM object, with a fixed ProgId and Guid and an auto-dual class interface, that
 * forwards each IKSoEpact and Midas.IAppServer call to a WCF channel of type IKSoEpactWCF. The
 * contract requires a session. Object arguments from COM are cast to object[] on the way in, and
 * failures are rethrown as COMException. Set_Appserver opens the channel and ProgramLogin logs in,
 * and both record their inputs in fields so InicializaServer can reopen the channel and log in
 * again. Several methods use that to retry once after a CommunicationException, while the others
 * only report it. Set_Appserver has to run before any other call, and Dispose releases the
 * channel.
 */
using System;
using System.Runtime.InteropServices;
using KactusDiscovery;

namespace KSoEpactBD
{
    /// <summary>
    /// Descripción: Se encarga de procesar los programas que se realizan para el módulo de INTERFAZ (BID)
    /// </summary>
    [Guid("4073392C-E5FB-45EC-8C50-A6FA931B0C37"), ProgId("KSoEpactBD.KSoEpact")]
    [ComVisible(true), ClassInterface(ClassInterfaceType.AutoDual)]
    public class KSoEpact : IKSoEpact, Midas.IAppServer, IDisposable
    {
        /// <summary>
        /// Client channel to the service. It is null until Set_Appserver runs, so a call made
        /// before that fails with a NullReferenceException, which the methods rethrow as
        /// COMException. Each reconnect swaps in a new channel.
        /// </summary>
        private ServiceReference.IKSoEpactWCF com;
        /// <summary>
        /// Inactivity text used in most timeout errors and in the communication errors of several
        /// methods that do not retry. It is appended straight after the exception's full type name,
        /// with two spaces between them from BuscarFechaServidor onward and none before that.
        /// </summary>
        string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        /// <summary>
        /// Login input last given to ProgramLogin, replayed by InicializaServer after a reconnect.
        /// </summary>
        private object g_data_in;
        /// <summary>
        /// Out target for the login that InicializaServer repeats.
        /// </summary>
        private object g_data_out;
        /// <summary>
        /// Error text of the repeated login, used as the COMException message when that login
        /// returns 1.
        /// </summary>
        private string g_Txterror;
        /// <summary>
        /// Arguments of the last Set_Appserver call, reused by InicializaServer to open a new
        /// channel with the same values.
        /// </summary>
        private string g_valueA;
        private string g_valueB;

        /// <summary>
        /// Builds no channel. COM activation goes through this parameterless constructor, and
        /// Set_Appserver has to run before any service call.
        /// </summary>
        public KSoEpact()
        {

        }

        /// <summary>
        /// Recovers a lost session by opening a new channel from the saved Set_Appserver values and
        /// then repeating the login with the saved input. A new WCF channel starts a new session,
        /// so the login has to be sent again on it.
        /// </summary>
        private void InicializaServer()
        {
            // Must come before the login, which travels over the channel this call creates.
            Set_Appserver(g_valueA, g_valueB);
            // Only a result of 1 stops the recovery with the service's error text. ProgramLogin
            // returns 0 for its own communication errors and timeouts, so such a failed login does
            // not throw here, and the caller's retry then runs on the new channel.
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
                throw new COMException(g_Txterror);
        }
        /// <descripción> Primer procedimiento a realizar de manera obligatoria
        /// Trae mediante la conexión con el Service todos los campos y datos 
        /// necesarios para la conexión de manera exitosa con la BD 
        /// </descripción>
        /// <parametros>         
        ///     valueA= Direccion del WSDL de Discovery
        ///     valueB= Instancia - Motor
        /// </parametros>        
        public void Set_Appserver(string valueA, string valueB)
        {

            // Both values are stored before the channel is built, so they are kept even if
            // building it throws.
            g_valueA = valueA;
            g_valueB = valueB;
            // Any earlier channel is aborted once the new one is there, so a reconnect releases the
            // lost one. Dispose releases the newest.
            ServiceReference.IKSoEpactWCF anterior = com;
            // If building the wrapper throws, com and the earlier channel stay as they were,
            // because the abort below only runs after the swap.
            com = (new ServiceWrapper<ServiceReference.IKSoEpactWCF>(valueA, valueB)).Channel;
            if (anterior != null)
                ((System.ServiceModel.IClientChannel)anterior).Abort();
        }
        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Does nothing when Set_Appserver was never called.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                // A faulted WCF channel cannot be closed gracefully, because Close would throw, so
                // it is aborted instead.
                if (((System.ServiceModel.IClientChannel)com).State == System.ServiceModel.CommunicationState.Faulted)
                {
                    ((System.ServiceModel.IClientChannel)com).Abort();
                }
                else
                {
                    ((System.ServiceModel.IClientChannel)com).Close();
                }
            }
        }
        #region yaEstaba
        /// <summary>
        /// A communication failure triggers one reconnect, a fresh login and a single retry. An
        /// exception thrown during the retry is not caught here and reaches the caller as it is.
        /// After a timeout the service may already have applied the delta, so it reconnects without
        /// sending the delta again and reports the timeout.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount,
                                      ref object OwnerData)
        {
            object retVar;

            try
            {
                retVar = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount,
                                                           ref OwnerData);
                // A null result is returned as DBNull.Value, which COM interop marshals as a null
                // variant rather than an empty one.
                return retVar == null ? DBNull.Value : retVar;
            }
            catch (System.ServiceModel.FaultException fex)
            {
                // FaultException derives from CommunicationException, so this catch has to come
                // first. Service-side faults are reported with their message alone and never
                // trigger a reconnect.
                throw new COMException(fex.Message);
            }
            catch (System.ServiceModel.CommunicationException ceex)
            {
                InicializaServer();
                object retVar2 = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount,
                                                           ref OwnerData);
                return retVar2 == null ? DBNull.Value : retVar2;
            }
            catch (System.TimeoutException tex)
            {
                InicializaServer();
                throw new COMException(tex.GetType().FullName + Message);
            }
            catch (Exception exc)
            {
                // Anything else, for example a NullReferenceException while com is still null, is
                // reported as its full type name followed directly by its message.
                throw new COMException(exc.GetType().FullName + exc.Message);
            }
        }
        /// <summary>
        /// Unlike the other AS_ methods, this one retries after a timeout as well as after a
        /// communication failure, each time with a fresh channel and login. On success it always
        /// hands Params back as an empty string.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options,
                                          string CommandText, ref object Params, ref object OwnerData)
        {
            // The service receives an empty command text instead of null.
            if (CommandText == null)
                CommandText = "";
            // A COM null becomes an empty string, which the next step wraps, so the service gets a
            // one-element array holding an empty string.
            if (Params is DBNull)
                Params = "";

            object[] arrparams;
            // An object[] is passed through unchanged, and any other value is wrapped in a new
            // array. Example: Params = 7 gives {7}, and Params = DBNull gives {""}.
            if (Params is object[] && !(Params is DBNull))
                arrparams = (object[])Params;
            else
            {
                arrparams = new object[] { Params };
            }
            try
            {
                // arrparams goes by reference, but whatever the service writes back into it is not
                // copied to Params.
                object rr = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options,
                                              CommandText, ref arrparams, ref OwnerData);
                // Whatever the service returned in the array, the client sees an empty Params
                // after a successful call.
                Params = "";
                return rr;
            }
            catch (System.ServiceModel.FaultException fex)
            {
                throw new COMException(fex.Message);
            }
            catch (System.ServiceModel.CommunicationException ceex)
            {
                // Reconnects, logs in again and repeats the read once. An exception thrown by the
                // repeat is not converted to COMException.
                InicializaServer();
                object rr = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options,
                                              CommandText, ref arrparams, ref OwnerData);
                Params = "";
                return rr;
            }
            catch (System.TimeoutException tex)
            {
                // A timeout is handled like a communication failure here, with one reconnect and
                // retry, whereas AS_ApplyUpdates reports a timeout without resending.
                InicializaServer();
                object rr = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options,
                                              CommandText, ref arrparams, ref OwnerData);
                Params = "";
                return rr;
            }
            catch (Exception exc)
            {
                throw new COMException(exc.GetType().FullName + exc.Message);
            }
        }

        /// <summary>
        /// A communication failure gets one reconnect and retry, while a timeout is only reported
        /// and the current channel is kept.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] arrparams;
            // Any non-DBNull Data is cast before the try, so a value of another type raises
            // InvalidCastException to the caller without COMException wrapping. A null reference
            // passes the cast as a null array.
            if (!(Data is DBNull))
                arrparams = (object[])Data;
            else
            {
                // A COM null becomes a one-element array holding an empty string.
                arrparams = new object[] { "" };
            }
            try
            {
                return com.AS_DataRequest(ProviderName, arrparams);
            }
            catch (System.ServiceModel.FaultException fex)
            {
                throw new COMException(fex.Message);
            }
            catch (System.ServiceModel.CommunicationException ceex)
            {
                InicializaServer();
                // Retried once on the new channel. An exception thrown here escapes without
                // conversion.
                return com.AS_DataRequest(ProviderName, arrparams);
            }
            catch (System.TimeoutException tex)
            {
                throw new COMException(tex.GetType().FullName + Message);
            }
            catch (Exception exc)
            {
                throw new COMException(exc.GetType().FullName + exc.Message);
            }
        }
        /// <summary>
        /// Same reconnect-and-retry handling as AS_DataRequest, with no arguments to convert.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (System.ServiceModel.FaultException fex)
            {
                throw new COMException(fex.Message);
            }
            catch (System.ServiceModel.CommunicationException ceex)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (System.TimeoutException tex)
            {
                throw new COMException(tex.GetType().FullName + Message);
            }
            catch (Exception exc)
            {
                throw new COMException(exc.GetType().FullName + exc.Message);
            }
        }

        /// <summary>
        /// OwnerData goes to the service by reference, unconverted. A communication failure gets
        /// one reconnect and retry.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException fex)
            {
                throw new COMException(fex.Message);
            }
            catch (System.ServiceModel.CommunicationException ceex)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.TimeoutException tex)
            {
                throw new COMException(tex.GetType().FullName + Message);
            }
            catch (Exception exc)
            {
                throw new COMException(exc.GetType().FullName + exc.Message);
            }
        }

        /// <summary>
        /// Row is sent as it arrives, without being wrapped in an array. A communication failure
        /// gets one reconnect and retry.
        /// </summary>
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException fex)
            {
                throw new COMException(fex.Message);
            }
            catch (System.ServiceModel.CommunicationException ceex)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.TimeoutException tex)
            {
                throw new COMException(tex.GetType().FullName + Message);
            }
            catch (Exception exc)
            {
                throw new COMException(exc.GetType().FullName + exc.Message);
            }
        }

        /// <summary>
        /// Never reconnects or retries. A communication failure is rethrown with its own message,
        /// and a timeout is rethrown with the inactivity text.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException fex)
            {
                throw new COMException(fex.Message);
            }
            catch (System.ServiceModel.CommunicationException ceex)
            {
                // The only method that throws a communication failure with its own message and no
                // type name.
                throw new COMException(ceex.Message);
            }
            catch (System.TimeoutException tex)
            {
                throw new COMException(tex.GetType().FullName + Message);
            }
            catch (Exception exc)
            {
                throw new COMException(exc.GetType().FullName + exc.Message);
            }
        }
        #endregion
        /// <descripción>
        /// Segundo procedimiento a realizar de manera obligatoria
        /// Ingresa mediante la conexión con el Service a la BD para entablar conversación y poder utilizar
        /// los distintos procedimientos 
        /// </descripción>
        /// <parametros>         
        ///     p_data_in = Código de usuario y clave (Criptografiada) 
        ///     p_data_out = Empresa seleccionado
        ///     p_txtError = Mensaje de error de ser producido
        /// </parametros> 
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            // Errors come back in two ways. A FaultException or any other unexpected exception
            // throws COMException, while a communication failure or timeout returns 0, with the
            // error text in p_txtError and a boxed 0 in p_data_out.
            try
            {
                // Stored before the cast, so even input that then fails the cast is kept for
                // InicializaServer.
                g_data_in = p_data_in; //-- no presenta variable de grupo
                // The input must be an object[]. A failed cast lands in the final catch and is
                // thrown with its message only.
                object[] _p_data_in = ((object[])p_data_in);
                object[] _p_data_out;
                // The service's output array and error text pass straight through to the COM
                // caller.
                int result = com.ProgramLogin(_p_data_in, out _p_data_out, out p_txtError);
                p_data_out = _p_data_out;
                // InicializaServer treats a result of 1 as a failed login.
                return result;
            }
            catch (System.ServiceModel.FaultException fex)
            {
                throw new COMException(fex.Message);
            }
            catch (System.ServiceModel.CommunicationException ceex)
            {
                p_data_out = 0;
                p_txtError = ceex.Message;
                // 0 is returned here although the call never completed, so a returned 0 alone does
                // not show that the login reached the service.
                return 0;

            }
            catch (System.TimeoutException tex)
            {
                p_data_out = 0;
                p_txtError = tex.Message;
                return 0;
            }
            catch (Exception exc)
            {
                // Unlike most methods, the message here leaves out the exception type name.
                throw new COMException(exc.Message);

            }
        }

        /// <summary>
        /// As in AS_DataRequest, DBNull becomes {""} and any other input is cast before the try.
        /// There is no reconnect: communication failures and timeouts both throw the inactivity
        /// text.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] DTO;
            if (!(pDataIN is DBNull))
                DTO = (object[])pDataIN;
            else
            {
                DTO = new object[] { "" };
            }
            try
            {
                object[] pDataOUTo;
                // The result code and output array come straight from the service.
                int result = com.Generic(DTO, out pDataOUTo);
                pDataOUT = pDataOUTo;
                return result;
            }
            catch (System.ServiceModel.FaultException fex)
            {
                throw new COMException(fex.Message);
            }
            catch (System.ServiceModel.CommunicationException ceex)
            {
                throw new COMException(ceex.GetType().FullName + Message);
            }
            catch (System.TimeoutException tex)
            {
                throw new COMException(tex.GetType().FullName + Message);
            }

            catch (Exception exc)
            {

                throw new COMException(exc.GetType().FullName + exc.Message);

            }
        }
        //--> FUNCIONES DE PASO QUE LLAMAN A LAS FUNCIONES DEL APLICATIVO KSoGNeric.SERVER
        //--> FUNCION QUE TRAE DATOS DE LA STORE YA PROCDURE DEL GENERIC QUE ESTA ' DEL LADO DEL SERVIDOR '
        public DateTime BuscarFechaServidor()
        {
            // Returns the service's date and time unchanged. Every failure is thrown, with no
            // reconnect.
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (System.ServiceModel.FaultException fex)
            {
                throw new COMException(fex.Message);
            }
            catch (System.ServiceModel.CommunicationException ceex)
            {
                throw new COMException(ceex.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException tex)
            {
                throw new COMException(tex.GetType().FullName + "  " + Message);

            }

            catch (Exception exc)
            {
                throw new COMException(exc.GetType().FullName + "  " + exc.Message);
            }
        }
        //--> FUNCION QUE ACTUALIZA LAS CONSULTAS DE ACUERDO AL PROGRAMA QUE LLAMA "ESTO PERMITE SALIDAS EN EL GENERIC"
        public void ActualizarSalidas(string pStCodProg)
        {
            // No result comes back. Failures are thrown without a reconnect.
            try
            {

                com.ActualizarSalidas(pStCodProg);

            }
            catch (System.ServiceModel.FaultException fex)
            {
                throw new COMException(fex.Message);
            }
            catch (System.ServiceModel.CommunicationException ceex)
            {
                throw new COMException(ceex.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException tex)
            {
                throw new COMException(tex.GetType().FullName + "  " + Message);

            }

            catch (Exception exc)
            {
                throw new COMException(exc.GetType().FullName + "  " + exc.Message);
            }
        }
        //--> FUNCION QUE TRAE DATOS DEL GENERIC Y TAMBIEN REALIZA EL CAMBIO DE PARAMETROS EXTEMPORANEOS

        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            // The cast of pArrPrograma sits inside the try, so a non-array input is thrown as a
            // COMException naming InvalidCastException.
            try
            {
                //--inicio entrada
                //pArrPrograma
                //pStParams= NO
                //pStTipUsua= PER
                //pStCodUsua= valor de codigo de usuarios   
                //--fin  
                //--inicio salida
                //pDataOUT= Ruta del programra (GPDisenoPlani.exe)
                //--fin
                object[] pArrProgramaE = ((object[])pArrPrograma);
                object[] pDataOUTo;
                com.BuscarPathProgramaArreglo(pArrProgramaE, pStParams, pStTipUsua, pStCodUsua, out pDataOUTo);
                // The service's array is handed to the COM caller as a plain object.
                pDataOUT = pDataOUTo;
            }
            catch (System.ServiceModel.FaultException fex)
            {
                throw new COMException(fex.Message);

            }
            catch (System.ServiceModel.CommunicationException ceex)
            {
                throw new COMException(ceex.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException tex)
            {
                throw new COMException(tex.GetType().FullName + "  " + Message);

            }

            catch (Exception exc)
            {
                throw new COMException(exc.GetType().FullName + "  " + exc.Message);
            }
        }
        //--> FUNCION QUE INGRESA DATOS EN LA BD PARA GENERAR RMT
        public int GenerarRMT(object pDataIN)
        {
            // Returns the service's int unchanged. A non-array input or any service failure
            // becomes a COMException, with no reconnect.
            try
            {

                object[] pDataINe = ((object[])pDataIN);
                return com.GenerarRMT(pDataINe);
            }
            catch (System.ServiceModel.FaultException fex)
            {
                throw new COMException(fex.Message);
            }
            catch (System.ServiceModel.CommunicationException ceex)
            {
                throw new COMException(ceex.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException tex)
            {
                throw new COMException(tex.GetType().FullName + "  " + Message);

            }

            catch (Exception exc)
            {
                throw new COMException(exc.GetType().FullName + "  " + exc.Message);
            }
        }
        //--> FUNCION QUE REALIZA LA ACTUALIZACION EN LA BD E ASIGNAR LA EMPRESA AL USUARIO 
        public void AsignaEmpresa(object pDataIN)
        {
            // Sends the array and returns nothing. Errors are converted the same way as in
            // GenerarRMT.
            try
            {

                object[] pDataINe = ((object[])pDataIN);
                com.AsignaEmpresa(pDataINe);

            }
            catch (System.ServiceModel.FaultException fex)
            {
                throw new COMException(fex.Message);
            }
            catch (System.ServiceModel.CommunicationException ceex)
            {
                throw new COMException(ceex.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException tex)
            {
                throw new COMException(tex.GetType().FullName + "  " + Message);

            }

            catch (Exception exc)
            {
                throw new COMException(exc.GetType().FullName + "  " + exc.Message);
            }
        }

        //--> FUNCION QUE REALIZA UN PROCESO DE EJECUCION SQL
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            // Declared before the try so the retry branch can assign it again.
            object[] pDataINo;
            int result;
            try
            {
                //--><-- Inicio Entrada
                //--<-- Inicio de los Objects[]
                //--<< Inicio del pDataIn[0]

                // pDataIN{0}=SI{1}= IDProgramaSecuencia{2}=valor obtenido(No. progrma){3}=1{4}=sentencia SQL 

                //--<< Inicio del pDataIn[1] es el PrgArgumentoID

                //--Fin pDataIn[0]
                //--Fin del Objects[]
                //--Fin Entrada
                pDataINo = ((object[])pDataIN);
                object[] pDataOUTo;
                // The service's error text and output array are passed on as they are. A non-empty
                // pStError does not by itself make this method throw.
                result = com.EjecutarSQL(pDataINo, out pDataOUTo, out pStError);
                pDataOUT = pDataOUTo;
                return result;
            }
            catch (System.ServiceModel.FaultException fex)
            {
                throw new COMException(fex.Message);
            }
            catch (System.ServiceModel.CommunicationException ceex)
            {
                // A communication failure reconnects, logs in again and runs the statement a
                // second time. An exception from that second run is not converted to COMException.
                InicializaServer();
                // Cast again because C# does not treat an assignment made inside the try as
                // definite within a catch block.
                pDataINo = ((object[])pDataIN);
                object[] pDataOUTo;
                result = com.EjecutarSQL(pDataINo, out pDataOUTo, out pStError);
                pDataOUT = pDataOUTo;
                return result;
            }
            catch (System.TimeoutException tex)
            {
                // The statement may already have run, so it is not sent again on the new channel.
                InicializaServer();
                // The reconnect above runs before this throw, so the next call goes out on the
                // new, logged-in session.
                throw new COMException(tex.GetType().FullName + "  " + Message);
            }

            catch (Exception exc)
            {
                throw new COMException(exc.GetType().FullName + "  " + exc.Message);
            }
        }

        //--> FUNCION QUE REALIZA UN PROCESO LocalQuery
        public int LocalQuery(object pDataIn, out object pDataOut, out string pStError)
        {


            // Handled like EjecutarSQL but without any reconnect: every failure is thrown as
            // COMException.
            try
            {

                // Cast inside the try, so a non-array input is thrown as a COMException naming
                // InvalidCastException.
                object[] pDataINo = ((object[])pDataIn);
                object[] pDataOUTo;
                int result = com.LocalQuery(pDataINo, out pDataOUTo, out pStError);
                pDataOut = pDataOUTo;

                return result;
            }
            catch (System.ServiceModel.FaultException fex)
            {
                throw new COMException(fex.Message);
            }
            catch (System.ServiceModel.CommunicationException ceex)
            {
                throw new COMException(ceex.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException tex)
            {
                throw new COMException(tex.GetType().FullName + "  " + Message);
            }
            catch (Exception exc)
            {
                throw new COMException(exc.GetType().FullName + "  " + exc.Message);
            }
        }


    }
}
