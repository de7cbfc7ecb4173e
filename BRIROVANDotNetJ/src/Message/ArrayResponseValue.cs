/*
 * Reads one array element whose type was fixed by the array header; a reference element is a
 * refid, lease and class name, and each other listed type is a single primitive or string.
 */
namespace BRIROVAN.DotNetJ.Message {

	public class ArrayResponseValue:MessagePart {
	
		private ResultTypes _type;
		
		internal ArrayResponseValue (ResultTypes t) {
		
			_type = t;
		}
		
		public MessagePart Value {
			get { return this[0]; }
		}
		
		public ObjectRefid ObjectRefid {
			get { return (ObjectRefid)this[0]; }
		}
		
		public Lease Lease {
			get { return (Lease)this[1]; }
		}
		
		public ClassName ClassName {
			get { return (ClassName)this[2]; }
		}
		
		public override void Read (System.IO.Stream s) {
		
			// Only REFID uses three parts, so for other types Value holds the single part and the
			// Lease and ClassName getters return null from the indexer.
			if (_type == ResultTypes.REFID) {
			
				AddPart(new ObjectRefid());
				AddPart(new Lease());
				AddPart(new ClassName());
				this[0].Read(s);
				this[1].Read(s);
				this[2].Read(s);
				return;
			}
			// A type outside this chain throws before the element is read.
			if (_type == ResultTypes.BOOL) AddPart(new Bool());
			else if (_type == ResultTypes.BYTE) AddPart(new Byte());
			else if (_type == ResultTypes.SHORT) AddPart(new Short());
			else if (_type == ResultTypes.CHAR) AddPart(new Char());
			else if (_type == ResultTypes.INT) AddPart(new Int());
			else if (_type == ResultTypes.FLOAT) AddPart(new Float());
			else if (_type == ResultTypes.LONG) AddPart(new Long());
			else if (_type == ResultTypes.DOUBLE) AddPart(new Double());
			else if (_type == ResultTypes.STRING) AddPart(new String4());
			else throw new MalformedMessageException();
			
			this[0].Read(s);
		}
	}
}
