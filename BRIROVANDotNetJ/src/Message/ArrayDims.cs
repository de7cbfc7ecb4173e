/*
 * Holds the dimension lengths of an array; when built without a rank, the rank is derived from how
 * many dimensions were added.
 */
namespace BRIROVAN.DotNetJ.Message {

	public class ArrayDims:MessagePart {
		
		private ArrayRank _rank;
		
		internal ArrayDims () {
		
		}
		
		public ArrayDims (ArrayRank r) {
		
			_rank = r;
		}
		
		public ArrayRank ArrayRank {
			// A null _rank means an outgoing list, so three AddDim calls give rank 3; a list built
			// for reading keeps the rank it was given.
			get { return (_rank == null) ? new ArrayRank((byte)PartsCount) : _rank; }
		}
		
		public override void Read(System.IO.Stream s) {
		
			// Needs the rank constructor, because _rank decides how many Int values follow.
			for (int i = 0; i < _rank.Rank; i++)
			{
			
				AddPart(new ArrayDim());
				this[i].Read(s);
			}
		}
		
		public int[] ToIntDims ()
		{
			int[] dims = new int[PartsCount];
			
			for (int i = 0; i < dims.Length; i++)
				dims[i] = ((ArrayDim)this[i]).Dim;
			
			return dims;
		}
		
		public void AddDim (ArrayDim d)
		{
		
			AddPart(d);
		}
	}
}
