using System.Collections.Generic;
namespace LannoVo
{
	/// <summary>
	/// Class IndexedStringCollection.
	/// </summary>
	/// <seealso cref="System.Collections.Generic.List{System.String}" />
	public class IndexedStringCollection : List<string>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="IndexedStringCollection"/> class.
		/// </summary>
		public IndexedStringCollection()
			: base()
		{
		}

		private int m_index;

		/// <summary>
		/// Gets or sets the index.
		/// </summary>
		/// <value>The index.</value>
		public int Index { set { m_index = value; } get { return m_index; } }
   
	}
}
