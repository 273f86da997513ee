/* Stand-in for CALLAREL_DotNetAPI.dll, the host platform's C library that PlatformInvoke calls. It talks
   to no platform: it keeps the state that the calls imply, answers 0 for success, and answers 2 with a
   last-error text for a call out of order. Built with gcc as libCALLAREL_DotNetAPI.so by src's project;
   Mono finds it beside the library under the DllImport name CALLAREL_DotNetAPI.dll. */
#include <stdint.h>

static int initialized, loaded, connected, session;
static int32_t lastErrorValue;
static const char *lastErrorInfo = "";

static int32_t succeed(void)
{
    lastErrorValue = 0;
    lastErrorInfo = "";
    return 0;
}

static int32_t refuse(const char *error)
{
    lastErrorValue = 2;
    lastErrorInfo = error;
    return 2;
}

int32_t StateManager_GetLastErrorValue(void) { return lastErrorValue; }

void StateManager_GetLastErrorInfo(const char **info) { *info = lastErrorInfo; }

int32_t _Application_Initialize(const char *appName, int64_t port)
{
    if (initialized) return refuse("Application is already initialized");
    initialized = 1;
    return succeed();
}

int32_t _Application_Finalize(void)
{
    if (!initialized) return refuse("Application is not initialized");
    initialized = loaded = connected = session = 0;
    return succeed();
}

int32_t _Application_Load(void)
{
    if (!initialized) return refuse("Application is not initialized");
    if (loaded) return refuse("Application is already loaded");
    loaded = 1;
    return succeed();
}

int32_t _Application_Unload(void)
{
    if (!loaded) return refuse("Application is not loaded");
    loaded = 0;
    return succeed();
}

int32_t _ClientConnection_Open(const char *hostName, const char *protocol, int32_t port)
{
    if (!initialized) return refuse("Application is not initialized");
    if (connected) return refuse("Client connection is already open");
    connected = 1;
    return succeed();
}

int32_t _ClientConnection_Close(void)
{
    if (!connected) return refuse("Client connection is not open");
    connected = session = 0;
    return succeed();
}

int32_t _UserSession_Start(const char *userName, const char *password)
{
    if (!connected) return refuse("Client connection is not open");
    if (session) return refuse("User session is already started");
    session = 1;
    return succeed();
}

int32_t _UserSession_End(void)
{
    if (!session) return refuse("User session is not started");
    session = 0;
    return succeed();
}

int32_t RPC_ExternalLinkWrite(const char *tableID, int32_t reloadRam, const char *sql)
{
    if (!session) return refuse("User session is not started");
    return succeed();
}
