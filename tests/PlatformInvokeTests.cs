/*
 * One test walks the static PlatformInvoke calls through their needed order: initialize, load,
 * open the client connection, start a user session, write, then end, close and unload. A call out
 * of order returns 2 and leaves its reason in the last error text; a successful call returns 0,
 * and a successful write is followed by an empty error text. Disposing the global instance at the
 * end makes load fail again.
 */
using Talrilia.CALLAREL_Operations.Exceptions;
using Talrilia.EllaRix.Marshaling;
using Xunit;

namespace Talrilia.EllaRix.Tests
{
	public class PlatformInvokeTests
	{
		/// <summary>
		/// The subclass lets the test reach GlobalInstance from inside a derived class so it can
		/// dispose it.
		/// </summary>
		private class Platform : PlatformInvoke
		{
			internal static void DisposeGlobalInstance()
			{
				GlobalInstance.Dispose();
			}
		}

		[Fact]
		public void PlatformCallsAnswerInOrderAndRefuseACallOutOfOrder()
		{
			// Opening a connection before initialization returns 2 with the reason below.
			Assert.Equal(2, PlatformInvoke.ClientConnection_Open("localhost", "TCPIP", 2555));
			Assert.Equal("Application is not initialized", PlatformInvoke.StateManager_GetLastErrorInfo());
			Assert.Equal(0, PlatformInvoke.Application_Initialize("EllaRix", 2555));
			Assert.True(PlatformInvoke.IsApplicationInitialized);
			// A second initialization throws instead of returning a code.
			SolnovanException e = Assert.Throws<SolnovanException>(() => PlatformInvoke.Application_Initialize("EllaRix", 2555));
			Assert.Equal("Platform Application is already initialized!", e.Message);

			Assert.Equal(0, PlatformInvoke.Application_Load());
			Assert.Equal(0, PlatformInvoke.ClientConnection_Open("localhost", "TCPIP", 2555));
			// Writing before a user session starts returns 2.
			Assert.Equal(2, PlatformInvoke.RPC_ExternalLinkWrite("T1", true, "DELETE FROM STATIONS"));
			Assert.Equal("User session is not started", PlatformInvoke.StateManager_GetLastErrorInfo());
			Assert.Equal(0, PlatformInvoke.UserSession_Start("ann", "secret"));
			Assert.Equal(0, PlatformInvoke.RPC_ExternalLinkWrite("T1", true, "DELETE FROM STATIONS"));
			Assert.Equal("", PlatformInvoke.StateManager_GetLastErrorInfo());
			Assert.Equal(0, PlatformInvoke.UserSession_End());
			Assert.Equal(0, PlatformInvoke.ClientConnection_Close());
			Assert.Equal(0, PlatformInvoke.Application_Unload());

			// After disposal the earlier initialization no longer holds, so load returns 2.
			Platform.DisposeGlobalInstance();
			Assert.Equal(2, PlatformInvoke.Application_Load());
		}
	}
}
