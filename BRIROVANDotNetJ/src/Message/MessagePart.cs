/*
 * Base of every wire element: leaf types override Write and Read, while the default Write sends
 * the child parts in insertion order, depth first. Composite Read overrides add children with
 * AddPart and then read them.
 */
namespace BRIROVAN.DotNetJ.Message {
	public abstract class MessagePart {
	
		private System.Collections.ArrayList _parts = new System.Collections.ArrayList();
		
		public MessagePart[] Parts {
			get {
			
				MessagePart[] parts = new MessagePart[_parts.Count];
				_parts.CopyTo(parts);
				return parts;
			
			}
		}
		
		public virtual void Write (System.IO.Stream s) {
		
			System.Collections.IEnumerator i = _parts.GetEnumerator();
			
			while (i.MoveNext())
				((MessagePart)i.Current).Write(s);
		}
		
		public virtual void Read (System.IO.Stream s) {
		
		}
		
		protected void AddPart (MessagePart p) {
		
			_parts.Add(p);
		}
		
		public int PartsCount {
			get { return _parts.Count; }
		}
		
		public MessagePart this[int index] {
			get {
				// An out-of-range index yields null instead of throwing; the setter likewise
				// ignores a bad index, so it can only replace an existing child.
				try {
					return (MessagePart)_parts[index];
				} catch (System.Exception) {
				}
				return null;
			}
			set {
				try {
					_parts[index] = value;
				} catch (System.Exception) {
				}
			}
		}
	}
}
