// Stand-in for the Kactus application server (the WCF service behind IKGnRepfrWCF, with its database and providers),
// which is not in this repository: a plain host that lets the gateway's calls run. It is not the real server.
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using Kactus.Gateway.ServiceReference;

public class AppServer {
	public static ServiceHost Open(int port)
	{
		ServiceHost host = new ServiceHost(typeof(AppServerService));
		host.AddServiceEndpoint(typeof(IAppServerService), new NetTcpBinding(SecurityMode.Transport), "net.tcp://localhost:" + port + "/KGnRepfrWCF");
		host.Description.Behaviors.Find<System.ServiceModel.Description.ServiceDebugBehavior>().IncludeExceptionDetailInFaults = true;
		host.Open();
		return host;
	}

	public static void Main(string[] args)
	{
		int port = args.Length > 0 ? int.Parse(args[0]) : 8001;
		Console.WriteLine("AppServer escuchando en " + Open(port).Description.Endpoints[0].Address);
		Thread.Sleep(Timeout.Infinite);
	}
}

[ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession)]
public class AppServerService : IAppServerService {
	// Paquetes de datos por proveedor, compartidos por todas las sesiones mientras el proceso corre.
	static readonly Dictionary<string, object> paquetes = new Dictionary<string, object>();
	// Milisegundos que la próxima actualización tarda en responder después de hecha; una prueba la fija.
	public static int Demora;
	string usuario;

	void Iniciada(string operacion, string nombre)
	{
		Console.WriteLine(operacion + " " + nombre);
		if (usuario == null)
			throw new FaultException("Sesión no iniciada");
	}

	public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
	{
		string user = Convert.ToString(pDataIN[0]);
		Console.WriteLine("ProgramLogin " + user);
		pDataOUT = null;
		pStError = "";
		if (user == "") {
			pStError = "Usuario requerido";
			return 1;
		}
		usuario = user;
		pDataOUT = new object[] { user };
		return 0;
	}

	public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
	{
		Iniciada("AS_ApplyUpdates", ProviderName);
		lock (paquetes)
			paquetes[ProviderName] = Delta;
		ErrorCount = 0;
		Thread.Sleep(Interlocked.Exchange(ref Demora, 0));
		return null;
	}

	public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
	{
		Iniciada("AS_GetRecords", ProviderName);
		object paquete;
		lock (paquetes)
			paquetes.TryGetValue(ProviderName, out paquete);
		RecsOut = paquete == null ? 0 : 1;
		return paquete;
	}

	public object AS_GetProviderNames()
	{
		Iniciada("AS_GetProviderNames", usuario);
		lock (paquetes)
			return string.Join(",", paquetes.Keys);
	}

	public object AS_DataRequest(string ProviderName, object[] Data)
	{
		Iniciada("AS_DataRequest", ProviderName);
		return Data.Length;
	}

	public object AS_GetParams(string ProviderName, ref object OwnerData)
	{
		Iniciada("AS_GetParams", ProviderName);
		return OwnerData;
	}

	public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
	{
		Iniciada("AS_RowRequest", ProviderName);
		return Row;
	}

	public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
	{
		Iniciada("AS_Execute", ProviderName);
		OwnerData = CommandText;
	}

	public int Generic(object[] pDataIN, out object[] pDataOUT)
	{
		Iniciada("Generic", usuario);
		pDataOUT = pDataIN;
		return pDataIN.Length;
	}

	public DateTime BuscarFechaServidor()
	{
		Iniciada("BuscarFechaServidor", usuario);
		return DateTime.Now;
	}

	public void ActualizarSalidas(string pStCodProg)
	{
		Iniciada("ActualizarSalidas", usuario);
	}

	public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
	{
		Iniciada("BuscarPathProgramaArreglo", pStCodUsua);
		pDataOUT = pArrPrograma;
	}

	public int GenerarRMT(object[] pDataIN)
	{
		Iniciada("GenerarRMT", usuario);
		return pDataIN.Length;
	}

	public void AsignaEmpresa(object[] pDataIN)
	{
		Iniciada("AsignaEmpresa", usuario);
	}

	public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
	{
		Iniciada("EjecutarSQL", usuario);
		pDataOUT = pDataIN;
		pStError = "";
		return 0;
	}
}
