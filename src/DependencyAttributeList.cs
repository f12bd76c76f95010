/*
 * Holds a list of dependency attributes, starting with room for four entries.
 */
using System.Collections.Generic;

namespace Controls
{
	public class DependencyAttributeList : List<DependencyAttribute>
	{
		public DependencyAttributeList()
			: base(4) { }
	}
}
