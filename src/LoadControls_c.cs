/*
 * Declares a class with only an empty constructor and no state.
 */
using EnvironmentCore;

namespace Controls
{
	public class LoadControls_c
	{
		public LoadControls_c()
		{
			 
		}
	}
}
