/*
 * Holds the default port. A value of zero or less resets it to 1604.
 */
using System;


namespace BRIROVAN.DotNetJ
{
	internal class Defaults
	{
		public static int DefaultPort
		{
			get
			{
				return mDefPort;
			}
			set
			{
				if( value > 0 ) mDefPort = value;
				else mDefPort = 1604;
			}
		}

		private static String mDefHost = "localhost";
		private static int mDefPort = 1604;
		

	}
}
