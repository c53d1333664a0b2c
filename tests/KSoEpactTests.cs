using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.ServiceModel;
using AppServer;
using KSoEpactBD;
using Xunit;

namespace KSoEpactBD.Tests
{
    /// <summary>Abre en el proceso los hosts del servidor stand-in, en puertos propios de las pruebas.</summary>
    public class ServidorPrueba : IDisposable
    {
        public const string Discovery = "http://localhost:8731/Discovery";
        public const string Instancia = "PRUEBA-SQL";
        public readonly Servidor Servidor = new Servidor(Discovery,
            new Dictionary<string, string> { { Instancia, "net.tcp://localhost:8741/PRUEBA-SQL" } },
            new Dictionary<string, string> { { "ADMIN", "clave" }, { "OTRO", "otra" } });

        public ServidorPrueba()
        {
            Servidor.Abrir();
        }

        public void Dispose()
        {
            Servidor.Cerrar();
        }
    }

    public class KSoEpactTests : IClassFixture<ServidorPrueba>
    {
        readonly ServidorPrueba servidor;

        public KSoEpactTests(ServidorPrueba servidor)
        {
            this.servidor = servidor;
        }

        static KSoEpact Nuevo()
        {
            KSoEpact ksoepact = new KSoEpact();
            ksoepact.Set_Appserver(ServidorPrueba.Discovery, ServidorPrueba.Instancia);
            return ksoepact;
        }

        static KSoEpact Conectar()
        {
            KSoEpact ksoepact = Nuevo();
            object salida;
            string error;
            Assert.Equal(0, ksoepact.ProgramLogin(new object[] { "ADMIN", "clave" }, out salida, out error));
            return ksoepact;
        }

        [Fact]
        public void Set_Appserver_InstanciaDesconocida_LanzaElFaultDelDiscovery()
        {
            FaultException fex = Assert.ThrowsAny<FaultException>(() => new KSoEpact().Set_Appserver(ServidorPrueba.Discovery, "NO-EXISTE"));
            Assert.Contains("NO-EXISTE", fex.Message);
        }

        [Fact]
        public void ProgramLogin_DevuelveLaEmpresaOElError()
        {
            KSoEpact ksoepact = Nuevo();
            object salida;
            string error;
            Assert.Equal(1, ksoepact.ProgramLogin(new object[] { "ADMIN", "mala" }, out salida, out error));
            Assert.Contains("ADMIN", error);
            // No test assigns ADMIN a company; AsignaEmpresa is only used for OTRO. So a correct
            // login returns a single empty string.
            Assert.Equal(0, ksoepact.ProgramLogin(new object[] { "ADMIN", "clave" }, out salida, out error));
            Assert.Equal(new object[] { "" }, salida);
        }

        [Fact]
        public void AsignaEmpresa_LaVeElSiguienteLogin()
        {
            Conectar().AsignaEmpresa(new object[] { "OTRO", "EMP01" });
            KSoEpact otro = Nuevo();
            object salida;
            string error;
            Assert.Equal(0, otro.ProgramLogin(new object[] { "OTRO", "otra" }, out salida, out error));
            Assert.Equal(new object[] { "EMP01" }, salida);
        }

