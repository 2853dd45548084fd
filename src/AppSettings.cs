using System;
using System.Collections;
using System.ComponentModel;
using System.Reflection;
using System.Xml;

namespace RalvoTor.XmlSettings
{
	/// <summary>
	/// INI like sections of typed values, saved to and loaded from an XML file whose root
	/// element is named after the settings.
	/// </summary>
	public class AppSettings
	{
		string name;
		Sections sections;
		bool fileChanged;
		string lastXmlError = "";

		public AppSettings(string name)
		{
			this.name = name;
			sections = new Sections(this);
		}

		public Sections Sections
		{
			get { return sections; }
		}

		/// <summary>
		/// True once a value was set since the last Load or Save.
		/// </summary>
		public bool FileChanged
		{
			get { return fileChanged; }
			internal set { fileChanged = value; }
		}

		public string LastXmlError
		{
			get { return lastXmlError; }
		}

		public void SetVal(string section, string key, object value)
		{
			sections[section].Set(key, value);
		}

		public void SetVal(string section, string key, object value, string description)
		{
			sections[section].Set(key, value).Description = description;
		}

		public object GetVal(string section, string key)
		{
			IniSettings settings = sections.Find(section);
			if (settings == null || settings[key] == null)
				return null;
			return settings[key].Value;
		}

		/// <summary>
		/// The stored value; when there is none, defaultValue is stored and returned.
		/// </summary>
		public object GetVal(string section, string key, object defaultValue)
		{
			IniSettings settings = sections[section];
			if (settings[key] == null)
				settings.Add(key).Value = defaultValue;
			return settings[key].Value;
		}

		/// <summary>
		/// The whole document is made before the file is opened, so a failure leaves the file as it was.
		/// </summary>
		public void Save(string file)
		{
			XmlDocument doc = new XmlDocument();
			XmlElement root = (XmlElement)doc.AppendChild(doc.CreateElement(name));
			foreach (IniSettings section in sections)
			{
				XmlElement node = (XmlElement)root.AppendChild(doc.CreateElement("Section"));
				node.SetAttribute("Name", section.Name);
				if (!section.DisplayInPG)
					node.SetAttribute("DisplayInPG", "False");
				WriteElements(section, node);
			}
			doc.Save(file);
			fileChanged = false;
		}

		/// <summary>
		/// Replaces the sections with the file's. On failure LastXmlError holds the message,
		/// the sections stay as they were and the exception is thrown on.
		/// </summary>
		public void Load(string file)
		{
			lastXmlError = "";
			try
			{
				XmlDocument doc = new XmlDocument();
				doc.Load(file);
				ArrayList loaded = new ArrayList();
				foreach (XmlElement node in doc.DocumentElement.SelectNodes("Section"))
				{
					IniSettings section = new IniSettings(this);
					section.Name = node.GetAttribute("Name");
					section.DisplayInPG = node.GetAttribute("DisplayInPG") != "False";
					ReadElements(section, node);
					loaded.Add(section);
				}
				sections.Clear();
				foreach (IniSettings section in loaded)
					sections.Add(section);
			}
			catch (Exception ex)
			{
				lastXmlError = ex.Message;
				throw;
			}
			fileChanged = false;
		}

		static void WriteElements(IniSettings settings, XmlElement parent)
		{
			foreach (IniElement element in settings)
			{
				XmlElement node = (XmlElement)parent.AppendChild(parent.OwnerDocument.CreateElement("Element"));
				node.SetAttribute("Name", element.Name);
				if (element.Description != "")
					node.SetAttribute("Description", element.Description);
				if (element.ReadonlyInPG)
					node.SetAttribute("ReadonlyInPG", "True");
				WriteValue(element.Value, node);
			}
		}

		/// <summary>
		/// Writes the value's type by full name and the value: an IniSettings as its elements,
		/// an ArrayList as its items, anything else as its TypeConverter's invariant string.
		/// </summary>
		static void WriteValue(object value, XmlElement node)
		{
			if (value == null)
				return;
			node.SetAttribute("Type", value.GetType().FullName);
			if (value is IniSettings)
				WriteElements((IniSettings)value, node);
			else if (value is ArrayList)
			{
				foreach (object item in (ArrayList)value)
					WriteValue(item, (XmlElement)node.AppendChild(node.OwnerDocument.CreateElement("Item")));
			}
			else
				node.InnerText = TypeDescriptor.GetConverter(value).ConvertToInvariantString(value);
		}

		void ReadElements(IniSettings settings, XmlElement parent)
		{
			foreach (XmlElement node in parent.SelectNodes("Element"))
			{
				IniElement element = settings.Add(node.GetAttribute("Name"));
				element.Description = node.GetAttribute("Description");
				element.ReadonlyInPG = node.GetAttribute("ReadonlyInPG") == "True";
				element.Value = ReadValue(node);
			}
		}

		object ReadValue(XmlElement node)
		{
			string typeName = node.GetAttribute("Type");
			if (typeName == "")
				return null;
			Type type = FindType(typeName);
			if (type == typeof(IniSettings))
			{
				IniSettings settings = new IniSettings(this);
				ReadElements(settings, node);
				return settings;
			}
			if (type == typeof(ArrayList))
			{
				ArrayList list = new ArrayList();
				foreach (XmlElement item in node.SelectNodes("Item"))
					list.Add(ReadValue(item));
				return list;
			}
			return TypeDescriptor.GetConverter(type).ConvertFromInvariantString(node.InnerText);
		}

		/// <summary>
		/// Finds a type by full name among the loaded assemblies.
		/// </summary>
		static Type FindType(string typeName)
		{
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type type = assembly.GetType(typeName);
				if (type != null)
					return type;
			}
			throw new TypeLoadException("Unknown type " + typeName);
		}
	}
}
