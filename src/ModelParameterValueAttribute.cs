/*
 * Property attribute, allowed several times on one property, that stands for one value of a
 * radio-button choice and carries its item index. After the tree is built, each instance collects
 * the other instances registered at the same packet type and path as siblings. When its own button
 * becomes checked, it unchecks those siblings and passes the change on to the base.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;


namespace Controls
{
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
	public class ModelParameterValueAttribute : ModelParameterAttribute
	{
		private class ParameterValueAttributeList : List<ModelParameterValueAttribute> { }
		/// <summary>
		/// Holds every other value attribute at the same packet type and path; it never holds this
		/// one.
		/// </summary>
		private ParameterValueAttributeList m_siblingList = new ParameterValueAttributeList();

		public ModelParameterValueAttribute(Type dataPacketType, string propertyPath, int index) : base (dataPacketType, propertyPath)
		{ NodeKey.ItemIndex = index; }

		public override void BuildParentChild(RootGroupAttribute rootGroup)
		{
			base.BuildParentChild(rootGroup);

			// Needs NodeDictionary to be fully filled, so it runs after base.BuildParentChild.
			foreach (KeyValuePair<DataNodeKey_c, DataAttribute> child in rootGroup.NodeDictionary)
				if ((child.Key.DataPacketType == NodeKey.DataPacketType) && (child.Key.DataPath == NodeKey.DataPath)
					&& (child.Value is ModelParameterValueAttribute) && (child.Value != this))
					m_siblingList.Add(child.Value as ModelParameterValueAttribute);
		}

		public override BindingNode_c Binding
		{
			get { return base.Binding;  }
			set
			{
				base.Binding = value;
				var radioBind = value as RadioValueBinding_c;
                // Index and value are both ItemIndex, so a checked button's value equals its
                // position.
                if (radioBind != null) radioBind.RadioItemIndex = NodeKey.ItemIndex;
                if (radioBind != null) radioBind.RadioValue = NodeKey.ItemIndex;
            }
		}

		public override void propertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (UserInterface.InClose) return;

			if (e.PropertyName == @"IsChecked")
			{
				if ((Binding != null) && (Binding is BoolBinding_c))	// Radio button sets it's BindingNode type as BoolBinding_c because IsChecked is needed.
				{
					BoolBinding_c binding = Binding as BoolBinding_c;

					// Unchecked events stop here, so the IsChecked changes that setActiveItem
					// causes on siblings are not passed to the base.
					if (binding.IsChecked)
					{
						setActiveItem();
						base.propertyChanged(sender, e);
					}
				}
			}
			else base.propertyChanged(sender, e);
		}

		private void setActiveItem()
		{
			foreach (ModelParameterValueAttribute item in m_siblingList)
			{
				var valBinding = item.Binding;
				if (valBinding != null) (valBinding as BoolBinding_c).IsChecked = false;
			}
		}
	}
}
