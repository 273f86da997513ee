/*
 * Exposes the functions of the native CALLAREL_DotNetAPI.dll as static methods. Each method writes
 * a trace note, calls the matching import, wraps any exception from that call in a
 * SolnovanException, and returns the raw int status. Application_Initialize and
 * Application_Finalize also keep a static flag that tracks whether the native application is up.
 * Initialize refuses to run while the flag is set, and Finalize clears it. A single static
 * instance, created with the type, calls Application_Finalize from Dispose or its finalizer while
 * the flag is set.
 */
using System;
using System.Runtime.InteropServices;

using Talrilia.CALLAREL_Database;
using Talrilia.CALLAREL_Operations.Diagnostics;
using Talrilia.CALLAREL_Operations.Exceptions;

namespace Talrilia.EllaRix.Marshaling
{
    /// <summary>
    /// This class is used to provide access to the Platform .Net API using calls (P/Invokes)
    /// to the C DLL CALLAREL_DotNetAPI.dll
    /// </summary>
    public class PlatformInvoke : IDisposable
    {
        #region Fields

        /// <summary>
        /// Created when the type is first used. If it is never disposed, its finalizer runs
        /// Dispose(false), which still calls the native _Application_Finalize if initialized.
        /// </summary>
        protected static PlatformInvoke GlobalInstance = new PlatformInvoke();
        /// <summary>
        /// Shared by every instance and static method. Application_Initialize sets it for any
        /// status other than PINVOKE_RETURN_ERROR, so a status of 1 or an unexpected value such as
        /// 5 also counts as initialized. Application_Finalize clears it under the same test, and
        /// Dispose reads it.
        /// </summary>
        protected static bool _isApplicationInitialized = false;

        #endregion
        #region State Manager P/Invokes

        /// <summary>
        /// The library is loaded by name, from beside this assembly or the search path, on the first
        /// call to any import. The two StateManager imports are called without the try/catch
        /// wrapping used by the other wrappers.
        /// </summary>
        [DllImport("CALLAREL_DotNetAPI.dll", EntryPoint = "StateManager_GetLastErrorValue")]
        private static extern Int32 StateManager_GetLastErrorValue();

        /// <summary>
        /// The native side writes a pointer into the argument, and the public
        /// StateManager_GetLastErrorInfo() reads that pointer as ANSI text.
        /// </summary>
        [DllImport("CALLAREL_DotNetAPI.dll", EntryPoint = "StateManager_GetLastErrorInfo")]
        private static extern void StateManager_GetLastErrorInfo(ref IntPtr lpszValue);

        #endregion

        #region Application P/Invokes

        /// <summary>
        /// No CharSet is given, so the name goes through C#'s default ANSI conversion. The port is
        /// declared 64-bit here, while ClientConnection_Open takes a 32-bit port.
        /// </summary>
        [DllImport("CALLAREL_DotNetAPI.dll", EntryPoint = "_Application_Initialize")]
        private static extern Int32 _Application_Initialize(string lpszAppName, Int64 nPort);

        /// <summary>
        /// Takes no arguments and returns one of the status codes below, like the other application
        /// imports.
        /// </summary>
        [DllImport("CALLAREL_DotNetAPI.dll", EntryPoint = "_Application_Finalize")]
        private static extern Int32 _Application_Finalize();

        [DllImport("CALLAREL_DotNetAPI.dll", EntryPoint = "_Application_Load")]
        private static extern Int32 _Application_Load();

        [DllImport("CALLAREL_DotNetAPI.dll", EntryPoint = "_Application_Unload")]
        private static extern Int32 _Application_Unload();

        #endregion

        #region Client Connection P/Invokes

        /// <summary>
        /// With CharSet.Ansi, each string is converted to the system ANSI code page before the
        /// call, so characters outside that page may not survive.
        /// </summary>
        [DllImport("CALLAREL_DotNetAPI.dll", EntryPoint = "_ClientConnection_Open", CharSet = CharSet.Ansi)]
        private static extern Int32 _ClientConnection_Open(string lpszHostName, string lpszProtocol, Int32 nPort);

        /// <summary>
        /// Declared as int, which is the same type as Int32 in the other imports.
        /// </summary>
        [DllImport("CALLAREL_DotNetAPI.dll", EntryPoint = "_ClientConnection_Close")]
        private static extern int _ClientConnection_Close();
        #endregion

        #region User Session P/Invokes
        /// <summary>
        /// Both strings go through the same ANSI conversion as the connection host name and
        /// protocol.
        /// </summary>
        [DllImport("CALLAREL_DotNetAPI.dll", EntryPoint = "_UserSession_Start", CharSet = CharSet.Ansi)]
        private static extern Int32 _UserSession_Start(string lpszUserName, string lpszPassword);

        /// <summary>
        /// Takes no arguments, like _ClientConnection_Close.
        /// </summary>
        [DllImport("CALLAREL_DotNetAPI.dll", EntryPoint = "_UserSession_End")]
        private static extern int _UserSession_End();

        #endregion

        #region External Linking P/Invokes

