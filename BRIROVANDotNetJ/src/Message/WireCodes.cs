/*
 * Defines the byte codes of the message protocol: message kinds, lease messages, type tags for
 * arguments, results and array elements, operation kinds and a result-or-exception flag. Type tags
 * use the same byte in every enum, so 0x0C means int in parameters, results and arrays alike.
 */
using System;

namespace BRIROVAN.DotNetJ.Message {

	public enum MessageTypes : byte { CALL = 0x01, PING = 0x02, DGC = 0x03 };

	public enum DgcTypes : byte { LEASE = 0x01, UNREFERENCED = 0x02 } ;

	public enum ArrayTypes : byte 
	{ 
		REFID = 0x04, 
		BOOL = 0x08, BYTE = 0x09, 
		SHORT = 0x0A, CHAR = 0x0B, 
		INT = 0x0C, FLOAT = 0x0D, 
		LONG = 0x0E, DOUBLE = 0x0F, 
		STRING = 0x10
	};

	/// <summary>
	/// OBJREF and VALUE equal the low bit that separates ARRAY_REF (0x40) from ARRAY_VAL (0x41).
	/// </summary>
	public enum ArrayReturnFlags : byte { OBJREF = 0x00, VALUE = 0x01 } 

	public enum ParameterTypes : byte 
	{ 
		REFID = 0x04,				// Remote Object

		BOOL = 0x08,		// Primitives..
		BYTE = 0x09,
		SHORT = 0x0A,
		CHAR = 0x0B,
		INT = 0x0C,
		FLOAT = 0x0D,
		LONG = 0x0E,
		DOUBLE = 0x0F,

		STRING = 0x10,				// Strings (Primitive Derivative)

		ARRAY_REF = 0x40, 
		ARRAY_VAL = 0x41			// Arrays
	};

	public enum ResultTypes : byte 
	{ 
		/// <summary>
		/// NULL is the only tag that results have and parameters lack.
		/// </summary>
		NULL = 0x06,

		REFID = 0x04,				// Remote Object

		BOOL = 0x08,		// Primitives..
		BYTE = 0x09,
		SHORT = 0x0A,
		CHAR = 0x0B,
		INT = 0x0C,
		FLOAT = 0x0D,
		LONG = 0x0E,
		DOUBLE = 0x0F,

		STRING = 0x10,				// Strings (Primitive Derivative)

		ARRAY_REF = 0x40, 
		ARRAY_VAL = 0x41			// Arrays
	};

	internal enum OperationTypes : byte 
	{ 
		INSTANCE = 0x00, CLASS=0x01,
		METHOD = 0x02, FIELD = 0x03,

		ARRAY_GET = 0x3E,
		ARRAY_SET = 0x3F,
		ARRAY_CREATE = 0x40
	};

	/// <summary>
	/// EXCEPTION is zero, so a default Results value reads as an exception.
	/// </summary>
	public enum Results : byte { RESULT = 0x01, EXCEPTION = 0x00 };

}
