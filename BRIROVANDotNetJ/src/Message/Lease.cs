/*
 * Lease value carried as a two-byte Short.
 */
namespace BRIROVAN.DotNetJ.Message {

	public class Lease:Short {
	
		internal Lease () {
		
		}
		
		public Lease (short s):base(s) {
		}
		
		public short Seconds {
			get { return ShortValue; }
		}
	}
}