        /// <summary>
        /// Public and called directly with no wrapper, so callers get the raw status without a
        /// trace note or exception wrapping. The bool is marshaled by default as a 4-byte Win32
        /// BOOL.
        /// </summary>
        [DllImport("CALLAREL_DotNetAPI.dll", EntryPoint = "RPC_ExternalLinkWrite", CharSet = CharSet.Ansi)]
        public static extern Int32 RPC_ExternalLinkWrite(string lpszTableID, bool bReloadRam, string lpszSQL);
        #endregion

        #region Success/Error/Exception return values

        /// <summary>
        /// These three codes are the statuses the wrappers compare against.
        /// HandlePlatformInvokeReturnValue treats any other value as corrupted.
        /// </summary>
        public const int PINVOKE_RETURN_SUCCESS = 0;
        public const int PINVOKE_RETURN_SUCCESS_WITH_MESSAGE = 1;
        public const int PINVOKE_RETURN_ERROR = 2;

        #endregion

        #region Constructors and finalizers

        /// <summary>
        /// Because the constructor is protected, instances come only from the GlobalInstance field
        /// or from subclasses.
        /// </summary>
        protected PlatformInvoke()
        {
        }

        public void Dispose() 
        {
          // Dispose(true) and the finalizer's Dispose(false) run the same body.
          Dispose(true);
          // Suppressing the finalizer stops a second Dispose(false) on this instance after an
          // explicit Dispose.
          System.GC.SuppressFinalize(this);
        } 
 
        /// <summary>
        /// Both the dispose path and the finalizer path call Application_Finalize, whatever the
        /// value of disposing, once the application is initialized.
        /// </summary>
        protected virtual void Dispose(bool disposing) 
        {
            // The flag is static, so disposing any instance shuts down the one shared native
            // application, not state owned by that instance.
            if (_isApplicationInitialized)
                Application_Finalize();
        }

        /// <summary>
        /// Only SolnovanException is caught, which is the type Application_Finalize throws when its
        /// import call fails.
        /// </summary>
        ~PlatformInvoke()
        {
            // An exception on the finalizer thread would end the process
            try { Dispose(false); }
            catch (SolnovanException) { }
        }

        #endregion

        /// <summary>
        /// Read-only view of the shared flag, so callers can check it before calling
        /// Application_Initialize.
        /// </summary>
        public static bool IsApplicationInitialized
        {
            get { return _isApplicationInitialized; }
        }


        #region Error handling

        /// <summary>
        /// Turns a status into control flow. A 0 returns normally. A 1 throws even though the call
        /// succeeded. A 2 throws "Function failed". Any other value, for example 7, throws "Invalid
        /// P/Invoke return value".
        /// </summary>
        protected void HandlePlatformInvokeReturnValue(int returnValue)
        {
            string lastErrorMessage = string.Empty;
            string lastErrorStackTrace = string.Empty;

            if (returnValue == PINVOKE_RETURN_SUCCESS)
            {
                // Execution succeeded
            }
            else if (returnValue == PINVOKE_RETURN_SUCCESS_WITH_MESSAGE)
            {
                // Execution succeeded, but message waiting
                throw new SolnovanException("Function successful, with a message", 0, Environment.StackTrace);
 		    }
            else
            {
                if (returnValue == PINVOKE_RETURN_ERROR)
                {
                    // Execution failed
                    throw new SolnovanException("Function failed", Environment.StackTrace);
                }
                else
                {
                    // Corrupted return value from function call
                    throw new SolnovanException("Invalid P/Invoke return value", Environment.StackTrace);
                }
            }
        }

        #endregion

        #region State Manager

        /// <summary>
        /// Reads the native last-error text. The pointer starts at zero, and if the native side
        /// leaves it at zero, Marshal.PtrToStringAnsi returns null rather than an empty string.
        /// </summary>
        public static string StateManager_GetLastErrorInfo()
        {
            ///*** external.DLL function without return value (void *)
            ///*** Cannot use DotNet System String variable as parameter
            ///*** Just pass a nothing Pointer to module and deal with Pointer in .NET using
            ///*** Runtime.InteropServices.Marshal.PtrToStringAnsi()
            IntPtr pv = IntPtr.Zero;
            StateManager_GetLastErrorInfo(ref pv);
            // Copies the native characters into a managed string. The native buffer is not
            // released here.
            return Marshal.PtrToStringAnsi(pv);
        }
 
        #endregion

        #region Application

