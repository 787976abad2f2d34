/*
 * Forwards calls from COM clients to a WCF service channel and turns service failures into
 * COMException for the COM side. Set_Appserver must run first: it builds the channel and saves the
 * server and service names. ProgramLogin saves its input so that InicializaServer can rebuild the
 * channel and replay the login. Some methods react to a CommunicationException, and a few also to
 * a TimeoutException, by calling InicializaServer and retrying the call once. The other methods
 * only wrap the error. Dispose closes the channel, or aborts it when it is faulted.
 */
using System;
using System.Runtime.InteropServices;

namespace Kactus.Gateway {
	/// <summary>
	/// The GUID and ProgId register the class with COM. AutoDual exposes every public member
	/// through a dual class interface, so both early-bound and late-bound clients can call them.
	/// </summary>
	[Guid("A78D16A1-AEE9-43C9-85EE-37B337B03B19")]
	[ProgId("KGnRepfrBD.KGnRepfr")]
	[ClassInterface(ClassInterfaceType.AutoDual)]
	[ComVisible(true)]
	public class ComAppServer : Kactus.Gateway.IComAppServer, Midas.IAppServer, IDisposable {
		/// <summary>
		/// A CommunicationException triggers one reconnect and one retry. An exception raised
		/// inside a catch block is not caught by the sibling handlers, so a failure during that
		/// retry reaches the caller unwrapped. A TimeoutException reconnects but still throws, so
		/// the client must repeat the call itself.
		/// </summary>
		public object AS_ApplyUpdates(String ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
		{
			object _RetorValue;
			try {
				_RetorValue = com.AS_ApplyUpdates(ProviderName,Delta,MaxErrors,out ErrorCount,ref OwnerData);
				// A null result becomes DBNull.Value, which marshals to a variant Null rather than
				// Empty.
				return (_RetorValue == null) ? System.DBNull.Value : _RetorValue;
			}
			catch( System.ServiceModel.FaultException fex ) {
				throw new System.Runtime.InteropServices.COMException( fex.Message );
			}
			catch ( System.ServiceModel.CommunicationException cex ) {
				// Rebuilds the channel and replays the saved login. If that login reports failure,
				// the COMException it throws escapes from here.
				InicializaServer();
				_RetorValue = com.AS_ApplyUpdates(ProviderName,Delta,MaxErrors,out ErrorCount,ref OwnerData);
				return (_RetorValue == null) ? System.DBNull.Value : _RetorValue;
			}
			catch ( System.TimeoutException tex ) {
				InicializaServer();
				throw new System.Runtime.InteropServices.COMException( tex.GetType().FullName + MensajeInactividad );
			}
			catch ( System.Exception ex ) {
				throw new System.Runtime.InteropServices.COMException( ex.GetType().FullName + ex.Message );
			}
		}
		public object AS_GetRecords( String ProviderName, int Count, out int RecsOut, int Options, String CommandText, ref object Params, ref object OwnerData)
		{
			// Normalises the COM inputs before the call. A null CommandText becomes "". DBNull
			// Params becomes "" and is then wrapped, giving { "" }. A scalar such as 5 is wrapped
			// as { 5 }, and an array is passed through as it is.
			if (CommandText == null)
				CommandText = "";
			if (Params is DBNull)
				Params = "";
			object[] Param = Params is object[] && !(Params is DBNull)
				? (object[])Params
				: new object[] { Params };
			object _RetorValue;
			try {
				_RetorValue = com.AS_GetRecords(ProviderName,Count,out RecsOut,Options,CommandText,ref Param,ref OwnerData);
				// Params is reset to "" after the call. The values the service wrote back into
				// Param are not copied to the caller.
				Params = "";
				return _RetorValue;
			}
			catch( System.ServiceModel.FaultException fex ) {
				throw new System.Runtime.InteropServices.COMException( fex.Message );
			}
			catch ( System.ServiceModel.CommunicationException cex ) {
				// Unlike the other methods, this one retries once after a timeout as well as after
				// a communication error.
				InicializaServer();
				_RetorValue = com.AS_GetRecords(ProviderName,Count,out RecsOut,Options,CommandText,ref Param,ref OwnerData);
				Params = "";
				return _RetorValue;
			}
			catch ( System.TimeoutException tex ) {
				InicializaServer();
				_RetorValue = com.AS_GetRecords(ProviderName,Count,out RecsOut,Options,CommandText,ref Param,ref OwnerData);
				Params = "";
				return _RetorValue;
			}
			catch ( System.Exception ex ) {
				throw new System.Runtime.InteropServices.COMException( ex.GetType().FullName + ex.Message );
			}
		}
		
		public object AS_DataRequest(String ProviderName, object Data)
		{
			object[] Param;

			// This cast runs outside the try. A non-array Data therefore raises
			// InvalidCastException directly instead of a COMException. DBNull Data is sent as { ""
			// }.
			Param = !(Data is DBNull) ? (object[])Data: new object[] { "" };

			try {
				return (com.AS_DataRequest(ProviderName, Param));
			}
			catch( System.ServiceModel.FaultException fex ) {
				throw new System.Runtime.InteropServices.COMException( fex.Message );
			}
			catch ( System.ServiceModel.CommunicationException cex ) {
				InicializaServer();
				return (com.AS_DataRequest(ProviderName, Param));
			}
			catch ( System.TimeoutException tex ) {
				throw new System.Runtime.InteropServices.COMException( tex.GetType().FullName + MensajeInactividad );
			}
			catch ( System.Exception ex ) {
				throw new System.Runtime.InteropServices.COMException( ex.GetType().FullName + ex.Message );
			}
		}
		
		public object AS_GetProviderNames()
		{
			try {
				return (com.AS_GetProviderNames());
			}
			catch( System.ServiceModel.FaultException fex ) {
				throw new System.Runtime.InteropServices.COMException( fex.Message );
			}
			catch ( System.ServiceModel.CommunicationException cex ) {
				InicializaServer();
				return (com.AS_GetProviderNames());
			}
			catch ( System.TimeoutException tex ) {
				throw new System.Runtime.InteropServices.COMException( tex.GetType().FullName + MensajeInactividad );
			}
			catch ( System.Exception ex ) {
				throw new System.Runtime.InteropServices.COMException( ex.GetType().FullName + ex.Message );
			}
		}
		
		public object AS_GetParams(String ProviderName, ref object OwnerData)
		{
			try {
				return (com.AS_GetParams(ProviderName,ref OwnerData));
			}
			catch( System.ServiceModel.FaultException fex ) {
				throw new System.Runtime.InteropServices.COMException( fex.Message );
			}
			catch ( System.ServiceModel.CommunicationException cex ) {
				InicializaServer();
				return (com.AS_GetParams(ProviderName,ref OwnerData));
			}
			catch ( System.TimeoutException tex ) {
				throw new System.Runtime.InteropServices.COMException( tex.GetType().FullName + MensajeInactividad );
			}
			catch ( System.Exception ex ) {
				throw new System.Runtime.InteropServices.COMException( ex.GetType().FullName + ex.Message );
			}
		}
		
		public object AS_RowRequest(String ProviderName, object Row, int RequestType, ref object OwnerData)
		{

			try {
				return (com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData));
			}
			catch( System.ServiceModel.FaultException fex ) {
				throw new System.Runtime.InteropServices.COMException( fex.Message );
			}
			catch ( System.ServiceModel.CommunicationException cex ) {
				InicializaServer();
				return (com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData));
			}
			catch ( System.TimeoutException tex ) {
				throw new System.Runtime.InteropServices.COMException( tex.GetType().FullName + MensajeInactividad );
			}
			catch ( System.Exception ex ) {
				throw new System.Runtime.InteropServices.COMException( ex.GetType().FullName + ex.Message );
			}


		}
		
