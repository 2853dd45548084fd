/*
 * IniSettings keeps its elements in insertion order and finds one by a linear search on the name,
 * returning the first match. IniElement holds one value together with a description and a grid
 * read-only flag. Every set of Value marks the owning AppSettings as changed, so each section and
 * element carries that owner. The element indexer reaches into a nested IniSettings stored as
 * Value, so nested keys can be chained.
 */
using System.Collections;

namespace RalvoTor.XmlSettings
{
	/// <summary>
	/// A section of named elements; also stored whole as the value of an element.
	/// </summary>
	public class IniSettings : CollectionBase
	{
		AppSettings owner;
		string name;
		bool displayInPG = true;

		public IniSettings(AppSettings owner)
		{
			this.owner = owner;
		}

		internal AppSettings Owner
		{
			get { return owner; }
		}

		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		public bool DisplayInPG
		{
			get { return displayInPG; }
			set { displayInPG = value; }
		}

		/// <summary>
		/// Add never checks for an existing name, so duplicates can be added, and the indexer then
		/// only ever finds the first of them.
		/// </summary>
		public IniElement Add(string name)
		{
			IniElement element = new IniElement(owner, name);
			InnerList.Add(element);
			return element;
		}

		/// <summary>
		/// The named element, null when missing.
		/// </summary>
		public IniElement this[string name]
		{
			get
			{
				foreach (IniElement element in InnerList)
				{
					if (element.Name == name)
						return element;
				}
				return null;
			}
		}

		/// <summary>
		/// Set reuses the first element with that name, or appends one, so repeated calls update in
		/// place.
		/// </summary>
		internal IniElement Set(string name, object value)
		{
			IniElement element = this[name];
			if (element == null)
				element = Add(name);
			element.Value = value;
			return element;
		}
	}

	public class IniElement
	{
		AppSettings owner;
		string name;
		object value;
		string description = "";
		bool readonlyInPG;

		internal IniElement(AppSettings owner, string name)
		{
			this.owner = owner;
			this.name = name;
		}

		public string Name
		{
			get { return name; }
		}

		public object Value
		{
			get { return value; }
			set
			{
				this.value = value;
				// Any assignment sets the flag, even with an equal value. This includes the
				// assignments that happen while loading, which AppSettings.Load clears once it
				// finishes.
				owner.FileChanged = true;
			}
		}

		public string Description
		{
			get { return description; }
			set { description = value; }
		}

		public bool ReadonlyInPG
		{
			get { return readonlyInPG; }
			set { readonlyInPG = value; }
		}

		/// <summary>
		/// The element of that name in the IniSettings held as Value.
		/// </summary>
		public IniElement this[string name]
		{
			// Throws InvalidCastException when Value is not an IniSettings, and
			// NullReferenceException when Value is null.
			get { return ((IniSettings)value)[name]; }
		}

		public static explicit operator int(IniElement element)
		{
			// Unboxing needs the exact boxed type, so a stored long or short throws here.
			return (int)element.Value;
		}

		public static explicit operator bool(IniElement element)
		{
			return (bool)element.Value;
		}
	}
}