        [Fact]
        public void BuscarFechaServidor_DaLaFechaDelServidor()
        {
            // The server and the test read the same process clock, so a one-minute window either
            // side is enough.
            Assert.InRange(Conectar().BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void Generic_ConDBNull_EnviaUnArregloVacio()
        {
            object salida;
            Assert.Equal(0, Conectar().Generic(DBNull.Value, out salida));
            Assert.Equal(new object[] { "" }, salida);
        }

        [Fact]
        public void ActualizarSalidas_YAS_Execute_LlegaAlServidor()
        {
            // Sin login el servidor los rechaza: eso prueba que la llamada llega a él.
            KSoEpact sinLogin = Nuevo();
            object parametros = "p", dueno = "d";
            Assert.Contains("ProgramLogin", Assert.Throws<COMException>(() => sinLogin.ActualizarSalidas("PRG01")).Message);
            Assert.Contains("ProgramLogin", Assert.Throws<COMException>(() => sinLogin.AS_Execute("PROV", "UPDATE", ref parametros, ref dueno)).Message);

            KSoEpact ksoepact = Conectar();
            ksoepact.ActualizarSalidas("PRG01");
            ksoepact.AS_Execute("PROV", "UPDATE", ref parametros, ref dueno);
        }

        [Fact]
        public void BuscarPathProgramaArreglo_DevuelveLaRuta()
        {
            object salida;
            Conectar().BuscarPathProgramaArreglo(new object[] { "GPDisenoPlani.exe" }, "NO", "PER", "ADMIN", out salida);
            Assert.Equal(new object[] { "GPDisenoPlani.exe", "NO", "PER", "ADMIN" }, salida);
        }

        [Fact]
        public void GenerarRMT_DevuelveCuantosRecibio()
        {
            Assert.Equal(3, Conectar().GenerarRMT(new object[] { 1, 2, 3 }));
        }

        [Fact]
        public void EjecutarSQL_YLocalQuery_DevuelvenLaEntrada()
        {
            KSoEpact ksoepact = Conectar();
            object salida;
            string error;
            Assert.Equal(0, ksoepact.EjecutarSQL(new object[] { "SI", 7, "SELECT 1" }, out salida, out error));
            Assert.Equal(new object[] { "SI", 7, "SELECT 1" }, salida);
            Assert.Equal(0, ksoepact.LocalQuery(new object[] { "SELECT 2" }, out salida, out error));
            Assert.Equal(new object[] { "SELECT 2" }, salida);
        }

        [Fact]
        public void Midas_ApplyUpdatesLuegoGetRecordsYProviderNames()
        {
            KSoEpact ksoepact = Conectar();
            int errores, registros;
            object dueno = "d";
            object filas = new object[] { new object[] { 1, "uno" }, new object[] { 2, "dos" } };
            Assert.Equal(DBNull.Value, ksoepact.AS_ApplyUpdates("EMPLEADOS", filas, 0, out errores, ref dueno));
            Assert.Equal(0, errores);

            object parametros = 5;
            object resultado = ksoepact.AS_GetRecords("EMPLEADOS", 1, out registros, 0, null, ref parametros, ref dueno);
            Assert.Equal(new object[] { new object[] { 1, "uno" } }, resultado);
            Assert.Equal(1, registros);
            Assert.Equal("", parametros);
            // Names arrive as one comma-separated string listing only the providers that hold at
            // least one row.
            Assert.Contains("EMPLEADOS", ((string)ksoepact.AS_GetProviderNames()).Split(','));
        }

        [Fact]
        public void Midas_GetParamsRowRequestYDataRequest_DevuelvenLaEntrada()
        {
            KSoEpact ksoepact = Conectar();
            object dueno = "dueno";
            Assert.Equal("dueno", ksoepact.AS_GetParams("PROV", ref dueno));
            Assert.Equal("fila", ksoepact.AS_RowRequest("PROV", "fila", 1, ref dueno));
            Assert.Equal(new object[] { "" }, ksoepact.AS_DataRequest("PROV", DBNull.Value));
        }

        [Fact]
        public void FaultDelServicio_LlegaComoCOMExceptionConSuTexto()
        {
            int registros;
            object parametros = DBNull.Value, dueno = "d";
            COMException cex = Assert.Throws<COMException>(() => Conectar().AS_GetRecords("NINGUNO", -1, out registros, 0, "", ref parametros, ref dueno));
            Assert.Contains("Proveedor desconocido: NINGUNO", cex.Message);
        }

        [Fact]
        public void ConexionPerdida_AS_ApplyUpdatesYEjecutarSQLReconectanSinReenviarYGenericNo()
        {
            KSoEpact midas = Conectar(), ksoepact = Conectar(), otro = Conectar();
            // Closing and reopening the hosts leaves all three objects holding channels to
            // sessions the server no longer has.
            servidor.Servidor.Cerrar();
            servidor.Servidor.Abrir();

            object salida;
            // Generic is not retried. Its message is an exception type name followed by the
            // request to log in again.
            COMException cex = Assert.Throws<COMException>(() => otro.Generic(new object[] { "x" }, out salida));
            Assert.Matches(@"^System\.[\w.]*Exception", cex.Message);
            Assert.EndsWith("El tiempo de inactividad ha sido superado, por favor ingrese nuevamente", cex.Message);

            // Mono da la conexión perdida como TimeoutException, como una respuesta que no llegó a
            // tiempo: la entrada pudo haberse aplicado, así que se reconecta sin reenviarla.
            int errores;
            object dueno = "d";
            // AS_GetProviderNames still works on the same object afterwards, so midas has
            // reconnected. PERDIDO is absent, so the row was not sent again.
            Assert.Throws<COMException>(() => midas.AS_ApplyUpdates("PERDIDO", new object[] { 1 }, 0, out errores, ref dueno));
            Assert.DoesNotContain("PERDIDO", ((string)midas.AS_GetProviderNames()).Split(','));

            string error;
            Assert.Throws<COMException>(() => ksoepact.EjecutarSQL(new object[] { "SELECT 1" }, out salida, out error));
            Assert.Equal(0, ksoepact.EjecutarSQL(new object[] { "SELECT 1" }, out salida, out error));
            Assert.Equal(new object[] { "SELECT 1" }, salida);
        }

        [Fact]
        public void Dispose_LiberaElCanal()
        {
            KSoEpact ksoepact = Conectar();
            ksoepact.Dispose();
            // After Dispose, any further call is expected to fail as a COMException.
            Assert.Throws<COMException>(() => ksoepact.GenerarRMT(new object[0]));
        }
    }
}