		public void AS_Execute(String ProviderName, String CommandText, ref object Params, ref object OwnerData)
		{
			// No retry happens here. A communication error surfaces as a COMException carrying
			// only its own message.
			try {
				com.AS_Execute(ProviderName,CommandText,ref Params, ref OwnerData);
			}
			catch( System.ServiceModel.FaultException fex ) {
            throw new System.Runtime.InteropServices.COMException( fex.Message );
		  }
		  catch ( System.ServiceModel.CommunicationException cex ) {
			 throw new System.Runtime.InteropServices.COMException( cex.Message );
		  }
			catch ( System.TimeoutException tex ) {
				throw new System.Runtime.InteropServices.COMException( tex.GetType().FullName + MensajeInactividad );
		  }
		  catch ( System.Exception ex ) {
			 throw new System.Runtime.InteropServices.COMException( ex.GetType().FullName + ex.Message );
		  }

		}
		
		/// <summary>
		/// This method returns 0 with error text, instead of throwing, when the link fails or times
		/// out. InicializaServer treats only a result of 1 as a failed login, so these 0 results
		/// let a reconnect return normally. Because this method never calls InicializaServer, a
		/// failing reconnect cannot recurse.
		/// </summary>
		public int ProgramLogin( Object p_data_in, out Object p_data_out, out string p_txtError)
		{
			try {


				// The raw input is saved before the cast and the call, so InicializaServer replays
				// exactly what the client sent, even if this attempt fails.
				g_data_in = p_data_in;
				object[] dataIN = (object[])p_data_in;
				object[] dataOUT;

				int resultado;
				resultado = com.ProgramLogin(dataIN, out dataOUT, out p_txtError);
				p_data_out = dataOUT;

				return resultado;
			}
			catch( System.ServiceModel.FaultException fex ) {
				throw new System.Runtime.InteropServices.COMException( fex.Message );
			}
			catch ( System.ServiceModel.CommunicationException cex ) {
				// p_data_out becomes a boxed 0, not an array, so callers must check the result
				// before reading it.
				p_data_out = 0;
				p_txtError = cex.Message;
				return 0; 
			}
			catch ( System.TimeoutException tex ) {
				p_data_out = 0;
				p_txtError = tex.Message;
				return 0;
			}
			catch ( System.Exception ex ) {
				throw new System.Runtime.InteropServices.COMException( ex.Message );
			}
		}
		
