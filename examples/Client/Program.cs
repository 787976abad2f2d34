// Hace la parte del cliente Delphi/Midas: Client.exe HOST:PUERTO SERVICIO USUARIO
using System;
using Kactus.Gateway;

class Program {
	static void Main(string[] args)
	{
		// Main reads args[0], args[1] and args[2] without checking how many were given.
		ComAppServer server = new ComAppServer();
		server.Set_Appserver(args[0], args[1]);
		object dataOUT;
		string txtError;
		int resultado = server.ProgramLogin(new object[] { args[2] }, out dataOUT, out txtError);
		Console.WriteLine("ProgramLogin: " + resultado + " " + txtError);
		// A result of 0 means the stub accepted the user. Without that, the calls below would fail
		// with "Sesión no iniciada".
		if (resultado == 0) {
			Console.WriteLine("BuscarFechaServidor: " + server.BuscarFechaServidor());
			Console.WriteLine("AS_GetProviderNames: " + server.AS_GetProviderNames());
		}
		server.Dispose();
	}
}
