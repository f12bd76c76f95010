/*
 * Keeps a set of mutually exclusive modal child groups, one per packet subtype, and shows them
 * through a combo box or radio buttons. AddChild registers each modal child that is not an array
 * member under a sequential key, and CurrentIndex picks which one is ActiveModalGroup. When a
 * request arrives, the leaf packet is read by reflection, the child whose packet type matches
 * becomes active, and the others are switched off. processChangeHintAttributes uses ValidTypesHint
 * to collapse choices that are not valid and to move to the default type. TransferDataToPacket
 * writes the active child's packet back into the parent's leaf property, and changeActiveChild
 * raises PacketTypeChanged.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using SolidCore;


namespace Controls
{
	public class ModalGroupContainerAttribute : ItemGroupContainerAttribute
	{
		/// <summary>
		/// Set by setupHintAttribute; while it is null, processChangeHintAttributes skips all type
		/// filtering.
		/// </summary>
		private ValidTypesHintAttr m_validTypesHint;

		public class ModalGroupCollection : Dictionary<int, ModalGroupAttribute> { }
		/// <summary>
		/// Keys run 0, 1, 2 in the order AddChild is called, and are matched against CurrentIndex.
		/// </summary>
		private ModalGroupCollection m_modalGroups = new ModalGroupCollection();

		public ModalGroupContainerAttribute(Type dataPacketType, string packetPropertyPath) :
			base(dataPacketType, packetPropertyPath, typeof(ModalGroupContainerAttribute))
		{ }

		public override void BuildAttributeMap(RootGroupAttribute rootGroup)
		{
			// The key has a null packet type, so only one container can be registered per data
			// path whatever the packet type; a second one throws.
			DataNodeKey_c keyObject = new DataNodeKey_c(null, NodeKey.DataPath, typeof(ModalGroupContainerAttribute));
			if (rootGroup.NodeDictionary.ContainsKey(keyObject)) throw new ApplicationException(string.Format("Already have group for {0}", NodeKey));

			rootGroup.NodeDictionary[keyObject] = this;

			base.BuildAttributeMap(rootGroup);
		}

		/// <summary>
		/// Looks for a packet group at the same path, then at the parent path, then at
		/// "ActivePacket", and falls back to the root.
		/// </summary>
		public override DataGroupAttribute FindParentNode(RootGroupAttribute root)
		{
			DataNodeKey_c key = new DataNodeKey_c(NodeKey.DataPacketType, NodeKey.DataPath, typeof(PacketGroupAttribute));
			if (root.NodeDictionary.ContainsKey(key)) return root.NodeDictionary[key] as DataGroupAttribute;

			key = new DataNodeKey_c(NodeKey.DataPacketType, NodeKey.ParentPath, typeof(PacketGroupAttribute));
			if (root.NodeDictionary.ContainsKey(key)) return root.NodeDictionary[key] as DataGroupAttribute;

			key = new DataNodeKey_c(NodeKey.DataPacketType, "ActivePacket", typeof(PacketGroupAttribute));
			if (root.NodeDictionary.ContainsKey(key)) return root.NodeDictionary[key] as DataGroupAttribute;

			return root;
		}

		public override void AddChild(DataAttribute child)
		{
			base.AddChild(child);

			ModalGroupAttribute modalChild = null;
			if (child is ModalGroupAttribute)
			{
				modalChild = child as ModalGroupAttribute;
				// Array members stay children through base.AddChild but never become selectable
				// modes.
				if (modalChild.PacketArrayMember) modalChild = null;
			}

			if (modalChild != null)
			{
				// With two modes already stored, the next one gets key 2.
				int index = m_modalGroups.Count;

				m_modalGroups[index] = modalChild;
				modalChild.StaticIndex = index;
				var comboBinding = Binding as ComboBoxBinding_c;
				// With a combo binding, StaticIndex becomes the position returned by AddItem,
				// while the dictionary key stays the count.
				if (comboBinding != null) modalChild.StaticIndex = comboBinding.AddItem(modalChild.ResourceName);
			}
		}

		public override void LoadResources()
		{
			var comboBinding = Binding as ComboBoxBinding_c;

			if (comboBinding != null)
				foreach (KeyValuePair<int, ModalGroupAttribute> child in m_modalGroups)
				{
					// The dictionary key is used as the combo item position.
					comboBinding.SetItemString(child.Key, child.Value.StringResource);
				}

			base.LoadResources();
		}

		public override void activateAttributeNodesFromRequest(DataPacket_c packet, bool transferValues)
		{
			if (NodeKey.DataPacketType == packet.GetType())
			{
				// Reads the nested packet through the leaf property's getter; a null leaf returns
				// before anything is enabled.
				DataPacket_c dataPacket = new PacketPropertyFinder_c(packet.GetType(), NodeKey.Leaf).LeafProperty.GetGetMethod().Invoke(packet, null) as DataPacket_c;
				if (dataPacket == null) return;

				Enabled = true;
				Binding.Enabled = true;

				foreach (KeyValuePair<int, ModalGroupAttribute> child in m_modalGroups)
				{
					// If several children match, CurrentIndex ends at the last one; children that
					// don't match are switched off and their radio buttons cleared.
					if ((dataPacket != null) && child.Value.modalGroupForPacketType(dataPacket.GetType()))
						CurrentIndex = child.Key;
					else
					{
						child.Value.ActivateAttributeNode(false);
						if ((child.Value.Binding != null) && (child.Value.Binding is RadioValueBinding_c))
							(child.Value.Binding as RadioValueBinding_c).IsChecked = false;
					}
				}

				// The active group is handed the nested packet, then either the combo selection or
				// the active radio button is synced to it.
				if ((dataPacket != null) && (ActiveModalGroup != null))
				{
					ActiveModalGroup.activateAttributeNodesFromRequest(dataPacket, transferValues);

					if ((Binding != null) && (Binding is ComboBoxBinding_c))
					{
						var combo = Binding as ComboBoxBinding_c;
						combo.Enabled = true;
						combo.ComboBoxIndex = CurrentIndex;
					}
					else
					{
						if ((ActiveModalGroup.Binding != null) && (ActiveModalGroup.Binding is RadioValueBinding_c))
							(ActiveModalGroup.Binding as RadioValueBinding_c).IsChecked = true;
					}
				}
			}
			else 	// Not ready to edit
			{
				// The packet type does not match this container, so the container and every mode
				// are disabled.
				Enabled = false;
				Binding.Enabled = false;

				foreach (ModalGroupAttribute child in m_modalGroups.Values) child.ActivateAttributeNode(false);
			}
		}

		public override void processDependencyAttributes(DataPacket_c packet)
		{
			if (NodeKey.DataPacketType == packet.GetType())
			{
				DataPacket_c dataPacket = new PacketPropertyFinder_c(packet.GetType(), NodeKey.Leaf).LeafProperty.GetGetMethod().Invoke(packet, null) as DataPacket_c;
				if (dataPacket == null) return;

				// Only the active mode processes dependencies.
				if (ActiveModalGroup == null) return;

				ActiveModalGroup.processDependencyAttributes(dataPacket);
			}
		}

		public override void setupHintAttribute()
		{
			PropertyInfo dataProperty = NodeKey.DataProperty;
			if (dataProperty != null)
			{
				object[] attributes = dataProperty.GetCustomAttributes(typeof(ValidTypesHintAttr), false);
				for (int i = 0; i < attributes.Length; ++i)
				{
					ValidTypesHintAttr valHint = (ValidTypesHintAttr)attributes[i];
					ValidTypesHint = valHint;
					break; // We only use the first hint found.
				}
			}
		}

		public override bool processChangeHintAttributes(Request_c request, DataPacket_c packet)
		{
			bool retVal = false;
			// A packet of another type leaves everything unchanged and reports no change.
			if (NodeKey.DataPacketType != packet.GetType()) return retVal;

			DataPacket_c dataPacket = new PacketPropertyFinder_c(packet.GetType(), NodeKey.Leaf).LeafProperty.GetGetMethod().Invoke(packet, null) as DataPacket_c;

			// The base handles hints against the nested packet, not the outer one.
			if ((dataPacket != null) && base.processChangeHintAttributes(request, dataPacket)) retVal = true;

			var valHint = ValidTypesHint;
			if (valHint != null)
			{
				// Current UI values are pushed into the packet first, so the hint decides valid
				// types from the edited state.
				TransferDataToPacket(packet);
				var vt = valHint.ValidTypes(request, packet);
				Type type_default = vt.DefaultType;
				List<Type> types = vt.TypeList;

				int defaultIndex = 0;
				foreach (KeyValuePair<int, ModalGroupAttribute> child in m_modalGroups)
				{
					// If no child has the default type, defaultIndex stays 0, so a mode stored
					// under key 0 must exist.
					if (child.Value.DataPacket.GetType() == type_default) defaultIndex = child.Key;

					bool isValid = false;
					Type type = child.Value.DataPacket.GetType();
					// Types are compared by simple Name only, so same-named types from different
					// namespaces count as valid.
					foreach (Type t in types) { if (type.Name == t.Name) { isValid = true; break; } }

					// Every mode is collapsed if invalid and switched off; only the default is
					// reopened and activated below.
					child.Value.ProcessCollapseOverride(!isValid);
					child.Value.ActivateAttributeNode(false);
				}

				m_modalGroups[defaultIndex].ProcessCollapseOverride(false);
				m_modalGroups[defaultIndex].ActivateAttributeNode(true);

				// Switching to the default counts as a change, so the method returns true.
				if (defaultIndex != CurrentIndex)
				{
					changeActiveChild(defaultIndex, true);
					retVal = true;
				}
			}

			return retVal;
		}

		public override void changeActiveChild(int index, bool hintAttrChange)
		{
			base.changeActiveChild(index, hintAttrChange);

			// Fire event so that all PanelAttributes serving active node can update their DataContext
			PacketGroupAttribute packet_group = ParentPacketGroup;
			// A container needs a PacketGroupAttribute ancestor to publish the new packet.
			if (packet_group == null) throw new ApplicationException(string.Format("No PacketGroupAttribute in path to root"));
			DataPacket_c packet = packet_group.DataPacket;
			if (ActiveModalGroup == null) return;
			DataPacket_c child = ActiveModalGroup.DataPacket;
			PropertyInfo property = new PacketPropertyFinder_c(packet.GetType(), NodeKey.Leaf).LeafProperty;
			// Changes driven by a hint pass a null path; user-driven changes pass the active
			// mode's path.
			string activePacketPath = hintAttrChange ? null : ActiveModalGroup.NodeKey.DataPath;
			PacketTypeChanged?.Invoke(packet_group, property, child, activePacketPath);
			ActiveModalGroup.InitializeFocus();
		}

		public override void TransferDataToPacket(DataPacket_c dataPacket)
		{
			if (ActiveModalGroup != null)
			{
				PropertyInfo property = new PacketPropertyFinder_c(dataPacket.GetType(), NodeKey.Leaf).LeafProperty;
				DataPacket_c packet = property.GetGetMethod().Invoke(dataPacket, null) as DataPacket_c;
				// A null leaf, or one of another subtype, is replaced by the active mode's own
				// packet instance before the transfer.
				if ((packet == null) || (packet.GetType() != ActiveModalGroup.DataPacket.GetType()))
				{
					property.GetSetMethod().Invoke(dataPacket, new object[] { ActiveModalGroup.DataPacket });
					packet = ActiveModalGroup.DataPacket;
				}
				ActiveModalGroup.TransferDataToPacket(packet);
			}
		}

		public override void TransferDataFromPacket(DataPacket_c dataPacket)
		{ }

		public event PacketChangedEventHandler PacketTypeChanged;

		public ModalGroupAttribute ActiveModalGroup
		{
			get
			{
				// Returns null whenever CurrentIndex is not a stored key, for example before any
				// mode has matched.
				if (m_modalGroups.ContainsKey(CurrentIndex)) return m_modalGroups[CurrentIndex];
				return null;
			}
		}

		public ValidTypesHintAttr ValidTypesHint
		{
			get { return m_validTypesHint; }
			set { m_validTypesHint = value; }
		}
	}
}
