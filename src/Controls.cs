namespace Controls
{
	using System;
	using System.Collections.Generic;
	using System.Windows.Automation; // WPF automation
	using System.Windows.Input; // WPF Input
	using System.Windows.Data;
	using System.Windows.Controls.Primitives;
	using System.Windows.Media;
	using System.Windows.Media.Effects;
	using System.Windows;
	using System.Windows.Controls; // WPF framework controls
	using System.Reflection;
	using System.Collections.ObjectModel;
	using EnvironmentCore;
	using System.Windows.Interop;
	using System.Runtime.CompilerServices;
    using System.IO;

    /// <summary>
    /// ButtonBinding_c class.
    /// Implements button control binding.
    /// </summary>
    public class ButtonBinding_c : BindingNode_c
	{
		/// <summary> Initializes a new instance of the ButtonBinding_c class. </summary>
		public ButtonBinding_c()
			:base(true)
		{
		}

		/// <summary>
		/// Connects the underlying WPF FrameworkElement derived object to the View-Model binding by a call to a WPF
		/// FrameworkElement.SetBinding method if applicable.  In the case of the ButtonBinding_c class, this just does
		/// an override of the BindingNode_c.ConnectBinding method to add a button click to some of the funky controls
		/// in the group.  
		/// </summary>
		/// <param name="element">WPF FrameworkElement derived binding target to connect to the View-Model.</param>
		public override void ConnectBinding(FrameworkElement element)
		{
			// Set up the base class binding, which checks permissions and active states.
			base.ConnectBinding(element);

			// Only a Button gets the click handler. If this binding is connected twice to the same
			// button, the handler is added twice and each click raises two notifications.
			if (element is Button)
			{
				(element as Button).Click += button_Click;
			}
		}

		/// <summary>
		/// Callback called when a WPF button click occurs.   
		/// </summary>
		/// <param name="sender">Who sent the event.</param>
		/// <param name="e">Routed event arguments.</param>
		private void button_Click(object sender, RoutedEventArgs e)
		{
			// The click goes out as a change notification named "Click", so listeners see the
			// press as if a property had changed.
			NotifyPropertyChanged("Click");
		}

		/// <summary>
		/// Transfer characteristics of an individual controlette binding back to the its model.
		/// Virtual call for buttons.
		/// </summary>
		/// <param name="setMethod">Data packet setting method.</param>
		/// <param name="dataPacket">Underlying model data packet.</param>
		public override void TransferParameterToPacket(MethodInfo setMethod, object dataPacket)
		{
		}

		/// <summary>
		/// Transfer characteristics of an individual controlette binding from the its model.
		/// Virtual call for buttons.
		/// </summary>
		/// <param name="getMethod">Data packet retrieving method.</param>
		/// <param name="dataPacket">Underlying model data packet.</param>
		public override void TransferParameterFromPacket(MethodInfo getMethod, object dataPacket)
		{
		}

		/// <summary>
		/// Transfer characteristics of an individual controlette binding back to the its settings.
		/// Virtual call for buttons.
		/// </summary>
		/// <param name="key">Settings environment key.</param>
		public override void TransferParameterToSettings(EnvironmentKey_c key)
		{
		}

		/// <summary>
		/// Transfer characteristics of an individual controlette binding from its settings.
		/// Virtual call for buttons.
		/// </summary>
		/// <param name="key">Settings environment key.</param>
		public override void TransferParameterFromSettings(EnvironmentKey_c key)
		{
		}

		/// <summary>
		/// Transfer characteristics of an individual controlette binding back to the its settings.
		/// Virtual call for buttons.
		/// </summary>
		/// <param name="key">Settings environment key.</param>
		public override void TransferParameterToRegistry(RegistryEnvironmentKey_c key)
		{
		}

		/// <summary>
		/// Transfer characteristics of an individual controlette binding from its settings.
		/// Virtual call for buttons.
		/// </summary>
		/// <param name="key">Settings environment key.</param>
		public override void TransferParameterFromRegistry(RegistryEnvironmentKey_c key)
		{
		}
	}

	/// <summary>
    /// ColorBinding_c class.
    /// Implements label color control binding.
    /// </summary>
    public class ColorBinding_c : BindingNode_c
	{
		/// <summary> The current color brush that will be set by the model into the view. </summary>
		protected SolidColorBrush m_state;

		/// <summary> Initializes a new instance of the ColorBinding_c class. </summary>
		public ColorBinding_c()
			:base(true)
		{
		}

		/// <summary>
		/// Connects the underlying WPF FrameworkElement derived object to the View-Model binding by a call to a WPF
		/// FrameworkElement.SetBinding method if applicable.  In the case of the ColorBinding_c class, this just does
		/// an override of the BindingNode_c.ConnectBinding method to add in a background set up.
		/// </summary>
		/// <param name="element">WPF FrameworkElement derived binding target to connect to the View-Model.</param>
		public override void ConnectBinding(FrameworkElement element)
		{
			// Set up the base class binding, which checks permissions and active states.
			base.ConnectBinding(element);

			// Only a Label gets its background bound. Other element types get just the base
			// binding, so colour changes never reach them.
			if (element is Label)
			{
				// Set up the View to follow updates in the Model that need to keep the View updated.
				element.SetBinding(Control.BackgroundProperty, string.Format("{0}.newColor", Name));
			}
		}

		/// <summary>
		/// Transfer characteristics of an individual controlette binding back to the its model.
		/// Virtual call for buttons.
		/// </summary>
		/// <param name="setMethod">Data packet setting method.</param>
		/// <param name="dataPacket">Underlying model data packet.</param>
		public override void TransferParameterToPacket(MethodInfo setMethod, object dataPacket)
		{
		}

		/// <summary>Gets or sets the current color to be set into the View </summary>
		public SolidColorBrush newColor
		{
			get
			{
				// Get the current color
				return m_state;
			}

			set
			{
				// Set in the new color brush.
				m_state = value;

				// Notify the world that the color property changed.
				NotifyPropertyChanged("newColor");
			}
		}

		/// <summary>
		/// Transfer characteristics of an individual controlette binding from the its model.
		/// Virtual call for buttons.
		/// </summary>
		/// <param name="getMethod">Data packet retrieving method.</param>
		/// <param name="dataPacket">Underlying model data packet.</param>
		public override void TransferParameterFromPacket(MethodInfo getMethod, object dataPacket)
		{
			// The getter must return a boxed int. Any other return type throws
			// InvalidCastException here, and a null return throws NullReferenceException.
			int state = (int)getMethod.Invoke(dataPacket, null);
			// Only states 0 to 3 are mapped. Any other value leaves the current brush and its
			// binding unchanged.
			if (state == 0)
			{
				// inactive
				newColor = new SolidColorBrush(Colors.White);
			}
			else if (state == 1)
			{
				// stay open
				Color color = Color.FromArgb(255, 255, 255, 128); 
				// A blue channel of 128 out of 255 gives a half-strength blue on an opaque colour,
				// which reads as a pale yellow.
				newColor = new SolidColorBrush(color);
			}
			else if (state == 2)
			{
				// done good
				Color color = Color.FromArgb(255, 128, 255, 128); 
				// The red channel is halved, giving a pale green.
				newColor = new SolidColorBrush(color);
			}
			else if (state == 3)
			{
				// bad
				Color color = Color.FromArgb(255, 255, 128, 128);
				// Green and blue are both at 128, giving a pale red.
				newColor = new SolidColorBrush(color);
			}
		}

		/// <summary>
		/// Transfer characteristics of an individual controlette binding back to the its settings.
		/// Virtual call for labels.
		/// </summary>
		/// <param name="key">Settings environment key.</param>
		public override void TransferParameterToSettings(EnvironmentKey_c key)
		{
		}

		/// <summary>
		/// Transfer characteristics of an individual controlette binding from its settings.
		/// Virtual call for labels.
		/// </summary>
		/// <param name="key">Settings environment key.</param>
		public override void TransferParameterFromSettings(EnvironmentKey_c key)
		{
		}

		/// <summary>
		/// Transfer characteristics of an individual controlette binding back to the its settings.
		/// Virtual call for labels.
		/// </summary>
		/// <param name="key">Settings environment key.</param>
		public override void TransferParameterToRegistry(RegistryEnvironmentKey_c key)
		{
		}

		/// <summary>
		/// Transfer characteristics of an individual controlette binding from its settings.
		/// Virtual call for labels.
		/// </summary>
		/// <param name="key">Settings environment key.</param>
		public override void TransferParameterFromRegistry(RegistryEnvironmentKey_c key)
		{
		}
	}

	/// <summary>
    /// ComboBoxBinding_c class.
    /// Implements combobox control binding.
    /// </summary>
    public class ComboBoxBinding_c : BindingNode_c
	{
		/// <summary> Stores the index that indicates what combobox value is selected. </summary>
		int m_index;

		/// <summary> ComboBox item collection. </summary>
		private ComboBoxItemCollection m_typeCollection = new ComboBoxItemCollection();

		/// <summary> Initializes a new instance of the ComboBoxBinding_c class. </summary>
		public ComboBoxBinding_c()
			:base(true)
		{
		}

		/// <summary>
		/// Transfer characteristics of an individual controlette binding back to the its model.
		/// Virtual call for buttons.
		/// </summary>
		/// <param name="setMethod">Data packet setting method.</param>
		/// <param name="dataPacket">Underlying model data packet.</param>
		public override void TransferParameterToPacket(MethodInfo setMethod, object dataPacket)
		{
		}

		/// <summary>
		/// Transfer characteristics of an individual controlette binding from the its model.
		/// Virtual call for buttons.
		/// </summary>
		/// <param name="getMethod">Data packet retrieving method.</param>
		/// <param name="dataPacket">Underlying model data packet.</param>
		public override void TransferParameterFromPacket(MethodInfo getMethod, object dataPacket)
		{
		}

		/// <summary>
		/// Transfer characteristics of an individual controlette binding back to the its settings.
		/// Virtual call for combo boxes.
		/// </summary>
		/// <param name="key">Settings environment key.</param>
		public override void TransferParameterToSettings(EnvironmentKey_c key)
		{
		}

		/// <summary>
		/// Transfer characteristics of an individual controlette binding from its settings.
		/// Virtual call for combo boxes.
		/// </summary>
		/// <param name="key">Settings environment key.</param>
		public override void TransferParameterFromSettings(EnvironmentKey_c key)
		{
		}

		/// <summary>
		/// Transfer characteristics of an individual controlette binding back to the its settings.
		/// Virtual call for combo boxes.
		/// </summary>
		/// <param name="key">Settings environment key.</param>
		public override void TransferParameterToRegistry(RegistryEnvironmentKey_c key)
		{
			// fetch string from registry key position
			string envName = key.Value;
			// The registry stores the selected index, not the item text. Reordering or inserting
			// items therefore changes what a stored value means.
			int value = this.ComboBoxIndex;
			WpfRegistrycontrol reg = new WpfRegistrycontrol(envName);
			reg.SetValue(envName, value);
		}

		/// <summary>
		/// Transfer characteristics of an individual controlette binding from its settings.
		/// Virtual call for combo boxes.
		/// </summary>
		/// <param name="key">Settings environment key.</param>
		public override void TransferParameterFromRegistry(RegistryEnvironmentKey_c key)
		{
			// fetch string from registry key position
			string envName = key.Value;
            WpfRegistrycontrol reg = new WpfRegistrycontrol(envName);
			// The seed value of 0 is used only if the read succeeds. On failure the current
			// selection is kept unchanged.
			int index = 0;
			// set in the replacement text
			if (reg.GetIntValue(envName, ref index))
			{
				// The stored index is not range checked. A value past the end of the list goes
				// straight to the bound SelectedIndex.
				ComboBoxIndex = index;
			}
		}

		/// <summary>
		/// Adds an additional comboBox item.
		/// </summary>
		/// <param name="nameKey">Localized name.</param>
		/// <returns>Returns the index of the added item.</returns>
		/// Support for XML file based options choice entry.
		public int AddItem(string nameKey)
		{
			// Add the combo item.
			m_typeCollection.Add(nameKey);
			// Return the index
			return m_typeCollection.Count - 1;
		}

		/// <summary>
		/// Gets the item at a specific index.
		/// </summary>
		/// <param name="index">Index to find.</param>
		/// <returns>Combo string at index.</returns>
		public string GetItemString(int index)
		{
			// An index outside 0 to Count-1 throws ArgumentOutOfRangeException.
			return m_typeCollection[index];
		}

		/// <summary>
		/// Gets the a combo string at a specific index.
		/// </summary>
		/// <param name="item">Combo string to look for.</param> 
		/// <returns>Returns true if the item is contained in the combo list.</returns>
		public bool ContainsItem(string item)
		{
			// Matching uses string equality on the stored text. After a dynamic reload the stored
			// text is the resolved string, not the resource id.
			if (m_typeCollection.Contains(item))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Re-sets an existing item at a specific index.
		/// </summary>
		/// <param name="i">Index to reset.</param>
		/// <param name="localizedName">Localized name.</param>
		public void SetItemString(int i, string localizedName)
		{
			m_typeCollection[i] = localizedName;
		}

		/// <summary>
		/// Gets the number of existing items.
		/// </summary>
		/// <returns>Number of existing items.</returns>
		public int getItemCount()
		{
			return m_typeCollection.Count;
		}

		/// <summary>Removes item string from the current collection by name.</summary>
		/// <param name="name">Name of the combo string to be removed.</param>
		public void RemoveItemString(string name)
		{
			if (m_typeCollection.Contains(name))
			{
				// Remove takes out only the first matching string. AddItem allows duplicates, so
				// later copies stay in the list.
				m_typeCollection.Remove(name);
			}
		}

		/// <summary>
		/// Virtual method for each UI item to update selected resource strings from the resource dictionaries.
		/// Called when stock resource dictionaries are updated.
		/// </summary>
		public override void LoadDynamicResources()
		{
			// A fresh collection is built and then swapped in. The view rebinds to it through the
			// ComboBoxStrings notification, not through item-level changes.
			ComboBoxItemCollection newCollection = new ComboBoxItemCollection();

			// Loop through all of the stored resource id's for 
			// comboboxes loaded by the static resource call.
			foreach (string id in m_typeCollection)
			{
				// Try to load the resource again
				object res = Ui.FindStringResource(id);

				// String resource found?
				if (res != null)
				{
					// Resources that are missing or are not strings are dropped. The list can
					// shrink, which shifts the positions of every later item relative to any
					// index-keyed mapping.
					if (res is string)
					{
						string s = res as string;
						newCollection.Add(s);
					}
				}
			}

			// From here on the items hold resolved text, not ids. Calling this again looks up that
			// text as a resource id.
			m_typeCollection = newCollection;
			// The whole collection has been replaced, so the binding must be told to re-read the
			// property.
			NotifyPropertyChanged("ComboBoxStrings");
		}

		/// <summary>
		/// Virtual method for each UI item to update selected resource strings from the resource dictionaries.
		/// Called when stock resource dictionaries are updated.
		/// </summary>
		public void LoadResources()
		{
			// The collection is left as it is. This only asks the view to re-read it.
			NotifyPropertyChanged("ComboBoxStrings");
		}

		/// <summary>Gets the current combobox string collection. </summary>
		public ComboBoxItemCollection ComboBoxStrings
		{
			get
			{
				return m_typeCollection;
			}
		}

		/// <summary>Gets or sets the index that indicates what combobox value is selected. </summary>
		public int ComboBoxIndex
		{
			get
			{
				return m_index;
			}

			set
			{
				m_index = value;
				// The notification is raised even when the index is unchanged.
				NotifyPropertyChanged("ComboBoxIndex");
			}
		}

		/// <summary>
		/// Connects the underlying WPF FrameworkElement derived object to the View-Model binding by a call to a WPF
		/// FrameworkElement.SetBinding method if applicable.  In the case of the ComboBoxBinding_c class, this just does
		/// an override of the BindingNode_c.ConnectBinding method to add in combo-specific set up methods.
		/// </summary>
		/// <param name="element">WPF FrameworkElement derived binding target to connect to the View-Model.</param>
		public override void ConnectBinding(FrameworkElement element)
		{
			// Set up the base class binding, which checks permissions and active states.
			base.ConnectBinding(element);

			// We are modifying the View (WPF FrameworkElement derived), hence, TwoWay.
			if (element is ComboBox)
			{
				// Set up the View to follow updates in the Model that need to keep the View updated.
				element.SetBinding(ComboBox.ItemsSourceProperty, string.Format("{0}.ComboBoxStrings", Name));

				// Define a Binding that sets and keeps the combo box index synched with the model.
				element.SetBinding(ComboBox.SelectedIndexProperty, string.Format("{0}.ComboBoxIndex", Name));
			}
		}

		/// <summary>
		/// Virtual method for a combo-box like object to react to an item being selected by an
		/// external source - such as a command script. 
		/// </summary>
		/// <param name="selected">Item being selected.</param>
		public override void OnItemSelected(string selected)
		{
			// IndexOf returns the first match, so with duplicate strings the earliest one is
			// selected.
			int index = m_typeCollection.IndexOf(selected);
			if (index != -1)
			{
				this.ComboBoxIndex = index;
			}
			else
			{
				// An unknown item throws instead of being ignored, so a script naming a missing
				// entry fails loudly.
				throw new ApplicationException(string.Format("Invalid combo box item {0}", selected));
			}
		}

		/// <summary>Clears existing combobox entries. </summary>
		public void ClearItems()
		{
			// Only the strings are cleared. The selected index and, in the value subclass, the
			// value dictionary are left as they are.
			m_typeCollection.Clear();
		}

		/// <summary>ComboBox item collection. </summary>
		public class ComboBoxItemCollection : ObservableCollection<string>
		{
			/// <summary>Initializes a new instance of the ComboBoxItemCollection class. </summary>
			public ComboBoxItemCollection() : base()
			{
			}
		}
	}

	/// <summary>
    /// ComboBoxValueBinding_c class.
    /// Implements combobox control with numeric model values to eliminate index duplication.
    /// </summary>
    public class ComboBoxValueBinding_c : ComboBoxBinding_c
	{
		/// <summary>ComboBox item/value dictionary. </summary>
		private ComboBoxValueDictionary_c m_valueDictionary = new ComboBoxValueDictionary_c();

		/// <summary> Set to true if the UI translates the values. </summary>
		/// <remarks>
		/// Tells ComboBoxValueBinding_c that the translation will be dynamic, so used by an external command.
		/// </remarks>
		private bool m_translation;

		/// <summary>Initializes a new instance of the ComboBoxValueBinding_c class. </summary>
		public ComboBoxValueBinding_c()
			:base()
		{
		}

		/// <summary>
		/// Add a combo value entry.
		/// </summary>
		/// <param name="index">Index of the entry - refers to a combo item.</param>
		/// <param name="entry">Entry Resource ID.</param>
		/// <param name="modelValue">Value that will be written to the model reflecting the choice of entry.</param>
		public void AddItemEntry(int index, string entry, int modelValue)
		{
			// Add the combo item.
			AddItem(entry);

			// Perform the entry if this is the first entry for an index.
			if (!m_valueDictionary.ContainsKey(index))
			{
				// The first value given for an index wins and later ones are ignored. The item
				// string is still added every time, so repeating an index leaves the strings and
				// the dictionary keys out of step.
				m_valueDictionary[index] = modelValue;
			}
		}

		/// <summary>
		/// ADd a combo value entry.
		/// </summary>
		/// <param name="index">Index of the entry - refers to a combo item.</param>
		/// <param name="entry">Entry Resource ID.</param>
		/// <param name="modelValue">Value that will be written to the model reflecting the choice of entry.</param>
		public void AddItemEntry(int index, string entry, string modelValue)
		{
			// Add the combo item.
			AddItem(entry);

			// Perform the entry if this is the first entry for an index.
			if (!m_valueDictionary.ContainsKey(index))
			{
				// The value is kept as an object here. Model values for the same control can
				// therefore mix ints and strings, and both the packet setter and getCurrentValue
				// must cope with that.
				m_valueDictionary[index] = modelValue;
			}
		}

		/// <summary>
		/// Transfer characteristics of an individual controlette binding back to the its model.
		/// Adds in the combo-specific parameters to the data packet setting method.
		/// </summary>
		/// <param name="setMethod">Data packet setting method.</param>
		/// <param name="dataPacket">Underlying model data packet.</param>
		public override void TransferParameterToPacket(MethodInfo setMethod, object dataPacket)
		{
			// Make sure there is a key for this combobox
			if (m_valueDictionary.ContainsKey(this.ComboBoxIndex))
			{
				// Make sure value actually sets the current state of the combo box
				object val = m_valueDictionary[this.ComboBoxIndex];
				// MethodInfo.Invoke takes its arguments as an object array. The boxed int or
				// string is passed to the setter as stored.
				object[] arguments = {val};
				// When the current index has no mapping, nothing is written and the packet keeps
				// its old value.
				setMethod.Invoke(dataPacket, arguments);
			}
		}

		/// <summary>Gets the current value indicated by the current comboBox item.</summary>
		/// <returns>String value.</returns>
		public string getCurrentValue()
		{
			// The value that will be returned
			string val = null;

			// Make sure there is a key for this combobox
			if (m_valueDictionary.ContainsKey(this.ComboBoxIndex))
			{
				// Make sure value actually sets the current state of the combo box
				val = m_valueDictionary[this.ComboBoxIndex] as string;
			}

			// Returns null when the index has no mapping or when the mapped value is an int rather
			// than a string.
			return val;
		}

		/// <summary>
		/// Transfer characteristics of an individual controlette binding from the its model.
		/// Virtual call for combo boxes.
		/// </summary>
		/// <param name="getMethod">Data packet retrieving method.</param>
		/// <param name="dataPacket">Underlying model data packet.</param>
		public override void TransferParameterFromPacket(MethodInfo getMethod, object dataPacket)
		{
			// Get the value in the packet.
			object value = getMethod.Invoke(dataPacket, null);

			// Make sure entry that was read is actually in the dictionary.
			if (m_valueDictionary.ContainsValue(value))
			{
				// Find the associated index and set it into the DLL.
				foreach (KeyValuePair<int, object> pair in m_valueDictionary)
				{
					// Is this it?
					if (pair.Value.Equals(value))
					{
						// Match, set this index in.
						this.ComboBoxIndex = pair.Key;
						// When several indices map to the same value, the first one found in the
						// dictionary's enumeration wins. Equals compares boxed values by value, so
						// int 3 matches int 3 but not the string "3".
						break;
					}
				}
			}
		}

		/// <summary>
		/// Virtual method for each UI item to update selected resource strings from the resource dictionaries.
		/// Called when stock resource dictionaries are updated.
		/// </summary>
		public override void LoadDynamicResources()
		{
			// Called by the Options_c DLL in response to a menu item thus requiring a translation.
			if (m_translation)
			{
				// The dynamic path rebuilds the strings from resource ids. It applies only when
				// SetDynamicTranslation(true) was called.
				base.LoadDynamicResources();
			}
			else
			{
				// Otherwise the strings are kept and the view is only asked to refresh.
				LoadResources();
			}
		}

		/// <summary>Clears the contents of the internal dictionary.</summary>
		public void clearValueDictionary()
		{
			// Only the value mapping is cleared. The item strings stay, so items without a mapping
			// write nothing to the packet.
			m_valueDictionary.Clear();
		}

		/// <summary>Sets the value of the <see cref="m_translation" /> field. </summary>
		/// <remarks>
		/// Tells ComboBoxValueBinding_c that the translation will be dynamic, so used by an external command.
		/// </remarks>
		/// <param name="value">Set to true if the UI translates the values.</param>
		public void SetDynamicTranslation(bool value)
		{
			// This must be set before LoadDynamicResources runs for the choice to take effect.
			m_translation = value;
		}

		/// <summary>ComboBox item/value dictionary. </summary>
		private class ComboBoxValueDictionary_c : Dictionary<int, object>
		{
			/// <summary>Initializes a new instance of the ComboBoxValueDictionary_c class. </summary>
			public ComboBoxValueDictionary_c()
				: base(8)
			{
			}
		}
	}

	/// <summary>
    /// ListBoxItem_c abstract class.
    /// </summary>
    public abstract class ListBoxItem_c
	{
		/// <summary> Item binding. </summary>
		private BindingNode_c m_binding;

		/// <summary> Item. </summary>
		private ListBoxItem m_listBoxItem = new ListBoxItem();

		/// <summary>Initializes a new instance of the ListBoxItem_c class. </summary>
		/// <param name="binding">Item binding.</param>
		public ListBoxItem_c(BindingNode_c binding)
		{
			// The binding must be stored before ItemString is read below. The derived ItemString
			// getters dereference Binding, and they run from this base constructor before the
			// derived constructor body.
			m_binding = binding;
			// The content is captured once. Later resource changes do not update the shown text.
			m_listBoxItem.Content = ItemString;
			// The tag links the WPF item back to this wrapper, so a selection in the popup can
			// find and run its command.
			m_listBoxItem.Tag = this;
		}

		/// <summary>Gets the <see cref="ItemString" /> field. </summary>
		public abstract string ItemString
		{
			get;
		}

		/// <summary>Gets the <see cref="m_listBoxItem" /> field. </summary>
		public ListBoxItem Item
		{
			get
			{
				return m_listBoxItem;
			}
		}

		/// <summary>Gets the <see cref="m_binding" /> field. </summary>
		public BindingNode_c Binding
		{
			get
			{
				return m_binding;
			}
		}

		/// <summary>Runs the command associated with this <see cref="ListBoxItem_c" /> instance. </summary>
		public abstract void RunCommand();
	}

	/// <summary>
    /// AutoSizeItem_c class.
    /// </summary>
    public class AutoSizeItem_c : ListBoxItem_c
	{
		/// <summary>Initializes a new instance of the AutoSizeItem_c class. </summary>
		/// <param name="binding">AutoSizeItem_c binding.</param>
		public AutoSizeItem_c(BindingNode_c binding)
			: base(binding)
		{
		}

		/// <summary>Gets a string name for this instance. </summary>
		public override string ItemString
		{
			get
			{
				// Binding must not be null, because the Ui lookup goes through it.
				return Binding.Ui.FindStringResource("UserInterface_c.AutoSize");
			}
		}

		/// <summary>Runs the command associated with this <see cref="AutoSizeItem_c" /> instance. </summary>
		public override void RunCommand()
		{
			((Binding as SelectionBinding_c)).Autosize = true;
		}
	}

	/// <summary>
    /// DeleteSelectionItem_c class.
    /// </summary>
    public class DeleteSelectionItem_c : ListBoxItem_c
	{
		/// <summary>Initializes a new instance of the DeleteSelectionItem_c class. </summary>
		/// <param name="binding">DeleteSelectionItem_c binding.</param>
		public DeleteSelectionItem_c(BindingNode_c binding)
			: base(binding)
		{
		}

		/// <summary>Gets a string name for this instance. </summary>
		public override string ItemString
		{
			get
			{
				return Binding.Ui.FindStringResource("UserInterface_c.Delete");
			}
		}

		/// <summary>Runs the command associated with this <see cref="DeleteSelectionItem_c" /> instance. </summary>
		public override void RunCommand()
		{
			((Binding as SelectionBinding_c)).DeleteSelections(false);
		}
	}

	/// <summary>
    /// ClearSelectionsItem_c class.
    /// </summary>
    public class ClearSelectionsItem_c : ListBoxItem_c
	{
		/// <summary>Initializes a new instance of the ClearSelectionsItem_c class. </summary>
		/// <param name="binding">ClearSelectionsItem_c binding.</param>
		public ClearSelectionsItem_c(BindingNode_c binding)
			: base(binding)
		{
		}

		/// <summary>Gets a string name for this instance. </summary>
		public override string ItemString
		{
			get
			{
				return Binding.Ui.FindStringResource("UserInterface_c.ClearSelections");
			}
		}

		/// <summary>Runs the command associated with this <see cref="ClearSelectionsItem_c" /> instance. </summary>
		public override void RunCommand()
		{
			((Binding as SelectionBinding_c)).DeleteSelections(true);
		}
	}

	/// <summary>
    /// ResetManipulatorsItem_c class.
    /// </summary>
    public class ResetManipulatorsItem_c : ListBoxItem_c
	{
		/// <summary>Initializes a new instance of the ResetManipulatorsItem_c class. </summary>
		/// <param name="binding">ResetManipulatorsItem_c binding.</param>
		public ResetManipulatorsItem_c(BindingNode_c binding)
			: base(binding)
		{
		}

		/// <summary>Gets a string name for this instance. </summary>
		public override string ItemString
		{
			get
			{
				return Binding.Ui.FindStringResource("RestoreDefaultValue");
			}
		}

		/// <summary>Runs the command associated with this <see cref="ResetManipulatorsItem_c" /> instance. </summary>
		public override void RunCommand()
		{
			(Binding as SelectionBinding_c).NotifyResetManipulators();
		}
	}

	/// <summary>
    /// ItemList_c class.
    /// </summary>
    public class ItemList_c : ObservableCollection<ListBoxItem_c>
	{
		/// <summary>Initializes a new instance of the ItemList_c class. </summary>
		/// <remarks>
		/// You should add items to the ItemList_c as appropriate for the control being used for selection.
		/// </remarks>
		public ItemList_c()
			: base()
		{
		}

		/// <summary>Initializes a new instance of the <see cref="ItemList_c "/> class. </summary>
		/// <param name="otherList">Other list.</param>
		public ItemList_c(ItemList_c otherList)
			: base()
		{
			// Only references are copied, so both lists share the same item objects and their
			// ListBoxItem elements.
			foreach (ListBoxItem_c item in otherList)
			{
				this.Add(item);
			}
		}
	}

	/// <summary>
    /// ListBoxBinding_c class.
    /// </summary>
    public class ListBoxBinding_c
	{
		/// <summary> Parent binding binding. </summary>
		private BindingNode_c m_parentBinding;

		/// <summary> The popup menu. </summary>
		private Popup m_popup = new Popup();

		/// <summary> The list of menu items for this list box. </summary>
		private ListBox m_listBox = new ListBox();

		/// <summary> Menu entries. </summary>
		private ItemList_c m_entryList = new ItemList_c();

		/// <summary>Initializes a new instance of the ListBoxBinding_c class. </summary>
		/// <param name="parentBinding">Parent list box binding.</param>
		public ListBoxBinding_c(BindingNode_c parentBinding)
		{
			// Building this object opens the pop-up right away when there is something to show. No
			// separate open call exists.
			m_popup.Child = m_listBox;
			m_parentBinding = parentBinding;
			object popupStyleRes = m_parentBinding.Ui.FindSwResource("PMListBox");
			object popupItemStyleRes = m_parentBinding.Ui.FindSwResource("ListBox_ItemContainerStyle");
			m_popup.KeyDown += ListBoxKeyDown;
			m_popup.Closed += m_popup_Closed;
			m_popup.MouseWheel += ListBoxMouseWheel;
			// With MousePoint placement the pop-up appears at the cursor over the parent element,
			// which suits a right-click menu.
			m_popup.PlacementTarget = parentBinding.Element;
			m_popup.Placement = PlacementMode.MousePoint;

			// Both styles must resolve to Style objects. Without them no menu is built.
			if (popupStyleRes != null && popupStyleRes is Style && popupItemStyleRes != null && popupItemStyleRes is Style)
			{
				// Have style.
				Style popupListStyle = popupStyleRes as Style;
				Style popupListItemStyle = popupItemStyleRes as Style;

				// The parent binding fills the entry list. An empty list leaves the menu unbuilt.
				m_parentBinding.createContextMenuEntries(this.ItemEntries);

				if (this.ItemEntries.Count > 0)
				{
					ResourceDictionary dict = new ResourceDictionary();
					// A siteoforigin pack URI resolves against the folder the application was
					// launched from, not against an embedded resource.
					dict.Source = new Uri("pack://siteoforigin:,,,/SWPMResourceDictionary.xaml", UriKind.RelativeOrAbsolute);

					// Create Popup list box.
					m_listBox.Style = popupListStyle;
					m_listBox.ItemContainerStyle = popupListItemStyle;
					// The data context is this object, so XAML in the styles can bind to
					// ItemEntries.
					m_listBox.DataContext = this;
					m_listBox.Resources.MergedDictionaries.Add(dict);
					// Commands run on selection change rather than on click, so each entry fires
					// the moment it is picked.
					m_listBox.SelectionChanged += m_listBox_SelectionChanged;
					foreach (ListBoxItem_c item in ItemEntries)
					{
						if (item is ClearSelectionsItem_c)
						{
							ListBox lb = item.Binding.Element as ListBox;
							SingleSelectionBinding_c ssb = item.Binding as SingleSelectionBinding_c;
							// Clear is offered only when the target list box has items and the
							// binding is not a single-selection one.
							if (lb != null && lb.Items.Count > 0 && ssb == null)
							{
								m_listBox.Items.Add(item.Item);
							}
						}
						else if (item.Binding.Element is ListBox)
						{
							// Other entries are shown only when their binding's element is a
							// ListBox.
							m_listBox.Items.Add(item.Item);
						}
					}

					if (m_listBox.Items.Count > 0)
					{
						// Suppress ESC character handling by main window while the menu is open;
						// Closed allows it again.
						m_parentBinding.Ui.SuppressEscapeHandler = true;
						// StaysOpen is set to false after opening, so a click outside closes the
						// menu and raises Closed.
						m_popup.IsOpen = true;
						m_popup.StaysOpen = false;
					}
				}
			}
		}

		/// <summary>
		/// Hopefully triggered when an item is selected in the list box.
		/// </summary>
		/// <param name="sender">Send object.</param>
		/// <param name="e">Event arguments.</param>
		private void m_listBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			ListBox popupListBox = sender as ListBox;
			if (popupListBox != null)
			{
				object item = popupListBox.SelectedItem;
				if (item != null)
				{
					ListBoxItem listItem = item as ListBoxItem;
					if (listItem != null)
					{
						object tag = listItem.Tag;
						if (tag != null)
						{
							ListBoxItem_c customItem = tag as ListBoxItem_c;
							if (customItem != null)
							{
								// Every cast in this chain is guarded, so a foreign item does
								// nothing instead of throwing.
								customItem.RunCommand();
							}
						}
					}
				}
			}

			// Always wrap things up by closing the popup.
			m_popup.IsOpen = false;
		}

		/// <summary>
		/// Popup closed.
		/// </summary>
		/// <param name="sender">Send object.</param>
		/// <param name="e">Event arguments.</param>
		private void m_popup_Closed(object sender, EventArgs e)
		{
			// Allow ESC character handling by main window.
			m_parentBinding.Ui.SuppressEscapeHandler = false;
		}

		/// <summary>
		/// Key pressed.
		/// </summary>
		/// <param name="sender">Send object.</param>
		/// <param name="e">Event arguments.</param>
		private void ListBoxKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
		{
			// Escape closes the menu here because the main window's Escape handling is suppressed
			// while it is open.
			if (e.Key == Key.Escape)
			{
				m_popup.IsOpen = false;
			}
		}

		/// <summary>
		/// Mouse wheel.
		/// </summary>
		/// <param name="sender">Send object.</param>
		/// <param name="e">Event arguments.</param>
		private void ListBoxMouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
		{
			// Any wheel movement closes the menu rather than scrolling it.
			m_popup.IsOpen = false;
		}

		/// <summary> Closes the item dialog. </summary>
		public void CloseItem()
		{
			m_popup.IsOpen = false;
		}

		/// <summary>Gets the <see cref="m_entryList" /> field. </summary>
		public ItemList_c ItemEntries
		{
			get
			{
				return m_entryList;
			}
		}
	}

	/// <summary> 
    /// ControlAttribute class is the base class for all attributes returned in a UiAttrs
	/// call that can decorate property attributes to give extra information to a binding.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
	public abstract class ControlAttribute : UiAttribute
	{
		/// <summary>Applies attribute to the contained binding node. </summary>
		/// <param name="root">Root attribute that contains the binding node to decorate.</param>
		/// <param name="node"> Node to be decorated.</param>
		public abstract void ApplyAttribute(RootGroupAttribute root, BindingNode_c node);

		/// <summary>Apply attribute to the contained binding node, passing along the prior binding node to
		/// allow the first to update itself. This is required for the BoolDependentAttribute..  </summary>
		/// <param name="root">Root attribute that contains the binding node to decorate.</param>
		/// <param name="node">Node to be decorated.</param>
		/// <param name="otherNode">Other node - an attribute defining a node will pass itself as the prior node to the next.</param>
		public virtual void ApplyAttribute(RootGroupAttribute root, BindingNode_c node, BindingNode_c otherNode)
		{
		}
	}

	/// <summary>
    /// DebugControlsAttribute class.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
	public class DebugControlsAttribute : ControlAttribute
	{
		/// <summary>Initializes a new instance of the DebugControlsAttribute class. </summary>
		public DebugControlsAttribute()
		{
		}

		/// <summary>Applies attribute to the contained binding node. </summary>
		/// <param name="root">Root attribute that contains the binding node to decorate.</param>
		/// <param name="node"> Node to be decorated.</param>
		public override void ApplyAttribute(RootGroupAttribute root, BindingNode_c node)
		{
			// This sets a flag on the root group, not on the node, so it affects the whole group.
			root.DebugControls = true;
		}
	}

	/// <summary> 
    /// InactiveStateAttribute class is the tag returned in a UiAttrs call
	/// that defines the behavior of a WPF control in a group.
	/// </summary>
	public class InactiveStateAttribute : ControlAttribute
	{
		/// <summary> The state of the binding in the ui. </summary>
		private InactiveState_e m_state = InactiveState_e.eDisabled;

		/// <summary>Initializes a new instance of the InactiveStateAttribute class. </summary>
		/// <param name="state">State of the inactive state.</param>
		public InactiveStateAttribute(InactiveState_e state)
		{
			m_state = state;
		}

		/// <summary>Applies attribute to the contained binding node. </summary>
		/// <param name="root">Root attribute that contains the binding node to decorate.</param>
		/// <param name="node"> Node to be decorated.</param>
		public override void ApplyAttribute(RootGroupAttribute root, BindingNode_c node)
		{
			// With no attribute present, the default is decided by the node, not by this field's
			// eDisabled initial value.
			node.ControlAction = m_state;
		}
	}

	/// <summary> 
    /// HandleTabKeyAttribute is the tag returned in a UiAttrs call
	/// that defines whether or not the window will analyze a tab key press.
	/// </summary>
	public class HandleTabKeyAttribute : ControlAttribute
	{
		/// <summary> The state of the binding. </summary>
		private bool m_state;

		/// <summary>Initializes a new instance of the HandleTabKeyAttribute class. </summary>
		public HandleTabKeyAttribute()
		{
			// The mere presence of this attribute means true. There is no way to pass false.
			m_state = true;
		}

		/// <summary>Applies attribute to the contained binding node. </summary>
		/// <param name="root">Root attribute that contains the binding node to decorate.</param>
		/// <param name="node"> Node to be decorated.</param>
		public override void ApplyAttribute(RootGroupAttribute root, BindingNode_c node)
		{
			node.HandleTabKey = m_state;
		}
	}

	/// <summary> 
    /// ComboBoxItemValueAttribute class, a ControlAttribute, defines a mapping
	/// between a tuple of information needed to put a new combo-string entry
	/// into a combo value binding.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
	public class ComboBoxItemValueAttribute : ControlAttribute
	{
		/// <summary> The entry index. </summary>
		private int m_index;

		/// <summary> Value of the entry. </summary>
		private int m_modelValue;

		/// <summary> Entry name. </summary>
		private string m_entry = "";

		/// <summary>Initializes a new instance of the ComboBoxItemValueAttribute class. </summary>
		/// <param name="index">The entry index.</param>
		/// <param name="entry">Entry name.</param>
		/// <param name="modelValue">Value of the entry.</param>
		public ComboBoxItemValueAttribute(int index, string entry, int modelValue)
		{
			// The entry is a resource id. The index and model value feed
			// ComboBoxValueBinding_c.AddItemEntry, where the first value given for an index wins.
			m_index = index;
			m_entry = entry;
			m_modelValue = modelValue;
		}

		/// <summary>Applies attribute to the contained binding node. </summary>
		/// <param name="root">Root attribute that contains the binding node to decorate.</param>
		/// <param name="node"> Node to be decorated.</param>
		public override void ApplyAttribute(RootGroupAttribute root, BindingNode_c node)
		{
			// Is this a combo value binding node?
			if (node is ComboBoxValueBinding_c)
			{
				// Add in the string resource entry resource id
				// as a string and the desired model value.
				((node as ComboBoxValueBinding_c)).AddItemEntry(m_index, m_entry, m_modelValue);
			}
		}
	}

	/// <summary>
    /// BoolDependentAttribute class.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
	public class BoolDependentAttribute : ControlAttribute
	{
		/// <summary> Parent controlette property decoration name. </summary>
		private string m_otherBoolProperty;

		/// <summary> Parent expander. </summary>
		private ExpanderBinding_c m_parentExpander;

		/// <summary>Initializes a new instance of the BoolDependentAttribute class. </summary>
		/// <param name="otherBoolProperty">Parent controlette property decoration name.</param>
		public BoolDependentAttribute(string otherBoolProperty)
		{
			m_otherBoolProperty = otherBoolProperty;
		}

		/// <summary>Applies attribute to the contained binding node. </summary>
		/// <param name="root">Root attribute that contains the binding node to decorate.</param>
		/// <param name="node"> Node to be decorated.</param>
		public override void ApplyAttribute(RootGroupAttribute root, BindingNode_c node)
		{
		}

		/// <summary>Apply attribute to the contained binding node, passing along the prior binding node to
		/// allow the first to update itself. This is required for the BoolDependentAttribute..  </summary>
		/// <param name="root">Root attribute that contains the binding node to decorate.</param>
		/// <param name="node">Node to be decorated.</param>
		/// <param name="otherNode">Other node - an attribute defining a node will pass itself as the prior node to the next.</param>
		public override void ApplyAttribute(RootGroupAttribute root, BindingNode_c node, BindingNode_c otherNode)
		{
			// Only a bool node paired with an expander as the other node is linked. Any other
			// pairing is silently ignored.
			BoolBinding_c boolBinding = node as BoolBinding_c;
			ExpanderBinding_c expanderBinding = otherNode as ExpanderBinding_c;

			if (boolBinding != null && expanderBinding != null)
			{
				boolBinding.ParentExpander = expanderBinding;
			}
		}

		/// <summary>Gets or sets the parent group name. </summary>
		public string ParentName
		{
			get
			{
				return m_otherBoolProperty;
			}

			set
			{
				m_otherBoolProperty = value;
			}
		}

		/// <summary>Gets or sets the parent expander. </summary>
		public ExpanderBinding_c ParentExpander
		{
			get
			{
				return m_parentExpander;
			}

			set
			{
				m_parentExpander = value;
			}
		}
	}

	/// <summary>
    /// FocusFirstAttribute class.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
	public class FocusFirstAttribute : ControlAttribute
	{
		/// <summary>Initializes a new instance of the FocusFirstAttribute class. </summary>
		public FocusFirstAttribute()
		{
		}

		/// <summary>Applies attribute to the contained binding node. </summary>
		/// <param name="root">Root attribute that contains the binding node to decorate.</param>
		/// <param name="node"> Node to be decorated.</param>
		public override void ApplyAttribute(RootGroupAttribute root, BindingNode_c node)
		{
			// If several nodes carry this attribute, which one gets focus depends on code that
			// reads the flag.
			node.FirstInGroupToGetFocus = true;
		}
	}

	/// <summary>
    /// PreventDeselect = Youmeanonlyonecanbeselected attribute.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
	public class PreventDeselectAttribute : ControlAttribute
	{
		/// <summary>Initializes a new instance of the PreventDeselectAttribute class. </summary>
		public PreventDeselectAttribute()
		{
		}

		/// <summary>Applies attribute to the contained binding node. </summary>
		/// <param name="root">Root attribute that contains the binding node to decorate.</param>
		/// <param name="node"> Node to be decorated.</param>
		public override void ApplyAttribute(RootGroupAttribute root, BindingNode_c node)
		{
			// The flag is set on any node type. Only nodes that read it change behaviour.
			node.PreventDeselect = true;
		}
	}

	/// <summary>
    /// FirstSelectionAttribute class.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
	public class FirstSelectionAttribute : ControlAttribute
	{
		/// <summary>Initializes a new instance of the FirstSelectionAttribute class. </summary>
		public FirstSelectionAttribute()
		{
		}

		/// <summary>Applies attribute to the contained binding node. </summary>
		/// <param name="root">Root attribute that contains the binding node to decorate.</param>
		/// <param name="node"> Node to be decorated.</param>
		public override void ApplyAttribute(RootGroupAttribute root, BindingNode_c node)
		{
			SelectionBinding_c selectionBinding = node as SelectionBinding_c;

			if (selectionBinding != null)
			{
				// Nodes that are not selection bindings ignore this attribute.
				selectionBinding.FirstSelection = true;
			}
		}
	}

	/// <summary>
    /// SelectionManagerAttribute class.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
	public class SelectionManagerAttribute : ControlAttribute
	{
		/// <summary>Initializes a new instance of the SelectionManagerAttribute class. </summary>
		public SelectionManagerAttribute()
		{
		}

		/// <summary>Applies attribute to the contained binding node. </summary>
		/// <param name="root">Root attribute that contains the binding node to decorate.</param>
		/// <param name="node"> Node to be decorated.</param>
		public override void ApplyAttribute(RootGroupAttribute root, BindingNode_c node)
		{
			SelectionBinding_c selectionBinding = node as SelectionBinding_c;

			if (selectionBinding != null)
			{
				// Nodes that are not selection bindings ignore this attribute.
				selectionBinding.UseSelectionManager = true;
			}
		}
	}

	/// <summary>
    /// NearPointAttribute class.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
	public class NearPointAttribute : ControlAttribute
	{
		/// <summary> The type of data packet. </summary>
		private Type m_dataPacketType;

		/// <summary> Property path. </summary>
		private string m_propertyPath = "";

		/// <summary> Near point path. </summary>
		private string m_nearPointPath = "";

		/// <summary>Initializes a new instance of the NearPointAttribute class. </summary>
		/// <param name="dataPacketType">Type of the packet.</param>
		/// <param name="propertyPath">Path to the data property.</param>
		/// <param name="nearPointPath">Path to the near point.</param>
		public NearPointAttribute(Type dataPacketType, string propertyPath, string nearPointPath)
		{
			m_dataPacketType = dataPacketType;
			m_propertyPath = propertyPath;
			m_nearPointPath = nearPointPath;
		}

		/// <summary>Applies attribute to the contained binding node. </summary>
		/// <param name="root">Root attribute that contains the binding node to decorate.</param>
		/// <param name="node"> Node to be decorated.</param>
		public override void ApplyAttribute(RootGroupAttribute root, BindingNode_c node)
		{
			// The key is matched on packet type, property path and the LeafNodeAttribute type. All
			// three must equal those used when the node was registered.
			DataNodeKey_c leafNodeKey = new DataNodeKey_c(m_dataPacketType, m_propertyPath, typeof(LeafNodeAttribute));
			if (root.NodeDictionary.ContainsKey(leafNodeKey))
			{
				// A registered node that is not a SelectionAttribute is skipped without error.
				SelectionAttribute leafNode = root.NodeDictionary[leafNodeKey] as SelectionAttribute;
				if (leafNode != null)
				{
					// Find the reflection for the leaf property for faster runtime reflection.
					leafNode.NearPointProperty = new PacketPropertyFinder_c(m_dataPacketType, LeafProperty).LeafProperty;
				}
			}
		}

		/// <summary>Gets the <see cref="LeafProperty" /> field. </summary>
		private string LeafProperty
		{
			get
			{
				// A path with no dot is used whole. For example, "Point" gives "Point".
				if (!m_nearPointPath.Contains("."))
				{
					return m_nearPointPath;
				}

				// Only the text after the first dot is kept. For example, "Packet.Point" gives
				// "Point" and "A.B.C" gives "B.C".
				return m_nearPointPath.Substring(m_nearPointPath.IndexOf(".") + 1);
			}
		}
	}

	/// <summary>
	/// ScreenPointAttribute class.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
	public class ScreenPointAttribute : ControlAttribute
	{
		/// <summary> The type of data packet. </summary>
		private Type m_dataPacketType;

		/// <summary> Property path. </summary>
		private string m_propertyPath = "";

		/// <summary> Screen point path. </summary>
		private string m_screenPointPath = "";

		/// <summary>Initializes a new instance of the ScreenPointAttribute class. </summary>
		/// <param name="dataPacketType">Type of the packet.</param>
		/// <param name="propertyPath">Path to the data property.</param>
		/// <param name="nearPointPath">Path to the near point.</param>
		public ScreenPointAttribute(Type dataPacketType, string propertyPath, string nearPointPath)
		{
			m_dataPacketType = dataPacketType;
			m_propertyPath = propertyPath;
			m_screenPointPath = nearPointPath;
		}

		/// <summary>Applies attribute to the contained binding node. </summary>
		/// <param name="root">Root attribute that contains the binding node to decorate.</param>
		/// <param name="node"> Node to be decorated.</param>
		public override void ApplyAttribute(RootGroupAttribute root, BindingNode_c node)
		{
			// The key must match the registered leaf node on type, path and LeafNodeAttribute.
			DataNodeKey_c leafNodeKey = new DataNodeKey_c(m_dataPacketType, m_propertyPath, typeof(LeafNodeAttribute));
			if (root.NodeDictionary.ContainsKey(leafNodeKey))
			{
				SelectionAttribute leafNode = root.NodeDictionary[leafNodeKey] as SelectionAttribute;
				if (leafNode != null)
				{
					// Find the reflection for the leaf property for faster runtime reflection.
					leafNode.ScreenPointProperty = new PacketPropertyFinder_c(m_dataPacketType, LeafProperty).LeafProperty;
				}
			}
		}

		/// <summary>Gets the <see cref="LeafProperty" /> field. </summary>
		private string LeafProperty
		{
			get
			{
				if (!m_screenPointPath.Contains("."))
				{
					return m_screenPointPath;
				}

				// Only the text after the first dot is kept. For example, "X.Y" gives "Y".
				return m_screenPointPath.Substring(m_screenPointPath.IndexOf(".") + 1);
			}
		}
	}

	/// <summary>
	/// ScreenNearPointAttribute class.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
	public class ScreenNearPointAttribute : ControlAttribute
	{
		/// <summary> The type of data packet. </summary>
		private Type m_dataPacketType;

		/// <summary> Property path. </summary>
		private string m_propertyPath = "";

		/// <summary> Screen point path. </summary>
		private string m_screenPointPath = "";

		/// <summary>Initializes a new instance of the ScreenNearPointAttribute class. </summary>
		/// <param name="dataPacketType">Type of the packet.</param>
		/// <param name="propertyPath">Path to the data property.</param>
		/// <param name="nearPointPath">Path to the near point.</param>
		public ScreenNearPointAttribute(Type dataPacketType, string propertyPath, string nearPointPath)
		{
			m_dataPacketType = dataPacketType;
			m_propertyPath = propertyPath;
			m_screenPointPath = nearPointPath;
		}

		/// <summary>Applies attribute to the contained binding node. </summary>
		/// <param name="root">Root attribute that contains the binding node to decorate.</param>
		/// <param name="node"> Node to be decorated.</param>
		public override void ApplyAttribute(RootGroupAttribute root, BindingNode_c node)
		{
			// The key must match the registered leaf node on type, path and LeafNodeAttribute.
			DataNodeKey_c leafNodeKey = new DataNodeKey_c(m_dataPacketType, m_propertyPath, typeof(LeafNodeAttribute));
			if (root.NodeDictionary.ContainsKey(leafNodeKey))
			{
				SelectionAttribute leafNode = root.NodeDictionary[leafNodeKey] as SelectionAttribute;
				if (leafNode != null)
				{
					// Find the reflection for the leaf property for faster runtime reflection.
					leafNode.ScreenNearPointProperty = new PacketPropertyFinder_c(m_dataPacketType, LeafProperty).LeafProperty;
				}
			}
		}

		/// <summary>Gets the <see cref="LeafProperty" /> field. </summary>
		private string LeafProperty
		{
			get
			{
				if (!m_screenPointPath.Contains("."))
				{
					return m_screenPointPath;
				}

				// Only the text after the first dot is kept. For example, "X.Y" gives "Y".
				return m_screenPointPath.Substring(m_screenPointPath.IndexOf(".") + 1);
			}
		}
	}

	/// <summary>
    /// NearPointAllSubTypesAttribute class.
    /// </summary>
    public class NearPointAllSubTypesAttribute : UiAllSubClassAttrs
	{
		/// <summary> Point after path name. </summary>
		private string m_nearPointPath = "";

		/// <summary>Initializes a new instance of the NearPointAllSubTypesAttribute class. </summary>
		/// <param name="baseType">Base type.</param>
		/// <param name="packetPropertyPath">Packet property path.</param>
		/// <param name="nearPointPath">Near point path.</param>
		public NearPointAllSubTypesAttribute(Type baseType, string packetPropertyPath, string nearPointPath)
			: base(baseType, packetPropertyPath)
		{
			m_nearPointPath = nearPointPath;
		}

		/// <summary>Creates a near point attribute for this class attributes. </summary>
		/// <remarks>
		/// You can apply a NearPointAttribute for a specific type to all sub types of the base class
		/// after the base class has been defined in the an AllSubTypesAttribute.
		/// </remarks>
		/// <param name="subClass">Subclass.</param>
		/// <param name="path">Data property path.</param>
		/// <returns>UiAttribute.</returns>
		public override UiAttribute CreateAttr(Type subClass, string path)
		{
			// One NearPointAttribute is produced for each subclass, using that subclass as the
			// packet type and the shared near point path.
			return new NearPointAttribute(subClass, path, m_nearPointPath);
		}
	}
}
