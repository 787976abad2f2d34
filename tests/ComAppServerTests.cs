/*
 * Tests ComAppServer against the AppServer stub, hosted in this process on port 18731. xUnit
 * builds a new instance for each test, so each test gets a fresh host and gateway, and Dispose
 * tears them down. The stub rejects every call except ProgramLogin until a user is set, so most
 * tests log in first. The stub keeps stored packets in a static dictionary for the whole process,
 * so the tests use distinct provider names.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.ServiceModel;
using Kactus.Gateway;
using Xunit;

public class ComAppServerTests : IDisposable {
	const int Puerto = 18731;
	/// <summary>
	/// Field initializers run before the constructor body, so the host is already listening when
	/// Set_Appserver points the gateway at it.
	/// </summary>
	ServiceHost host = AppServer.Open(Puerto);
	ComAppServer server = new ComAppServer();

	public ComAppServerTests()
	{
		server.Set_Appserver("localhost:" + Puerto, "KGnRepfrWCF");
	}

	public void Dispose()
	{
		server.Dispose();
		// Dispose_LlamadaPosterior_Lanza has already disposed server once, so a second Dispose
		// here must not throw.
		host.Abort();
	}

	int Login(string usuario, out object dataOUT, out string txtError)
	{
		return server.ProgramLogin(new object[] { usuario }, out dataOUT, out txtError);
	}

	void Login()
	{
		object dataOUT;
		string txtError;
		Assert.Equal(0, Login("usuario", out dataOUT, out txtError));
	}

	[Fact]
	public void Login_AceptaUsuarioYRechazaVacio()
	{
		object dataOUT;
		string txtError;
		// The stub returns 1 for an empty user and leaves the session without a user.
		Assert.Equal(1, Login("", out dataOUT, out txtError));
		Assert.Equal("Usuario requerido", txtError);
		Assert.Equal(0, Login("usuario", out dataOUT, out txtError));
		Assert.Equal(new object[] { "usuario" }, (object[])dataOUT);
	}

	[Fact]
	public void DatosDelProveedor_ApplyUpdatesGetRecordsYNombres()
	{
		Login();
		byte[] paquete = { 1, 2, 3 };
		int errores;
		object ownerData = "";
		// The stub returns null here, and the gateway is expected to hand back DBNull.Value
		// instead.
		Assert.Equal(DBNull.Value, server.AS_ApplyUpdates("prvEmpleados", paquete, 0, out errores, ref ownerData));
		Assert.Equal(0, errores);
		int recsOut;
		object parametros = DBNull.Value;
		// The stub reports RecsOut as 1 for any stored packet and 0 when none is stored.
		Assert.Equal(paquete, server.AS_GetRecords("prvEmpleados", -1, out recsOut, 0, null, ref parametros, ref ownerData));
		Assert.Equal(1, recsOut);
		Assert.Contains("prvEmpleados", (string)server.AS_GetProviderNames());
	}

	[Fact]
	public void OtrasLlamadasMidas()
	{
		Login();
		object ownerData = "dueño";
		Assert.Equal("dueño", server.AS_GetParams("prv", ref ownerData));
		Assert.Equal("fila", server.AS_RowRequest("prv", "fila", 0, ref ownerData));
		// The stub returns Data.Length, so the single DBNull.Value must reach it as a one-element
		// array.
		Assert.Equal(1, server.AS_DataRequest("prv", DBNull.Value));
		object parametros = "";
		server.AS_Execute("prv", "UPDATE x", ref parametros, ref ownerData);
		// The stub writes CommandText into OwnerData, and the ref argument carries it back.
		Assert.Equal("UPDATE x", ownerData);
	}

	[Fact]
	public void LlamadasKactus()
	{
		Login();
		object dataOUT;
		Assert.Equal(2, server.Generic(new object[] { "a", "b" }, out dataOUT));
		Assert.Equal(new object[] { "a", "b" }, (object[])dataOUT);
		Assert.Equal(DateTime.Now.Date, server.BuscarFechaServidor().Date);
		server.ActualizarSalidas("PRG01");
		server.BuscarPathProgramaArreglo(new object[] { "PRG01" }, "", "U", "usuario", out dataOUT);
		Assert.Equal(new object[] { "PRG01" }, (object[])dataOUT);
		Assert.Equal(3, server.GenerarRMT(new object[] { 1, 2, 3 }));
		server.AsignaEmpresa(new object[] { "EMP" });
		string error;
		Assert.Equal(0, server.EjecutarSQL(new object[] { "SELECT 1" }, out dataOUT, out error));
		Assert.Equal(new object[] { "SELECT 1" }, (object[])dataOUT);
		Assert.Equal("", error);
	}

	[Fact]
	public void LlamadaSinLogin_LanzaElMensajeDelServidor()
	{
		// There is no login, so the stub throws a FaultException. The gateway must rethrow it as a
		// COMException with the same message.
		COMException ex = Assert.Throws<COMException>(() => server.BuscarFechaServidor());
		Assert.Equal("Sesión no iniciada", ex.Message);
	}

	[Fact]
	public void Reconexion_AbreOtraSesionYVuelveAIngresar()
	{
		Login();
		// The restart drops the session, and the new service instance has no user. The call below
		// succeeds only if the gateway logs in again with the user it kept; prvNinguno was never
		// stored, so 0 records come back.
		host.Close();
		host = AppServer.Open(Puerto);
		int recsOut;
		object parametros = DBNull.Value, ownerData = "";
		server.AS_GetRecords("prvNinguno", -1, out recsOut, 0, null, ref parametros, ref ownerData);
		Assert.Equal(0, recsOut);
		host.Close();
		host = AppServer.Open(Puerto);
		object dataOUT;
		string error;
		Assert.Equal(0, server.EjecutarSQL(new object[] { "SELECT 1" }, out dataOUT, out error));
	}

	[Fact]
	public void Reconexion_LoginRechazado_LanzaElError()
	{
		object dataOUT;
		string txtError;
		// Only ProgramLogin yields "Usuario requerido", so after the restart the gateway must
		// resend the empty user and raise that error.
		Login("", out dataOUT, out txtError);
		host.Close();
		host = AppServer.Open(Puerto);
		object parametros = DBNull.Value, ownerData = "";
		int recsOut;
		COMException ex = Assert.Throws<COMException>(() => server.AS_GetRecords("prv", -1, out recsOut, 0, null, ref parametros, ref ownerData));
		Assert.Equal("Usuario requerido", ex.Message);
	}

	[Fact]
	public void TiempoAgotadoTrasActualizar_NoRepiteLaActualizacion()
	{
		Login();
		// The stub clears the static Demora with Interlocked.Exchange, so only the next update
		// waits 3 seconds.
		AppServerService.Demora = 3000;
		((IContextChannel)typeof(ComAppServer).GetField("com", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(server)).OperationTimeout = TimeSpan.FromSeconds(1);
		int errores, recsOut;
		object ownerData = "", parametros = DBNull.Value;
		// The stub stores the delta before sleeping, so the update is already applied when the
		// client times out.
		Assert.Throws<COMException>(() => server.AS_ApplyUpdates("prvTardio", new byte[] { 1 }, 0, out errores, ref ownerData));
		Assert.Equal(new byte[] { 1 }, server.AS_GetRecords("prvTardio", -1, out recsOut, 0, null, ref parametros, ref ownerData));
	}

	[Fact]
	public void Dispose_LlamadaPosterior_Lanza()
	{
		Login();
		server.Dispose();
		Assert.Throws<COMException>(() => server.BuscarFechaServidor());
	}
}
