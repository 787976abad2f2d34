using System.ServiceModel;

namespace KactusDiscovery {
	public class ServiceWrapper<T> {
		public T Channel { get; private set; }

		// servidor: host:puerto del servidor de aplicaciones.
		public ServiceWrapper(string servidor, string servicio)
		{
			ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.Transport), new EndpointAddress("net.tcp://" + servidor + "/" + servicio));
			Channel = factory.CreateChannel();
		}
	}
}
