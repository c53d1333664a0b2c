// Stand-in server: opens the Discovery stand-in and one application server stand-in for each
// configured instance.
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Description;
using KactusDiscovery;
using KSoEpactBD.ServiceReference;

namespace AppServer
{
    public class Servidor
    {
        readonly string direccionDiscovery;
        readonly IDictionary<string, string> instancias;
        readonly List<ServiceHost> hosts = new List<ServiceHost>();

        /// <parametros>
        ///     instancias = Instancia -> dirección net.tcp de su servidor de aplicaciones
        ///     usuarios = Usuario -> clave que acepta ProgramLogin
        /// </parametros>
        public Servidor(string direccionDiscovery, IDictionary<string, string> instancias, IDictionary<string, string> usuarios)
        {
            this.direccionDiscovery = direccionDiscovery;
            this.instancias = instancias;
            ServicioKSoEpact.Usuarios = usuarios;
        }

        public void Abrir()
        {
            ServiceHost discovery = new ServiceHost(new Discovery(instancias), new Uri(direccionDiscovery));
            discovery.AddServiceEndpoint(typeof(IDiscovery), new BasicHttpBinding(), "");
            hosts.Add(discovery);
            foreach (string direccion in instancias.Values)
            {
                ServiceHost servidor = new ServiceHost(typeof(ServicioKSoEpact), new Uri(direccion));
                SerializadorConTiposConocidos.Aplicar(servidor.AddServiceEndpoint(typeof(IKSoEpactWCF), new NetTcpBinding(SecurityMode.None), ""));
                // Mono admite por omisión solo 10 sesiones y 16 llamadas a la vez, y cuenta cada sesión
                // abierta como una llamada: la siguiente sesión esperaría sin fin.
                servidor.Description.Behaviors.Add(new ServiceThrottlingBehavior { MaxConcurrentSessions = 1000, MaxConcurrentCalls = 1000 });
                hosts.Add(servidor);
            }
            foreach (ServiceHost host in hosts)
                host.Open();
        }

        public void Cerrar()
        {
            foreach (ServiceHost host in hosts)
                host.Close();
            hosts.Clear();
        }
    }

    /// <summary>
    /// Stand-in del servicio Discovery: da la dirección configurada de cada instancia.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true)]
    public class Discovery : IDiscovery
    {
        readonly IDictionary<string, string> instancias;

        public Discovery(IDictionary<string, string> instancias)
        {
            this.instancias = instancias;
        }

        public string BuscarDireccion(string contrato, string instancia)
        {
            ServicioKSoEpact.Registrar("BuscarDireccion", contrato, instancia);
            string direccion;
            if (!instancias.TryGetValue(instancia, out direccion))
                throw new FaultException("Instancia desconocida en Discovery: " + instancia);
            return direccion;
        }
    }
}
