/*
 * Tests drive Form1 through its named controls and check both the widgets and the saved XML. Each
 * test gets a fresh random temporary folder as the current directory, so relative files such as
 * MySettings.xml are written there and removed afterwards. Parallel runs are disabled because the
 * current directory is shared across the whole process. Grid rows are read through TypeDescriptor
 * on the PropertyGrid's selected object, which goes through the custom descriptor of Sections.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using RalvoTor.XmlSettings;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WindowsApplication1.Tests
{
	/// <summary>
	/// Each test shows a Form1 in a temporary working folder and clicks through it.
	/// </summary>
	public class Form1Tests : IDisposable
	{
		/// <summary>
		/// Saved so Dispose can restore the process-wide directory for later tests.
		/// </summary>
		string home = Environment.CurrentDirectory;
		string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
		/// <summary>
		/// Field initializers run before the constructor body, so the form is built while the
		/// original directory is still current.
		/// </summary>
		Form1 form = new Form1();

		public Form1Tests()
		{
			Directory.CreateDirectory(folder);
			Environment.CurrentDirectory = folder;
			form.Show();
		}

		public void Dispose()
		{
			form.Dispose();
			Environment.CurrentDirectory = home;
			// Recursive delete removes whatever files the test wrote.
			Directory.Delete(folder, true);
		}

		Control Find(string name)
		{
			// Searches nested controls. Indexing [0] throws when no control has that name.
			return form.Controls.Find(name, true)[0];
		}

		void Click(string name)
		{
			((Button)Find(name)).PerformClick();
		}

		object Shown()
		{
			return ((PropertyGrid)Find("pg1")).SelectedObject;
		}

		PropertyDescriptorCollection Grid()
		{
			// The component argument is ignored by the rows, which is why the tests pass null to
			// GetValue.
			return TypeDescriptor.GetProperties(Shown());
		}

		[Fact]
		public void StartShowsTheFormWithTheTreeImages()
		{
			Assert.Equal(2, ((TreeView)Find("treeView1")).ImageList.Images.Count);
			Click("btnSave");
			Assert.Equal("MySettings", Xml("MySettings.xml").DocumentElement.Name);
		}

		[Fact]
		public void LoadTestDataFillsTheTreeAndTheGrid()
		{
			Click("btnInit");
			PropertyDescriptorCollection grid = Grid();
			ArrayList categories = new ArrayList();
			foreach (PropertyDescriptor property in grid)
			{
				if (!categories.Contains(property.Category))
					categories.Add(property.Category);
			}
			Assert.Equal(new string[] { "KeySettings", "FormSettings", "ArrayLists", "PropertyBag" }, categories.ToArray(typeof(string)));
			Assert.True(grid["Size"].IsReadOnly);
			Assert.False(grid["Left"].IsReadOnly);
			Assert.Equal("The forms left location", grid["Left"].Description);
			Assert.Equal(Keys.D2, grid["Keys"].GetValue(null));
			Assert.Equal(typeof(Keys), grid["Keys"].PropertyType);
			Assert.Equal(form.Size, grid["Size"].GetValue(null));
			// A missing name gives null from the collection indexer.
			Assert.Null(grid["SubSettings2"]);

			TreeView tree = (TreeView)Find("treeView1");
			Assert.Equal("A", tree.Nodes[0].Text);
			Assert.Equal("C", tree.Nodes[0].Nodes[0].Nodes[0].Text);
			Assert.Equal("B2", tree.Nodes[0].Nodes[2].Text);
			Assert.Equal("A1", tree.Nodes[1].Text);
			Assert.Equal(Color.Red, tree.Nodes[1].ForeColor);
		}

		[Fact]
		public void GetValRules()
		{
			AppSettings settings = new AppSettings("Rules");
			// GetVal without a default only uses Find, so no section is created and FileChanged
			// stays false.
			Assert.Null(settings.GetVal("Section", "Key"));
			Assert.False(settings.FileChanged);
			Assert.Equal(5, settings.GetVal("Section", "Key", 5));
			// The first call stored 5, so the later default 6 is ignored.
			Assert.Equal(5, settings.GetVal("Section", "Key", 6));
			Assert.Equal(5, settings.GetVal("Section", "Key"));
			Assert.True(settings.FileChanged);
			settings.Save("Rules.xml");
			Assert.False(settings.FileChanged);
		}

		[Fact]
		public void SaveThenLoadGivesBackTypedValues()
		{
			Click("btnInit");
			Click("btnSave");
			// Changes Left after the save, so the load must bring back the saved value.
			Grid()["Left"].SetValue(Shown(), 999);
			Click("btnLoadMySettings");
			PropertyDescriptorCollection grid = Grid();
			Assert.Equal("", Find("status").Text);
			Assert.Equal(form.Left, grid["Left"].GetValue(null));
			Assert.Equal(Keys.D2, grid["Keys"].GetValue(null));
			Assert.Equal("mon", grid["Days"].GetValue(null).ToString());
			Assert.Equal("days", grid["Days"].PropertyType.Name);
			Assert.Equal(true, grid["Visible"].GetValue(null));
			Assert.Equal(form.Location, grid["Location"].GetValue(null));
			Assert.Equal(form.Size, grid["Size"].GetValue(null));
			Assert.True(grid["Size"].IsReadOnly);
			// The items come back as ints because each Item element carries its own Type
			// attribute.
			Assert.Equal(new int[] { 1, 2, 3, 4 }, ((ArrayList)grid["Alist1"].GetValue(null)).ToArray(typeof(int)));
			Assert.Equal(form.Font, grid["Form1.Font"].GetValue(null));
			Assert.Equal(1.0, grid["Form1.Opacity"].GetValue(null));
			Assert.Equal(form.BackColor, grid["Form1.BackColor"].GetValue(null));
			Assert.Null(grid["SubSettings2"]);
		}

		[Fact]
		public void ControlsAndBagRoundTripThroughTheFile()
		{
			ListBox list = (ListBox)Find("list1");
			TreeView tree = (TreeView)Find("treeView1");
			Control combo = Find("cbo1");
			Control text = Find("tbTest");
			Click("btnInit");
			list.SetSelected(1, true);
			list.SetSelected(3, true);
			// Only a nested node is checked, and the asserts below show that Checked comes back
			// per node.
			tree.Nodes[0].Nodes[0].Checked = true;
			combo.Text = "z";
			Click("SaveControlsSettings");
			text.Text = "saved";
			Click("btnSave");

			list.ClearSelected();
			// The added item and the cleared selection must both be undone by the load, giving 4
			// items with indices 1 and 3 selected.
			list.Items.Add("5");
			tree.Nodes.Clear();
			combo.Text = "x";
			text.Text = "changed";
			Click("btnLoadMySettings");

			Assert.Equal(4, list.Items.Count);
			Assert.Equal(new int[] { 1, 3 }, new ArrayList(list.SelectedIndices).ToArray(typeof(int)));
			Assert.Equal("C", tree.Nodes[0].Nodes[0].Nodes[0].Text);
			Assert.True(tree.Nodes[0].Nodes[0].Checked);
			Assert.False(tree.Nodes[0].Checked);
			Assert.Equal("A1", tree.Nodes[1].Text);
			Assert.Equal("z", combo.Text);
			Assert.Equal("saved", text.Text);
		}

		[Fact]
		public void ControlWithoutAnEntryStaysAsItIs()
		{
			ListBox list = (ListBox)Find("list1");
			Click("btnInit");
			Click("btnSave");
			list.SetSelected(2, true);
			Click("btnLoadMySettings");
			// The manual selection survives because the saved file has no list1 entry yet, and
			// LoadItemsAndValues returns early without one.
			Assert.Equal(new int[] { 2 }, new ArrayList(list.SelectedIndices).ToArray(typeof(int)));
			Assert.Equal(4, list.Items.Count);
		}

		[Fact]
		public void GridEditReachesTheForm()
		{
			Click("btnInit");
			Grid()["tbTest.Text"].SetValue(Shown(), "edited");
			Grid()["Form1.BackColor"].SetValue(Shown(), Color.Olive);
			// Calls the grid's protected OnPropertyValueChanged, which raises PropertyValueChanged
			// as a grid edit would. The asserts then show that the edited values reach the form.
			typeof(PropertyGrid).GetMethod("OnPropertyValueChanged", BindingFlags.Instance | BindingFlags.NonPublic)
				.Invoke(Find("pg1"), new object[] { new PropertyValueChangedEventArgs(null, "Test") });
			Assert.Equal("edited", Find("tbTest").Text);
			Assert.Equal(Color.Olive, form.BackColor);
		}

		[Fact]
		public void LoadSampleSettingsChangesTheControls()
		{
			// btnLoad reads test.xml by relative name, so the sample is copied from the test
			// output folder into the working folder.
			File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "test.xml"), "test.xml");
			Click("btnLoad");
			ListBox list = (ListBox)Find("list1");
			TreeView tree = (TreeView)Find("treeView1");
			Assert.Equal(new object[] { "one", "two", "three" }, new ArrayList(list.Items).ToArray());
			Assert.Equal(new int[] { 0, 2 }, new ArrayList(list.SelectedIndices).ToArray(typeof(int)));
			Assert.Equal("Sample", tree.Nodes[0].Text);
			Assert.True(tree.Nodes[0].Nodes[0].Checked);
			Assert.Equal("z", Find("cbo1").Text);
			Assert.Equal("Loaded from test.xml", Find("tbTest").Text);
			Assert.Equal(Color.LightSteelBlue, form.BackColor);
			Assert.Equal("wed", Grid()["Days"].GetValue(null).ToString());
		}

		[Fact]
		public void MissingOrBrokenFileIsReported()
		{
			// The fresh folder has no test.xml, so the load fails and the status text names the
			// file.
			Click("btnLoad");
			Assert.Contains("test.xml", Find("status").Text);

			AppSettings settings = new AppSettings("MySettings");
			settings.SetVal("Kept", "Key", 1);
			// The XML parses, but FindType throws TypeLoadException. Because Load builds its
			// sections in a separate list before clearing, Kept survives and New never appears.
			File.WriteAllText("broken.xml", "<MySettings><Section Name=\"New\"><Element Name=\"Key\" Type=\"No.Such.Type\">1</Element></Section></MySettings>");
			Assert.ThrowsAny<Exception>(delegate { settings.Load("broken.xml"); });
			Assert.Contains("No.Such.Type", settings.LastXmlError);
			Assert.Equal(1, settings.GetVal("Kept", "Key"));
			Assert.Null(settings.GetVal("New", "Key"));
		}

		[Fact]
		public void SavePositionWritesLocationOnClose()
		{
			// Clicking the first item of the first menu leads to the location being written when
			// the form closes, as the XML check below shows.
			form.Menu.MenuItems[0].MenuItems[0].PerformClick();
			form.Location = new Point(33, 44);
			form.Close();
			// 33, 44 is how the invariant-culture Point converter formats the location, which is
			// how WriteValue stores it.
			Assert.Equal("33, 44", Xml("MySettings.xml").SelectSingleNode("//Element[@Name='Location']").InnerText);
		}

		static XmlDocument Xml(string file)
		{
			XmlDocument doc = new XmlDocument();
			doc.Load(file);
			return doc;
		}
	}
}
