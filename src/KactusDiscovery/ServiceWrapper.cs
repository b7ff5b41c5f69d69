using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Joins a contract to the application server: valueA is the server's host name and valueB its
    /// TCP port. Channel is a net.tcp session channel to net.tcp://valueA:valueB/ContractName.
    /// </summary>
    public class ServiceWrapper<T>
    {
        public ServiceWrapper(string valueA, string valueB)
        {
            ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None),
                new EndpointAddress("net.tcp://" + valueA + ":" + valueB + "/" + typeof(T).Name));
            Channel = factory.CreateChannel();
        }

        public T Channel { get; private set; }
    }
}
