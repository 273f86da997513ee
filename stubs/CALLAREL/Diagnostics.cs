// Stand-in for the maker's Talrilia.CALLAREL_Operations.Diagnostics: developer trace and diagnostics base.
using System.Diagnostics;

namespace Talrilia.CALLAREL_Operations.Diagnostics
{
	/// <summary>
	/// Base of the diagnostic information that objects hand out.
	/// </summary>
	public abstract class ObjectDiagnostics
	{
	}

	/// <summary>
	/// Writes developer notifications to the trace listeners when enabled.
	/// </summary>
	public static class DeveloperTrace
	{
		private static bool _enableTraceNotifications;

		public static bool EnableTraceNotifications
		{
			get { return _enableTraceNotifications; }
			set { _enableTraceNotifications = value; }
		}

		public static void TraceNotification(string message, object data)
		{
			if (_enableTraceNotifications)
				Trace.WriteLine(data == null ? message : message + ": " + data);
		}
	}
}
