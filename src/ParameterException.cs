/*
 * Defines the exception raised for parameter errors. It can carry an optional integer code, where
 * zero means no code was given. The constructors without a code leave it at zero.
 */
using System;

namespace DriveSupport
{
	[Serializable()]
	public class ParameterException : System.Exception
	{
		private int code; 

		public int Code 
		{ 
			get 
			{ 
				return code; 
			} 
			set 
			{
				code = value;
			}
		}

		/// <summary>
		/// This is true only for a nonzero code, so a code explicitly set to 0 reads as no code.
		/// </summary>
		public bool  HasErrorCode 
		{ 
			get 
			{ 
				return ( code != 0 ); 
			}
		} 

		public ParameterException(string message) : base(message)
		{
		}

		public ParameterException(string message, Exception innerException) : base(message, innerException)
		{
		}

		public ParameterException(string message, int code) : base(message)
		{
			this.code = code; 
		}

		public ParameterException(string message, Exception innerException, int code) : base(message, innerException)
		{
			this.code = code; 
		}
	}
}