		public int Generic(object pDataIN, out object pDataOUT)
		{
			object[] dataIN;
			// DBNull input is sent as { "" }. Any other non-array value fails the cast outside the
			// try.
			if (pDataIN is DBNull)
			{
				 dataIN = new object[] { "" };
			}
			else
			{
				 dataIN = (object[])pDataIN;
			}
			try {
				object[] dataOUT;
				int resultado;
				resultado = com.Generic(dataIN, out dataOUT);
				pDataOUT = dataOUT;
				return resultado;
			}
			catch( System.ServiceModel.FaultException fex ) {
				throw new System.Runtime.InteropServices.COMException( fex.Message );
			}
			catch ( System.ServiceModel.CommunicationException cex ) {
				throw new System.Runtime.InteropServices.COMException( cex.GetType().FullName + MensajeInactividad );
			}
			catch ( System.TimeoutException tex ) {
				throw new System.Runtime.InteropServices.COMException( tex.GetType().FullName + MensajeInactividad );
			}
			catch ( System.Exception ex ) {
				throw new System.Runtime.InteropServices.COMException( ex.GetType().FullName + ex.Message );
			}
		}
		
		/// <summary>
		/// This method and the four after it never reconnect. Each failure becomes a COMException
		/// made of the exception type name, two spaces and either the inactivity message or the
		/// original message.
		/// </summary>
		public DateTime BuscarFechaServidor()
		{
			try {
				return (com.BuscarFechaServidor());
			}
			catch( System.ServiceModel.FaultException fex ) {
				throw new System.Runtime.InteropServices.COMException( fex.Message );
			}
			catch ( System.ServiceModel.CommunicationException cex ) {
				throw new System.Runtime.InteropServices.COMException( cex.GetType().FullName + "  " + MensajeInactividad );
			}
			catch ( System.TimeoutException tex ) {
				throw new System.Runtime.InteropServices.COMException( tex.GetType().FullName + "  " + MensajeInactividad );
			}
			catch ( System.Exception ex ) {
				throw new System.Runtime.InteropServices.COMException( ex.GetType().FullName + "  " + ex.Message );
			}
		}

