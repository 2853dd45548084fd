/*
 * Sections holds the sections of one AppSettings in the order they were created or loaded. The
 * string indexer creates a missing section as a side effect, while Find only looks one up. Through
 * ICustomTypeDescriptor, a PropertyGrid given this object sees one ElementDescriptor per element
 * of every section shown in the grid. Each row reads and writes its IniElement directly, so grid
 * edits land in the settings and mark them changed.
 */
using System;
using System.Collections;
using System.ComponentModel;

namespace RalvoTor.XmlSettings
{
	/// <summary>
	/// The sections of an AppSettings in the order they were made. A PropertyGrid shows each
	/// section whose DisplayInPG is true as a category, with a row for each of its elements.
	/// </summary>
	public class Sections : CollectionBase, ICustomTypeDescriptor
	{
		AppSettings owner;

		internal Sections(AppSettings owner)
		{
			this.owner = owner;
		}

		/// <summary>
		/// The named section; an empty one is made when it is missing.
		/// </summary>
		public IniSettings this[string name]
		{
			get
			{
				IniSettings section = Find(name);
				if (section == null)
				{
					section = new IniSettings(owner);
					section.Name = name;
					// Creating a section does not set FileChanged, because only IniElement.Value
					// does. An empty section made only by a lookup is still written by Save.
					InnerList.Add(section);
				}
				return section;
			}
		}

		internal IniSettings Find(string name)
		{
			foreach (IniSettings section in InnerList)
			{
				if (section.Name == name)
					return section;
			}
			return null;
		}

		/// <summary>
		/// Used by Load without a name check, so sections with duplicate names can coexist, and
		/// Find returns the first of them.
		/// </summary>
		internal void Add(IniSettings section)
		{
			InnerList.Add(section);
		}

		PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties(Attribute[] attributes)
		{
			ArrayList properties = new ArrayList();
			// Rows follow section order, then element order. Hidden sections contribute no rows at
			// all.
			foreach (IniSettings section in InnerList)
			{
				if (!section.DisplayInPG)
					continue;
				foreach (IniElement element in section)
					properties.Add(new ElementDescriptor(section.Name, element));
			}
			// The typed ToArray is needed because the collection constructor takes a
			// PropertyDescriptor array, not object[].
			return new PropertyDescriptorCollection((PropertyDescriptor[])properties.ToArray(typeof(PropertyDescriptor)));
		}

		PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties()
		{
			// The attribute filter is ignored, so both overloads return the same rows.
			return ((ICustomTypeDescriptor)this).GetProperties(null);
		}

		AttributeCollection ICustomTypeDescriptor.GetAttributes()
		{
			return TypeDescriptor.GetAttributes(this, true);
		}

		string ICustomTypeDescriptor.GetClassName()
		{
			return TypeDescriptor.GetClassName(this, true);
		}

		string ICustomTypeDescriptor.GetComponentName()
		{
			return TypeDescriptor.GetComponentName(this, true);
		}

		TypeConverter ICustomTypeDescriptor.GetConverter()
		{
			return TypeDescriptor.GetConverter(this, true);
		}

		EventDescriptor ICustomTypeDescriptor.GetDefaultEvent()
		{
			return null;
		}

		PropertyDescriptor ICustomTypeDescriptor.GetDefaultProperty()
		{
			return null;
		}

		object ICustomTypeDescriptor.GetEditor(Type editorBaseType)
		{
			return null;
		}

		EventDescriptorCollection ICustomTypeDescriptor.GetEvents()
		{
			return EventDescriptorCollection.Empty;
		}

		EventDescriptorCollection ICustomTypeDescriptor.GetEvents(Attribute[] attributes)
		{
			return EventDescriptorCollection.Empty;
		}

		object ICustomTypeDescriptor.GetPropertyOwner(PropertyDescriptor pd)
		{
			// The grid passes this object back as the component. ElementDescriptor ignores that
			// argument and uses its own element.
			return this;
		}
	}

	/// <summary>
	/// One element as a grid row: named by its key, in its section's category, typed by its value.
	/// </summary>
	class ElementDescriptor : PropertyDescriptor
	{
		IniElement element;

		public ElementDescriptor(string category, IniElement element)
			: base(element.Name, new Attribute[] { new CategoryAttribute(category), new DescriptionAttribute(element.Description) })
		{
			this.element = element;
		}

		public override Type ComponentType
		{
			get { return typeof(Sections); }
		}

		public override bool IsReadOnly
		{
			get { return element.ReadonlyInPG; }
		}

		public override Type PropertyType
		{
			// The type comes from the current value, so a Keys.D2 value makes the row typed Keys.
			// A null value is shown as a string row.
			get { return element.Value == null ? typeof(string) : element.Value.GetType(); }
		}

		public override bool CanResetValue(object component)
		{
			// With no reset support, ResetValue below does nothing.
			return false;
		}

		public override object GetValue(object component)
		{
			return element.Value;
		}

		public override void ResetValue(object component)
		{
		}

		public override void SetValue(object component, object value)
		{
			// Writing Value marks the owner changed, and OnValueChanged then notifies any handlers
			// registered through AddValueChanged.
			element.Value = value;
			OnValueChanged(component, EventArgs.Empty);
		}

		public override bool ShouldSerializeValue(object component)
		{
			return false;
		}
	}
}
