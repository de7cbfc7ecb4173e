/*
 * Defines an application exception type for this library, with an optional message.
 */
using System;

namespace BRIROVAN.DotNetJ
{
	
	public class DotNetJException : ApplicationException
	{
		public DotNetJException() : base()
		{
		}

		public DotNetJException(string message) : base(message)
		{
		}

	}
}
