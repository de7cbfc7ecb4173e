/*
 * Thrown when a reply holds a tag byte or length the decoders cannot accept.
 */
using System;

namespace BRIROVAN.DotNetJ.Message {

	public class MalformedMessageException:ApplicationException {
	
		public MalformedMessageException () {
		
		}
	}
}