        /// <summary>
        /// Returns the raw status and does not pass it to HandlePlatformInvokeReturnValue, so a
        /// status of 2 comes back as a number, not an exception.
        /// </summary>
        public static int Application_Initialize(string applicationName, long portNumber)
        {

            ///* Check if application already initialized
            if (_isApplicationInitialized)
            {
                // Thrown before any trace or native call, so a second initialize never reaches the
                // library while the flag is set.
                throw new SolnovanException("Platform Application is already initialized!", Environment.StackTrace);
            }
            else
            {
                DeveloperTrace.TraceNotification("Executing PlaformInvoke.Application_Initialize", null);
            
                // This default is never returned, because the catch below rethrows instead of
                // falling through.
                int returnValue = PINVOKE_RETURN_ERROR;

                try
                {
                    returnValue = _Application_Initialize(applicationName, portNumber);
                }
                catch (Exception pInvokeException)
                {
                    // This catches failures of the call itself, such as DllNotFoundException or
                    // EntryPointNotFoundException. The flag stays unchanged in that case.
                    throw new SolnovanException("P/Invoke failed", pInvokeException);
                }

                // The application is initialized on the platform site
                // but we must keep the state of initialization on the client side too.
                if (returnValue != PINVOKE_RETURN_ERROR)
                {
                    // For example, a status of 1 sets the flag to true. A status of 2 leaves it
                    // false, so Application_Initialize may be called again.
                    _isApplicationInitialized = true;
                }

                return returnValue;

            }

        }


        /// <summary>
        /// Reached from Dispose. It clears _isApplicationInitialized.
        /// </summary>
        protected static int Application_Finalize()
        {
            // There is no check of the flag here. Dispose checks it first, but a subclass can call
            // this method directly.
            DeveloperTrace.TraceNotification("Executing PlaformInvoke.Application_Finalize", null);

            int returnValue = PINVOKE_RETURN_ERROR;

            try
            {
                returnValue = _Application_Finalize();
            }
            catch (Exception pInvokeException)
            {
                throw new SolnovanException("Platform invoke failed", pInvokeException);
            }

            if (returnValue != PINVOKE_RETURN_ERROR)
            {
                // On a status of 2 the flag stays set, so a later Dispose or finalizer run will
                // try to finalize again.
                _isApplicationInitialized = false;
            }

            return returnValue;
        }

        /// <summary>
        /// Neither Load nor Unload reads or changes the initialization flag; both only pass the
        /// native status back.
        /// </summary>
        public static int Application_Load()
        {
            DeveloperTrace.TraceNotification("Executing PlaformInvoke.Application_Load", null);

            int returnValue = PINVOKE_RETURN_ERROR;

            try
            {
                returnValue = _Application_Load();
            }
            catch (Exception pInvokeException)
            {
                throw new SolnovanException("Platform invoke failed", pInvokeException);
            }

            return returnValue;

        }

        /// <summary>
        /// Follows the same trace, call and wrap steps as Application_Load.
        /// </summary>
        public static int Application_Unload()
        {
            DeveloperTrace.TraceNotification("Executing PlaformInvoke.Application_Unload", null);

            int returnValue = PINVOKE_RETURN_ERROR;

            try
            {
                returnValue = _Application_Unload();
            }
            catch (Exception pInvokeException)
            {
                throw new SolnovanException("Platform invoke failed", pInvokeException);
            }

            return returnValue;

        }
        #endregion

        #region Client connection

        /// <summary>
        /// The port is passed as a 32-bit value, and the status comes back unchanged. No
        /// client-side connection state is recorded.
        /// </summary>
        public static int ClientConnection_Open(string hostName, string protocol, int port)
        {
            DeveloperTrace.TraceNotification("Executing PlaformInvoke.ClientConnection_Open", null);

            int returnValue = PINVOKE_RETURN_ERROR;

            try
            {
                returnValue = _ClientConnection_Open(hostName, protocol, port);
            }
            catch (Exception pInvokeException)
            {
                throw new SolnovanException("Platform invoke failed", pInvokeException);
            }

            return returnValue;
        }

        /// <summary>
        /// Returns the native status with no check that a connection was opened first.
        /// </summary>
        public static int ClientConnection_Close()
        {
            DeveloperTrace.TraceNotification("Executing PlaformInvoke.ClientConnection_Close", null);

            int returnValue = PINVOKE_RETURN_ERROR;

            try
            {
                returnValue = _ClientConnection_Close();
            }
            catch (Exception pInvokeException)
            {
                throw new SolnovanException("Platform invoke failed", pInvokeException);
            }

            return returnValue;
        }

        #endregion

        #region User session

        /// <summary>
        /// Returns the native status unchanged. No session state is kept on the managed side.
        /// </summary>
        public static int UserSession_Start(string userName, string password)
        {
            DeveloperTrace.TraceNotification("Executing PlaformInvoke.UserSession_Start", null);

            int returnValue = PINVOKE_RETURN_ERROR;

            try
            {
                returnValue = _UserSession_Start(userName, password);
            }
            catch (Exception pInvokeException)
            {
                throw new SolnovanException("Platform invoke failed", pInvokeException);
            }

            return returnValue;

        }

        /// <summary>
        /// Like UserSession_Start, it does not check whether a session is running before calling
        /// the library.
        /// </summary>
        public static int UserSession_End()
        {
            DeveloperTrace.TraceNotification("Executing PlaformInvoke.UserSession_End", null);

            int returnValue = PINVOKE_RETURN_ERROR;

            try
            {
                returnValue = _UserSession_End();
            }
            catch (Exception pInvokeException)
            {
                throw new SolnovanException("Platform invoke failed", pInvokeException);
            }

            return returnValue;
        }

        #endregion
    }
}
