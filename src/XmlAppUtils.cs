using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace RalvoTor.XmlSettings
{
	/// <summary>
	/// Stores controls' items and values in a section, and keeps a bag of control properties
	/// in the "PropertyBag" section, one element named "control.property" for each.
	/// </summary>
	public static class XmlAppUtils
	{
		const string Bag = "PropertyBag";

		/// <summary>
		/// Stores under the control's Name the items and selected indices of a ListBox, the
		/// items and Text of a ComboBox, or each node of a TreeView, in tree order, with the
		/// index of its parent (-1 at the root) and its Checked state.
		/// </summary>
		public static void SaveItemsAndValues(Control control, IniSettings section)
		{
			IniSettings values = new IniSettings(section.Owner);
			if (control is ListBox)
			{
				values.Set("Items", new ArrayList(((ListBox)control).Items));
				values.Set("Selected", new ArrayList(((ListBox)control).SelectedIndices));
			}
			else if (control is ComboBox)
			{
				values.Set("Items", new ArrayList(((ComboBox)control).Items));
				values.Set("Text", control.Text);
			}
			else if (control is TreeView)
			{
				ArrayList text = new ArrayList();
				ArrayList parent = new ArrayList();
				ArrayList check = new ArrayList();
				AddNodes(((TreeView)control).Nodes, -1, text, parent, check);
				values.Set("Text", text);
				values.Set("Parent", parent);
				values.Set("Checked", check);
			}
			section.Set(control.Name, values);
		}

		static void AddNodes(TreeNodeCollection nodes, int parent, ArrayList text, ArrayList parents, ArrayList check)
		{
			foreach (TreeNode node in nodes)
			{
				int index = text.Count;
				text.Add(node.Text);
				parents.Add(parent);
				check.Add(node.Checked);
				AddNodes(node.Nodes, index, text, parents, check);
			}
		}

		/// <summary>
		/// Rebuilds the control from its entry; without one the control stays as it is.
		/// </summary>
		public static void LoadItemsAndValues(Control control, IniSettings section)
		{
			if (section[control.Name] == null)
				return;
			IniSettings values = (IniSettings)section[control.Name].Value;
			if (control is ListBox)
			{
				ListBox list = (ListBox)control;
				list.Items.Clear();
				list.Items.AddRange(((ArrayList)values["Items"].Value).ToArray());
				foreach (int index in (ArrayList)values["Selected"].Value)
					list.SetSelected(index, true);
			}
			else if (control is ComboBox)
			{
				ComboBox combo = (ComboBox)control;
				combo.Items.Clear();
				combo.Items.AddRange(((ArrayList)values["Items"].Value).ToArray());
				combo.Text = (string)values["Text"].Value;
			}
			else if (control is TreeView)
			{
				ArrayList text = (ArrayList)values["Text"].Value;
				ArrayList parent = (ArrayList)values["Parent"].Value;
				ArrayList check = (ArrayList)values["Checked"].Value;
				TreeNode[] nodes = new TreeNode[text.Count];
				TreeView tree = (TreeView)control;
				tree.Nodes.Clear();
				for (int i = 0; i < nodes.Length; i++)
				{
					nodes[i] = new TreeNode((string)text[i]);
					nodes[i].Checked = (bool)check[i];
					if ((int)parent[i] < 0)
						tree.Nodes.Add(nodes[i]);
					else
						nodes[(int)parent[i]].Nodes.Add(nodes[i]);
				}
			}
		}

		public static void AddPropertyToBag(AppSettings settings, Control control, string property)
		{
			settings.SetVal(Bag, control.Name + "." + property, TypeDescriptor.GetProperties(control)[property].GetValue(control));
		}

		public static void SaveAllPropertiesInBag(AppSettings settings, Control root)
		{
			CopyBag(settings, root, true);
		}

		public static void SetAllPropertiesFromBag(AppSettings settings, Control root)
		{
			CopyBag(settings, root, false);
		}

		/// <summary>
		/// Copies each bag property from its control into its element, or back. The control is root
		/// itself when the name before the dot is root's, else the control of that name under root.
		/// </summary>
		static void CopyBag(AppSettings settings, Control root, bool toBag)
		{
			IniSettings bag = settings.Sections.Find(Bag);
			if (bag == null)
				return;
			foreach (IniElement element in bag)
			{
				int dot = element.Name.IndexOf('.');
				Control control = root;
				if (element.Name.Substring(0, dot) != root.Name)
					control = root.Controls.Find(element.Name.Substring(0, dot), true)[0];
				PropertyDescriptor property = TypeDescriptor.GetProperties(control)[element.Name.Substring(dot + 1)];
				if (toBag)
					element.Value = property.GetValue(control);
				else
					property.SetValue(control, element.Value);
			}
		}
	}
}
