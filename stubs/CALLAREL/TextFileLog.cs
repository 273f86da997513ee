// Stand-in for the maker's Talrilia.CALLAREL_Operations.Logging: a text file log.
using System;
using System.IO;

namespace Talrilia.CALLAREL_Operations.Logging
{
	/// <summary>
	/// Appends time-stamped lines to a file while logging is started with a path; with an empty path nothing is written.
	/// </summary>
	public class TextFileLog
	{
		private readonly object _mutex = new object();
		private string _filePath = "";

		public void StartLogging(string filePath, bool logStatus)
		{
			lock (_mutex)
				_filePath = filePath ?? "";
			if (logStatus)
				LogText("Logging started");
		}

		public void StopLogging(bool logStatus)
		{
			if (logStatus)
				LogText("Logging stopped");
			lock (_mutex)
				_filePath = "";
		}

		public void LogText(string text)
		{
			lock (_mutex)
			{
				if (_filePath.Length > 0)
					File.AppendAllText(_filePath, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff ") + text + Environment.NewLine);
			}
		}
	}
}
