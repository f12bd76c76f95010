/*
 * Acts as the root of a set of environment attributes. It holds children keyed by EnvironmentKey_c
 * and passes each of the four transfer calls on to every child. Children must be registered with
 * AddChild before a transfer reaches them, and each key may be registered only once.
 */
using System;
using System.Collections.Generic;

namespace Controls
{
	public class RootEnvironmentAttribute : EnvironmentAttribute
	{
		public class EnvironmentAttributeDictionary_c : Dictionary<EnvironmentKey_c, EnvironmentAttribute>
		{
			/// <summary>
			/// Starts with room for eight children and grows as needed.
			/// </summary>
			public EnvironmentAttributeDictionary_c() : base(8) { }
		}
		EnvironmentAttributeDictionary_c m_environmentAttributes = new EnvironmentAttributeDictionary_c();
		public RootEnvironmentAttribute()	: base(null, "Root")
		{
		}
		public override void TransferDataToEnvironment()
		{
			foreach (EnvironmentAttribute valAttr in EnvironmentAttributes.Values)
				valAttr.TransferDataToEnvironment();
		}
		public override void TransferDataFromEnvironment()
		{
			foreach (EnvironmentAttribute valAttr in EnvironmentAttributes.Values)
				valAttr.TransferDataFromEnvironment();
		}
		public override void TransferDataToRegistry()
		{
			foreach (EnvironmentAttribute valAttr in EnvironmentAttributes.Values)
				valAttr.TransferDataToRegistry();
		}

		public override void TransferDataFromRegistry()
		{
			foreach (EnvironmentAttribute valAttr in EnvironmentAttributes.Values)
				valAttr.TransferDataFromRegistry();
		}


		public void AddChild(EnvironmentAttribute attr)
		{
			EnvironmentKey_c chldPath = attr.EnvironmentKey;
			// A duplicate key throws, naming its property path, instead of replacing the earlier
			// attribute.
			if (m_environmentAttributes.ContainsKey(chldPath))
				throw new ApplicationException(string.Format("Environment key {0} is already defined.", chldPath.PropertyPath));
			m_environmentAttributes[chldPath] = attr;
		}
		public EnvironmentAttributeDictionary_c EnvironmentAttributes
		{
			get { return m_environmentAttributes; }
		}

		public EnvironmentAttribute getEnvAttributeFromProperty(String propertyPath)
		{
			// Searches by property path alone, so if two keys share a path but differ in packet
			// path, the first one met is returned. It returns null when nothing matches.
			foreach (EnvironmentAttribute valAttr in EnvironmentAttributes.Values)
			{
				if (valAttr.EnvironmentKey.PropertyPath == propertyPath)
				{
					return valAttr;
				}
			}
			return null;

		}


	}
}
