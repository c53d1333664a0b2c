// Stand-in server: the real Discovery service and application server can't be had here. This
// program hosts both with the settings of App.config and runs until it is stopped.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Threading;

namespace AppServer
{
    class Program
    {
        static void Main()
        {
            Dictionary<string, string> instancias = new Dictionary<string, string>();
            Dictionary<string, string> usuarios = new Dictionary<string, string>();
            foreach (string clave in ConfigurationManager.AppSettings.AllKeys)
            {
                string valor = ConfigurationManager.AppSettings[clave];
                if (clave.StartsWith("Instancia:"))
                    instancias[clave.Substring("Instancia:".Length)] = valor;
                else if (clave.StartsWith("Usuario:"))
                    usuarios[clave.Substring("Usuario:".Length)] = valor;
            }
            new Servidor(ConfigurationManager.AppSettings["Discovery"], instancias, usuarios).Abrir();
            Console.WriteLine("Servidor stand-in escuchando; Discovery en " + ConfigurationManager.AppSettings["Discovery"]);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
