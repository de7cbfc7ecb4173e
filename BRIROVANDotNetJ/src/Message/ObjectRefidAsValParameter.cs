namespace BRIROVAN.DotNetJ.Message {

	/// <summary>
	/// An object reference passed to a construction call; on the wire it is an
	/// ObjectRefidParameter (refid + class name).
	/// </summary>
	public class ObjectRefidAsValParameter:ObjectRefidParameter {
	
		public ObjectRefidAsValParameter (ObjectRefid r, ClassName c):base (r, c) {
		
		}
	}
}
