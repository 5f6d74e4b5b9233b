/*
 * Exception type with an optional message and inner exception; each constructor forwards to
 * Exception.
 */
using System;

namespace DranoNex
{
	public class InvalidDataException: Exception
	{
		public InvalidDataException()
		{
		}
        
		public InvalidDataException(string message)
			: base(message)
		{
		}
        
		public InvalidDataException(string message, Exception inner)
			: base(message, inner)
		{
		}
	}
}
