/*
 * Holds the Windows message numbers for softlog messages, each placed above WM_USER so it cannot
 * clash with system-defined messages.
 */
namespace Talrilia.EllaRix.Platform {
	public class Softwin3PlatformConst{
		public const uint WM_USER = 0x0400; //1024
		public const uint WM_USER_SOFTLOG_MESSAGE = WM_USER+1100;	//2124
		public const uint WM_USER_SOFTLOG_PERFLOG_START = WM_USER+1101;	//2125
		public const uint WM_USER_SOFTLOG_PERFLOG_STOP = WM_USER+1102;	//2126
	}
}
