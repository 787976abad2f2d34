using System.ServiceModel;

namespace KactusDiscovery {
	public class ServiceWrapper<T> {
		public T Channel { get; private set; }

		// valueA: host:puerto del servidor de aplicaciones; valueB: nombre del servicio.
		public ServiceWrapper(string valueA, string valueB)
		{
			ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.Transport), new EndpointAddress("net.tcp://" + valueA + "/" + valueB));
			Channel = factory.CreateChannel();
		}
	}
}
