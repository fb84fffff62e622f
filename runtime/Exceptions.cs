/*
 * Defines the exceptions of the PCM client: PCMException as the common base, plus four subclasses
 * for empty replies, invalid arguments, socket failures and timeouts. Each class has a
 * message-only constructor and one that wraps an inner exception, so callers can catch every kind
 * through PCMException or one kind alone.
 */
using System;

namespace dortezo.runtime
{
	public class PCMException : Exception
	{
		public PCMException(string a_message) : base(a_message)
		{
		}

		public PCMException(string a_message, Exception anException) : base(a_message, anException)
		{
		}

	}

	/// <summary>
	/// Raised by pcmCsClient.Execute when the worker ends without error but leaves no reply.
	/// </summary>
	public class PCMEmptyResponseException : PCMException
	{
		public PCMEmptyResponseException(string a_message) : base(a_message)
		{
		}

		public PCMEmptyResponseException(string a_message, Exception anException) : base (a_message, anException)
		{
		}
	}
	//  PCMEmptyResponseException

	public class PCMInvalidArgumentException : PCMException
	{
		public PCMInvalidArgumentException(string a_message) : base(a_message)
		{
		}

		public PCMInvalidArgumentException(string a_message, Exception anException) : base (a_message, anException)
		{
		}
	}
	//   PCMInvalidArgumentException

	public class PCMInvalidSocketException : PCMException
	{
		public PCMInvalidSocketException(string a_message) : base(a_message)
		{
		}

		public PCMInvalidSocketException(string a_message, Exception anException) : base (a_message, anException)
		{
		}

	}
	//  PCMInvalidSocketException

	public class PCMTimeoutException : PCMException
	{
		public PCMTimeoutException(string a_message) : base(a_message)
		{
		}

		public PCMTimeoutException(string a_message, Exception anException) : base (a_message, anException)
		{
		}
	}
}
