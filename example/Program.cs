// Example: does what a COM caller of KSoEpactBD.KSoEpact does, once for each member.
// Arguments: Discovery address, instance, user, password.
using System;
using System.Runtime.InteropServices;
using KSoEpactBD;

namespace Example
{
    class Program
    {
        /// <summary>
        /// Needs at least four arguments, in the order Discovery address, instance, user and
        /// password. With fewer, reading args raises IndexOutOfRangeException, which the catch
        /// below does not take.
        /// </summary>
        static void Main(string[] args)
        {
            KSoEpact ksoepact = new KSoEpact();
            try
            {
                // In the tests this call comes before any other. There, an unknown instance fails
                // with a FaultException rather than a COMException, so the catch below would not
                // take it.
                ksoepact.Set_Appserver(args[0], args[1]);
                object salida;
                string error;
                // The tests show a result of 0 putting the user's company in salida. Any other
                // value leaves the reason in error, and the line prints that instead.
                int login = ksoepact.ProgramLogin(new object[] { args[2], args[3] }, out salida, out error);
                Console.WriteLine("ProgramLogin: " + login + " " + (login == 0 ? "empresa " + Texto(salida) : error));

                // Assigns EMP01 to the user in args[2]. The tests show that user's next
                // ProgramLogin returning it, so a second run against the same server prints
                // empresa EMP01.
                ksoepact.AsignaEmpresa(new object[] { args[2], "EMP01" });
                Console.WriteLine("AsignaEmpresa: EMP01");
                Console.WriteLine("BuscarFechaServidor: " + ksoepact.BuscarFechaServidor());
                Console.WriteLine("Generic: " + ksoepact.Generic(new object[] { "CONSULTA", 1 }, out salida) + " " + Texto(salida));
                ksoepact.ActualizarSalidas("PRG01");
                Console.WriteLine("ActualizarSalidas: PRG01");
                ksoepact.BuscarPathProgramaArreglo(new object[] { "PRG01" }, "NO", "PER", args[2], out salida);
                Console.WriteLine("BuscarPathProgramaArreglo: " + Texto(salida));
                Console.WriteLine("GenerarRMT: " + ksoepact.GenerarRMT(new object[] { "RMT", 2026 }));
                Console.WriteLine("EjecutarSQL: " + ksoepact.EjecutarSQL(new object[] { "SI", 1, "SELECT 1" }, out salida, out error) + " " + Texto(salida));
                Console.WriteLine("LocalQuery: " + ksoepact.LocalQuery(new object[] { "SELECT 2" }, out salida, out error) + " " + Texto(salida));

                int errores, registros;
                object dueno = "EJEMPLO", parametros = DBNull.Value;
                object filas = new object[] { new object[] { 1, "Ana" }, new object[] { 2, "Luis" } };
                Console.WriteLine("AS_ApplyUpdates: " + Texto(ksoepact.AS_ApplyUpdates("EMPLEADOS", filas, 0, out errores, ref dueno)) + ", errores " + errores);
                Console.WriteLine("AS_GetRecords: " + Texto(ksoepact.AS_GetRecords("EMPLEADOS", -1, out registros, 0, "", ref parametros, ref dueno)) + ", registros " + registros);
                Console.WriteLine("AS_GetProviderNames: " + Texto(ksoepact.AS_GetProviderNames()));
                Console.WriteLine("AS_GetParams: " + Texto(ksoepact.AS_GetParams("EMPLEADOS", ref dueno)));
                Console.WriteLine("AS_RowRequest: " + Texto(ksoepact.AS_RowRequest("EMPLEADOS", new object[] { 1, "Ana" }, 1, ref dueno)));
                Console.WriteLine("AS_DataRequest: " + Texto(ksoepact.AS_DataRequest("EMPLEADOS", new object[] { "dato" })));
                ksoepact.AS_Execute("EMPLEADOS", "DELETE", ref parametros, ref dueno);
                Console.WriteLine("AS_Execute: DELETE");
            }
            catch (COMException cex)
            {
                Console.WriteLine("COMException: " + cex.Message);
            }
            ksoepact.Dispose();
        }

        /// <summary>
        /// Formats nested object[] recursively, so the rows above print as { { 1, Ana }, { 2, Luis
        /// } }. Any other value goes through Convert.ToString, which turns null into an empty
        /// string.
        /// </summary>
        static string Texto(object valor)
        {
            object[] arreglo = valor as object[];
            return arreglo == null ? Convert.ToString(valor) : "{ " + string.Join(", ", Array.ConvertAll(arreglo, Texto)) + " }";
        }
    }
}
