/*
 * A UTF-16 code unit sent as two bytes, high byte first.
 */
namespace BRIROVAN.DotNetJ.Message {

	public class Char:MessagePart {
	
		private char _v;
		
		public Char(char v) {
		
			_v = v;
		}
		
		internal Char() {
		
		}
		
		public char CharValue {
			get { return _v; }
		}
		
		public override void Write (System.IO.Stream s) {
		
			// For example 'A' (0x0041) is written as 0x00 then 0x41.
			s.Write(new byte[]{
				
				(byte)(0xff & ((short)_v >> 8)),
				(byte)(0xff & ((short)_v >> 0))
				
			}, 0 ,2);
		}
		
		public override void Read (System.IO.Stream s) {
		
			// The first byte read becomes the high byte, matching Write.
			_v =(char)(((s.ReadByte() & 0xff) << 8) |
			(s.ReadByte() & 0xff));
		}
	}
}
