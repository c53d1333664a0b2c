using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Description;

namespace KactusDiscovery
{
    /// <summary>
    /// Contrato del servicio Discovery: da la dirección del servicio de un contrato para una instancia.
    /// </summary>
    [ServiceContract(Namespace = "http://kactus")]
    public interface IDiscovery
    {
        [OperationContract]
        string BuscarDireccion(string contrato, string instancia);
    }

    /// <summary>
    /// Pide al servicio Discovery la dirección del servicio de T para una instancia y abre un canal
    /// hacia ella. Un fallo del Discovery (una instancia desconocida) sale tal cual al llamador.
    /// </summary>
    /// <parametros>
    ///     direccionDiscovery = Dirección del servicio Discovery
    ///     instancia = Instancia - Motor
    /// </parametros>
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string direccionDiscovery, string instancia)
        {
            ChannelFactory<IDiscovery> fabricaDiscovery = new ChannelFactory<IDiscovery>(new BasicHttpBinding(), direccionDiscovery);
            string direccion;
            try
            {
                direccion = fabricaDiscovery.CreateChannel().BuscarDireccion(typeof(T).Name, instancia);
            }
            finally
            {
                fabricaDiscovery.Abort();
            }
            ChannelFactory<T> fabrica = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), direccion);
            SerializadorConTiposConocidos.Aplicar(fabrica.Endpoint);
            Channel = fabrica.CreateChannel();
        }
    }

    /// <summary>
    /// Mono no pasa a su serializador los tipos conocidos de una operación (ServiceKnownType), así que
    /// un object que lleva un object[] no se puede enviar. Este comportamiento se los pasa. En .NET
    /// Framework, que ya se los pasa, el resultado es el mismo.
    /// </summary>
    public class SerializadorConTiposConocidos : DataContractSerializerOperationBehavior
    {
        private readonly OperationDescription operacion;

        public SerializadorConTiposConocidos(OperationDescription operacion) : base(operacion)
        {
            this.operacion = operacion;
        }

        public override XmlObjectSerializer CreateSerializer(Type type, string name, string ns, IList<Type> knownTypes)
        {
            return base.CreateSerializer(type, name, ns, operacion.KnownTypes);
        }

        public static void Aplicar(ServiceEndpoint endpoint)
        {
            foreach (OperationDescription operacion in endpoint.Contract.Operations)
                operacion.Behaviors.Add(new SerializadorConTiposConocidos(operacion));
        }
    }
}
