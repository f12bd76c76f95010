/*
 * Holds a name and value string pair, both fixed at construction and exposed read-only.
 */
namespace Controls
{
	public class BindingPropInfo_c
	{
		private string m_name;
		private string m_value;

		public BindingPropInfo_c(string name, string value)
		{
			m_name = name; m_value = value;
		}
		public string Name { get { return m_name; } }
		public string Value { get { return m_value; } }
	}
}
