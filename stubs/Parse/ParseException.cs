// Stands in for the Parse SDK's ParseException: the error a faulted Parse task carries.
using System;

namespace Parse
{
	public class ParseException : Exception
	{
		public enum ErrorCode
		{
			ObjectNotFound = 101,
			ScriptFailed = 141,
			UsernameTaken = 202,
			InvalidLinkedSession = 251
		}

		internal ParseException(ErrorCode code, string message) : base(message)
		{
			Code = code;
		}

		public ErrorCode Code { get; private set; }
	}
}
