/*
 * Binds a leaf node to a combo box whose items come from two other list properties of the same
 * packet: one holds display texts and one holds values. The constructor resolves both list
 * properties once. Each read from a packet rebuilds the box's items, then transfers the node's own
 * value. Each write goes through the base path and then the binding.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using SolidCore;

namespace Controls {
	public class ComboboxListAttribute : LeafNodeAttribute {
		private string m_textListPath;
		private string m_valueListPath;

		protected DataNodeKey_c m_key1;
		protected PropertyInfo m_propertyInfo1;
		protected DataNodeKey_c m_key2;
		protected PropertyInfo m_propertyInfo2;


		public ComboboxListAttribute ( Type dataPacketType, string propertyPath, string fstentry, string secentry ) : base ( dataPacketType, propertyPath ) {
			m_textListPath = fstentry;
			m_valueListPath = secentry;

			m_key1 = new DataNodeKey_c ( dataPacketType, fstentry, typeof ( LeafNodeAttribute ) );
			// Resolved once here, so each read reuses these properties without a new lookup.
			m_propertyInfo1 = new PacketPropertyFinder_c ( m_key1.DataPacketType, m_key1.Leaf ).LeafProperty;
			m_key2 = new DataNodeKey_c ( dataPacketType, secentry, typeof ( LeafNodeAttribute ) );
			m_propertyInfo2 = new PacketPropertyFinder_c ( m_key2.DataPacketType, m_key2.Leaf ).LeafProperty;
		}

		public override void TransferDataToPacket ( DataPacket_c dataPacket ) {
			base.TransferDataToPacket ( dataPacket );

			Binding.TransferParameterToPacket ( NodeKey.DataProperty.GetSetMethod (), dataPacket );
		}

		public override void TransferDataFromPacket ( DataPacket_c dataPacket ) {
			if ( Binding is ComboBoxValueBinding_c ) {
				ComboBoxValueBinding_c comboBinding = Binding as ComboBoxValueBinding_c;
				// Each read fills the box anew, so the lists of an earlier read go first.
				comboBinding.ClearItems ();
				comboBinding.clearValueDictionary ();
				List<string> texts = (List<string>) m_propertyInfo1.GetGetMethod ().Invoke ( dataPacket, null );
				List<string> values = null;
				// When the second property is missing, values stays null and the items get index
				// values.
				if ( m_propertyInfo2 != null ) {
					values = (List<string>) m_propertyInfo2.GetGetMethod ().Invoke ( dataPacket, null );
				}

				if ( texts != null ) {
					int textCount = texts.Count;
                    int valueCount = 0;
                    if ( values != null ) {
						valueCount = values.Count;
					} 
					// Any value entry makes values[i] be read for every text, so values needs at
					// least as many entries as texts; for example, 3 texts with 2 values fail at i
					// = 2.
					if ( valueCount > 0 ) {
						for ( int i = 0; i < textCount; ++i ) {
							comboBinding.AddItemEntry ( i, texts[ i ], values[ i ] );
						}
					} else {
						for ( int i = 0; i < textCount; ++i ) {
							// With no values, each item's value is its position: the texts "a" and
							// "b" get 0 and 1.
							comboBinding.AddItemEntry ( i, texts[ i ], i );
						}
					}
				}
			}

			// Runs for every binding type, after any item rebuild above.
			Binding.TransferParameterFromPacket ( NodeKey.DataProperty.GetGetMethod (), dataPacket );
		}
	}
}
