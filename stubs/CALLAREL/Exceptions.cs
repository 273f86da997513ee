// Stand-in for the maker's Talrilia.CALLAREL_Operations.Exceptions: the exception types that the back end throws.
using System;

namespace Talrilia.CALLAREL_Operations.Exceptions
{
	/// <summary>
	/// Exception raised by Solnovan code, with an optional value and the stack trace text of the thrower.
	/// </summary>
	public class SolnovanException : Exception
	{
		protected readonly object _value;
		protected readonly string _stackTraceText;

		public SolnovanException(string message, string stackTrace) : this(message, (object)null, stackTrace) {}

		public SolnovanException(string message, object value, string stackTrace) : base(message)
		{
			_value = value;
			_stackTraceText = stackTrace;
		}

		public SolnovanException(string message, Exception innerException) : base(message, innerException) {}

		public SolnovanException(string message, string text, Exception innerException) : base(message, innerException)
		{
			_value = text;
		}

		public SolnovanException(string message, Exception innerException, string stackTrace) : base(message, innerException)
		{
			_stackTraceText = stackTrace;
		}
	}

	/// <summary>
	/// Exception raised for a parameter whose value is not accepted.
	/// </summary>
	public class SolnovanInvalidParameterException : SolnovanException
	{
		public SolnovanInvalidParameterException(string name, object value, string stackTrace)
			: base("Invalid parameter: " + name, value, stackTrace) {}
	}
}