		public void ActualizarSalidas(string pStCodProg)
		{
			try {
				com.ActualizarSalidas(pStCodProg);
			}
			catch( System.ServiceModel.FaultException fex ) {
				throw new System.Runtime.InteropServices.COMException( fex.Message );
			}
			catch ( System.ServiceModel.CommunicationException cex ) {
				throw new System.Runtime.InteropServices.COMException( cex.GetType().FullName + "  " + MensajeInactividad );
			}
			catch ( System.TimeoutException tex ) {
				throw new System.Runtime.InteropServices.COMException( tex.GetType().FullName + "  " + MensajeInactividad );
			}
			catch ( System.Exception ex ) {
				throw new System.Runtime.InteropServices.COMException( ex.GetType().FullName + "  " + ex.Message );
			}

		}

		public void BuscarPathProgramaArreglo(Object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
		{
			try {
				// The cast is inside the try, so a non-array argument is reported through the
				// general handler as InvalidCastException.
				object[] dataIN = (object[])pArrPrograma;
				object[] dataOUT;

				com.BuscarPathProgramaArreglo(dataIN, pStParams, pStTipUsua, pStCodUsua, out dataOUT);
				pDataOUT = dataOUT;
			}
			catch( System.ServiceModel.FaultException fex ) {
				throw new System.Runtime.InteropServices.COMException( fex.Message );
			}
			catch ( System.ServiceModel.CommunicationException cex ) {
				throw new System.Runtime.InteropServices.COMException( cex.GetType().FullName + "  " + MensajeInactividad );
			}
			catch ( System.TimeoutException tex ) {
				throw new System.Runtime.InteropServices.COMException( tex.GetType().FullName + "  " + MensajeInactividad );
			}
			catch ( System.Exception ex ) {
				throw new System.Runtime.InteropServices.COMException( ex.GetType().FullName + "  " + ex.Message );
			}
		}

		public int GenerarRMT(Object pDataIN)
		{
			try {
				object[] dataIN = (object[])pDataIN;
				return com.GenerarRMT(dataIN);
			}
			catch( System.ServiceModel.FaultException fex ) {
				throw new System.Runtime.InteropServices.COMException( fex.Message );
			}
			catch ( System.ServiceModel.CommunicationException cex ) {
				throw new System.Runtime.InteropServices.COMException( cex.GetType().FullName + "  " + MensajeInactividad );
			}
			catch ( System.TimeoutException tex ) {
				throw new System.Runtime.InteropServices.COMException( tex.GetType().FullName + "  " + MensajeInactividad );
			}
			catch ( System.Exception ex ) {
				throw new System.Runtime.InteropServices.COMException( ex.GetType().FullName + "  " + ex.Message );
			}
		}

		public void AsignaEmpresa(Object pDataIN)
		{
			try {
				object[] dataIN = (object[])pDataIN;
				com.AsignaEmpresa(dataIN);
			}
			catch( System.ServiceModel.FaultException fex ) {
				throw new System.Runtime.InteropServices.COMException( fex.Message );
			}
			catch ( System.ServiceModel.CommunicationException cex ) {
				throw new System.Runtime.InteropServices.COMException( cex.GetType().FullName + "  " + MensajeInactividad );
			}
			catch ( System.TimeoutException tex ) {
				throw new System.Runtime.InteropServices.COMException( tex.GetType().FullName + "  " + MensajeInactividad );
			}
			catch ( System.Exception ex ) {
				throw new System.Runtime.InteropServices.COMException( ex.GetType().FullName + "  " + ex.Message );
			}
		}

		public int EjecutarSQL(Object pDataIN, out object pDataOUT, out string pStError)
		{
			try {
				object[] dataIN = (object[])pDataIN;
				object[] dataOUT;
				int resultado;
				resultado = com.EjecutarSQL(dataIN, out dataOUT, out pStError);
				pDataOUT = dataOUT;
				return resultado;
			}
			catch( System.ServiceModel.FaultException fex ) {
				throw new System.Runtime.InteropServices.COMException( fex.Message );
			}
			catch ( System.ServiceModel.CommunicationException cex ) {
				// The input is cast again because locals declared in the try block are out of
				// scope in the handlers. Both communication errors and timeouts reconnect and
				// retry once.
				InicializaServer();
				object[] dataIN = (object[])pDataIN;
				object[] dataOUT;
				int resultado;
				resultado = com.EjecutarSQL(dataIN, out dataOUT, out pStError);
				pDataOUT = dataOUT;
				return resultado;
			}
			catch ( System.TimeoutException tex ) {
				InicializaServer();
				object[] dataIN = (object[])pDataIN;
				object[] dataOUT;
				int resultado;
				resultado = com.EjecutarSQL(dataIN, out dataOUT, out pStError);
				pDataOUT = dataOUT;
				return resultado;
			}
			catch ( System.Exception ex ) {
				throw new System.Runtime.InteropServices.COMException( ex.GetType().FullName + "  " + ex.Message );
			}		
		}
		

		/// <summary>
		/// Service channel proxy. It stays null until Set_Appserver runs, and calls made before
		/// that fail with a NullReferenceException that the general handlers wrap.
		/// </summary>
		private Kactus.Gateway.ServiceReference.IAppServerService com;
		/// <summary>
		/// Spanish user-facing text appended to the exception type name. It tells the user that the
		/// idle time was exceeded and asks them to log in again.
		/// </summary>
		string MensajeInactividad = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

		/// <summary>
		/// Login input saved by ProgramLogin for replay. g_data_out and g_Txterror receive the
		/// results of that replayed login.
		/// </summary>
		Object g_data_in;
		Object g_data_out;
		string g_Txterror;

		/// <summary>
		/// Saved by Set_Appserver so InicializaServer can rebuild the same channel.
		/// </summary>
		string g_servidor;
		string g_servicio;

		/// <summary>
		/// COM activation needs a public parameterless constructor. The channel is created later by
		/// Set_Appserver.
		/// </summary>
		public ComAppServer() {
		}

		/// <summary>
		/// Order matters here. The channel is rebuilt first, then the saved login runs on it. A
		/// login result of 1 is turned into a COMException carrying the service's error text.
		/// </summary>
		private void InicializaServer()
		{
			Set_Appserver(g_servidor,g_servicio);
			if(ProgramLogin(g_data_in,out g_data_out, out g_Txterror)==1)
				throw new System.Runtime.InteropServices.COMException( g_Txterror );
		}

		/// <summary>
		/// The names are stored before the channel is built, so a later reconnect targets the same
		/// endpoint. Each call replaces com with the Channel of a new ServiceWrapper.
		/// </summary>
		public void Set_Appserver(string servidor, string servicio) 
		{

			g_servidor= servidor;
			g_servicio= servicio;

			this.com = new KactusDiscovery.ServiceWrapper<Kactus.Gateway.ServiceReference.IAppServerService>(servidor, servicio).Channel;
		}

		#region IDisposable Members
		/// <summary>
		/// A faulted WCF channel cannot be closed gracefully, because Close would throw. Such a
		/// channel is aborted instead.
		/// </summary>
		public void Dispose()
		{
			if (com != null)
			{
				if (((System.ServiceModel.IClientChannel)com).State == System.ServiceModel.CommunicationState.Faulted)
					((System.ServiceModel.IClientChannel)com).Abort();
				else
					((System.ServiceModel.IClientChannel)com).Close();
			}
		}

		#endregion
	}
	/// <summary>
	/// COM-visible interface listing Set_Appserver, the login and the program-specific calls that
	/// ComAppServer implements. The AS_ methods are not part of it.
	/// </summary>
	[Guid("04056FE5-325B-4F01-AAAF-B9E84FEBAAFD")]
	[ComVisible(true)]
	public interface IComAppServer {
		void Set_Appserver(String servidor, String servicio)
		;
		
		int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
		;
		
		int Generic(object pDataIN, out object pDataOUT )
		;
		
		DateTime BuscarFechaServidor()
		;

		void ActualizarSalidas(String pStCodProg)
		;

		void BuscarPathProgramaArreglo(object pArrPrograma, String pStParams, String  pStTipUsua, String pStCodUsua, out object pDataOUT)
		;

		int GenerarRMT(object pDataIN)
		;

		void AsignaEmpresa(object pDataIN)
		;

		int EjecutarSQL(object pDataIN, out object pDataOUT, out String pStError)
		;
	}
}
