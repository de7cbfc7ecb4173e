/*
 * Reads a call's return value whose type is fixed by the constructor: a reference is a refid,
 * lease and class name, and each other listed type is a single primitive or string part. The typed
 * getters cast index 0, except Lease and ClassName, so the caller must use the getter that matches
 * the type it passed in.
 */
using System;

namespace BRIROVAN.DotNetJ.Message {

	public class ResponseValue:MessagePart {
	
		private ResultTypes _type;
		
		internal ResponseValue (ResultTypes t) {
		
			_type = t;
		}
		
		public override void Read (System.IO.Stream s) {
		
			// Each part is read right after being added, giving the wire order refid, lease, class
			// name.
			if (_type == ResultTypes.REFID) {
			
				AddPart(new ObjectRefid());
				this[0].Read(s);
				AddPart(new Lease());
				this[1].Read(s);
				AddPart(new ClassName());
				this[2].Read(s);
				return;
			}
			// A type outside this chain, such as NULL, throws MalformedMessageException without
			// reading anything.
			if (_type == ResultTypes.BOOL) {
			
				AddPart(new Bool());
				this[0].Read(s);
			}
			else if (_type == ResultTypes.BYTE) {
			
				AddPart(new Byte());
				this[0].Read(s);
			}
			else if (_type == ResultTypes.SHORT) {
			
				AddPart(new Short());
				this[0].Read(s);
			}
			else if (_type == ResultTypes.CHAR) {
			
				AddPart(new Char());
				this[0].Read(s);
			}
			else if (_type == ResultTypes.INT) {
			
				AddPart(new Int());
				this[0].Read(s);
			}
			else if (_type == ResultTypes.FLOAT) {
			
				AddPart(new Float());
				this[0].Read(s);
			}
			else if (_type == ResultTypes.LONG) {
			
				AddPart(new Long());
				this[0].Read(s);
			}
			else if (_type == ResultTypes.DOUBLE) {
			
				AddPart(new Double());
				this[0].Read(s);
			}
			else if (_type == ResultTypes.STRING) {
			
				AddPart(new String4());
				this[0].Read(s);
			}
			else throw new MalformedMessageException();
		}
		
		/// <summary>
		/// A getter that does not match the stored type throws InvalidCastException; Lease and
		/// ClassName return null for non-reference values because those indices are absent.
		/// </summary>
		public Bool Bool {
			get { return (Bool)this[0]; }
		}
		
		public Byte Byte {
			get { return (Byte)this[0]; }
		}
		
		public Short Short {
			get { return (Short)this[0]; }
		}
		
		public Char Char {
			get { return (Char)this[0]; }
		}
		
		public Int Int {
			get { return (Int)this[0]; }
		}
		
		public Float Float {
			get { return (Float)this[0]; }
		}
		
		public Long Long {
			get { return (Long)this[0]; }
		}
		
		public Double Double {
			get { return (Double)this[0]; }
		}
		
		public String4 String {
			get { return (String4)this[0]; }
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
	}
}
