using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using RalvoTor.XmlSettings;

namespace WindowsApplication1
{
	/// <summary>
	/// Summary description for Form1.
	/// </summary>
	public class Form1 : System.Windows.Forms.Form
	{
		AppSettings MyIni;

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ListBox list1;
		private System.Windows.Forms.Button btnSave;
		private System.Windows.Forms.Button btnLoad;
		private System.Windows.Forms.Button btnInit;
		private System.Windows.Forms.PropertyGrid pg1;
		private System.Windows.Forms.Button SaveControlsSettings;
		private System.Windows.Forms.ComboBox cbo1;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem mnuSettings;
		private System.Windows.Forms.MenuItem mnuSavePosition;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox tbTest;
		private System.Windows.Forms.TreeView treeView1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.ImageList imageList1;
		private System.Windows.Forms.Button btnLoadMySettings;
		private System.Windows.Forms.StatusBar status;

		public Form1()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Form1));
			this.btnSave = new System.Windows.Forms.Button();
			this.list1 = new System.Windows.Forms.ListBox();
			this.btnLoad = new System.Windows.Forms.Button();
			this.btnInit = new System.Windows.Forms.Button();
			this.pg1 = new System.Windows.Forms.PropertyGrid();
			this.SaveControlsSettings = new System.Windows.Forms.Button();
			this.cbo1 = new System.Windows.Forms.ComboBox();
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.mnuSettings = new System.Windows.Forms.MenuItem();
			this.mnuSavePosition = new System.Windows.Forms.MenuItem();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.treeView1 = new System.Windows.Forms.TreeView();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.label2 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.tbTest = new System.Windows.Forms.TextBox();
			this.btnLoadMySettings = new System.Windows.Forms.Button();
			this.status = new System.Windows.Forms.StatusBar();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnSave
			// 
			this.btnSave.Location = new System.Drawing.Point(8, 184);
			this.btnSave.Name = "btnSave";
			this.btnSave.Size = new System.Drawing.Size(144, 24);
			this.btnSave.TabIndex = 0;
			this.btnSave.Text = "SaveSettingsToDisk";
			this.btnSave.Click += new System.EventHandler(this.Save_Click);
			// 
			// list1
			// 
			this.list1.Items.AddRange(new object[] {
														"1",
														"2",
														"3",
														"4"});
			this.list1.Location = new System.Drawing.Point(16, 16);
			this.list1.Name = "list1";
			this.list1.SelectionMode = System.Windows.Forms.SelectionMode.MultiSimple;
			this.list1.Size = new System.Drawing.Size(104, 82);
			this.list1.TabIndex = 1;
			// 
			// btnLoad
			// 
			this.btnLoad.Location = new System.Drawing.Point(8, 256);
			this.btnLoad.Name = "btnLoad";
			this.btnLoad.Size = new System.Drawing.Size(144, 24);
			this.btnLoad.TabIndex = 2;
			this.btnLoad.Text = "LoadSampleSettings";
			this.btnLoad.Click += new System.EventHandler(this.Load_Click);
			// 
			// btnInit
			// 
			this.btnInit.Location = new System.Drawing.Point(8, 120);
			this.btnInit.Name = "btnInit";
			this.btnInit.Size = new System.Drawing.Size(144, 23);
			this.btnInit.TabIndex = 3;
			this.btnInit.Text = "LoadTestData";
			this.btnInit.Click += new System.EventHandler(this.Init_Click);
			// 
			// pg1
			// 
			this.pg1.CommandsBackColor = System.Drawing.SystemColors.ActiveCaption;
			this.pg1.CommandsVisibleIfAvailable = true;
			this.pg1.LargeButtons = false;
			this.pg1.LineColor = System.Drawing.SystemColors.ScrollBar;
			this.pg1.Location = new System.Drawing.Point(176, 8);
			this.pg1.Name = "pg1";
			this.pg1.PropertySort = System.Windows.Forms.PropertySort.Categorized;
			this.pg1.Size = new System.Drawing.Size(344, 328);
			this.pg1.TabIndex = 8;
			this.pg1.Text = "propertyGrid1";
			this.pg1.ViewBackColor = System.Drawing.SystemColors.Window;
			this.pg1.ViewForeColor = System.Drawing.SystemColors.WindowText;
			this.pg1.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.pg1_PropertyValueChanged);
			// 
			// SaveControlsSettings
			// 
			this.SaveControlsSettings.Location = new System.Drawing.Point(8, 152);
			this.SaveControlsSettings.Name = "SaveControlsSettings";
			this.SaveControlsSettings.Size = new System.Drawing.Size(144, 24);
			this.SaveControlsSettings.TabIndex = 10;
			this.SaveControlsSettings.Text = "SaveCtrlsToSettings";
			this.SaveControlsSettings.Click += new System.EventHandler(this.SaveControlsSettings_Click);
			// 
			// cbo1
			// 
			this.cbo1.Items.AddRange(new object[] {
													  "x",
													  "y",
													  "z"});
			this.cbo1.Location = new System.Drawing.Point(8, 312);
			this.cbo1.Name = "cbo1";
			this.cbo1.Size = new System.Drawing.Size(112, 21);
			this.cbo1.TabIndex = 11;
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this.mnuSettings});
			// 
			// mnuSettings
			// 
			this.mnuSettings.Index = 0;
			this.mnuSettings.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						this.mnuSavePosition});
			this.mnuSettings.Text = "Settings";
			// 
			// mnuSavePosition
			// 
			this.mnuSavePosition.Index = 0;
			this.mnuSavePosition.Text = "SavePosition";
			this.mnuSavePosition.Click += new System.EventHandler(this.mnuSavePosition_Click);
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.AddRange(new System.Windows.Forms.Control[] {
																				   this.treeView1,
																				   this.label2,
																				   this.label1,
																				   this.tbTest});
			this.groupBox1.Location = new System.Drawing.Point(8, 344);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(520, 176);
			this.groupBox1.TabIndex = 16;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "groupBox1";
			// 
			// treeView1
			// 
			this.treeView1.CheckBoxes = true;
			this.treeView1.ImageList = this.imageList1;
			this.treeView1.Location = new System.Drawing.Point(240, 40);
			this.treeView1.Name = "treeView1";
			this.treeView1.Size = new System.Drawing.Size(264, 120);
			this.treeView1.TabIndex = 18;
			// 
			// imageList1
			// 
			this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
			this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(336, 16);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(64, 16);
			this.label2.TabIndex = 19;
			this.label2.Text = "TreeView";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(80, 16);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(64, 16);
			this.label1.TabIndex = 17;
			this.label1.Text = "TextBox";
			// 
			// tbTest
			// 
			this.tbTest.Location = new System.Drawing.Point(8, 40);
			this.tbTest.Multiline = true;
			this.tbTest.Name = "tbTest";
			this.tbTest.Size = new System.Drawing.Size(216, 120);
			this.tbTest.TabIndex = 16;
			this.tbTest.Text = "Test";
			// 
			// btnLoadMySettings
			// 
			this.btnLoadMySettings.Location = new System.Drawing.Point(8, 216);
			this.btnLoadMySettings.Name = "btnLoadMySettings";
			this.btnLoadMySettings.Size = new System.Drawing.Size(144, 24);
			this.btnLoadMySettings.TabIndex = 17;
			this.btnLoadMySettings.Text = "LoadSettingsFromDisk";
			this.btnLoadMySettings.Click += new System.EventHandler(this.btnLoadMySettings_Click);
			// 
			// status
			// 
			this.status.Location = new System.Drawing.Point(0, 531);
			this.status.Name = "status";
			this.status.Size = new System.Drawing.Size(536, 22);
			this.status.TabIndex = 18;
			this.status.Text = "status";
			// 
			// Form1
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(536, 553);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.status,
																		  this.btnLoadMySettings,
																		  this.groupBox1,
																		  this.cbo1,
																		  this.SaveControlsSettings,
																		  this.pg1,
																		  this.btnInit,
																		  this.btnLoad,
																		  this.list1,
																		  this.btnSave});
			this.Menu = this.mainMenu1;
			this.Name = "Form1";
			this.Text = "Form1";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.Form1_Closing);
			this.Load += new System.EventHandler(this.Form1_Load);
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			Application.Run(new Form1());
		}

		private void Form1_Load(object sender, System.EventArgs e)
		{
			// turn INI like settings into a xml settings.
			MyIni = new AppSettings("MySettings");
		}

		private void Save_Click(object sender, System.EventArgs e)
		{
			// Note the use of a Try statement
			// what ever is assigned should be valid to ini and then to locals
			//		once entered this method is very robust
			try
			{
				// using standard Apps like properties for easy of use.
				bool b = MyIni.FileChanged; // just to test something.
				// Pulls the current values of the registered properties into the settings before
				// writing them.
				XmlAppUtils.SaveAllPropertiesInBag(MyIni, this);

				MyIni.Save("MySettings.xml");
			}
			catch (Exception ex)
			{
				// Failures are shown in the status bar and never rethrown, so a failed save leaves
				// the file as it was.
				status.Text = ex.Message;
			}
		}
		private void Init_Click(object sender, System.EventArgs e)
		{
			//	Predefine some dummy data for this test

			// here purpose is to create data that can be saved and reloaded for save testing
			// start by useing the Load from file operation to initalize the the AppSettings.
			try
			{
				// also realize we are going test this app as a new/first Use style
				MyIni.Load("test");
			}
			catch{} // ignore this error might be a IO exception for the file no where to be found can be ignored as a new/first use session.

			// Sections are cleared after the Load attempt, so any data read from "test" is
			// discarded and the sample always starts from an empty set.
			MyIni.Sections.Clear();

			MyIni.SetVal("KeySettings","Keys", Keys.D2);

			// GetVal with a default returns the stored Size if present, otherwise the form's
			// current Size. The cast assumes the stored value is a Size.
			Size = (Size)MyIni.GetVal("FormSettings","Size",	Size);
			MyIni.Sections["FormSettings"]["Size"].ReadonlyInPG = true;

			//test out using enums from assemblies and still be readable... any enum can be used...
			MyIni.SetVal("FormSettings","Days", days.mon,"Test");
			MyIni.SetVal("FormSettings","Left", Left,		"The forms left location");
			MyIni.SetVal("FormSettings","Visible", true);

			// Writes straight to the record, so the description set above is kept. Reading it back
			// by GetVal and by indexer should give the same int.
			MyIni.Sections["FormSettings"]["Left"].Value = Left; //this bypasses the sections property and uses the record

			int l = (int)MyIni.GetVal("FormSettings","Left");
			int l1 = (int)MyIni.Sections["FormSettings"]["Left"];

			Location = (Point)MyIni.GetVal("FormSettings","Location",	Location);

			// 
			// 	simple arraylist object saving

			ArrayList al= new ArrayList();
			al.Add(1);
			al.Add(2);
			al.Add(3);
			al.Add(4);
			MyIni.SetVal("ArrayLists", "Alist1", al, "My ArrayList...");
			MyIni.Sections["ArrayLists"]["Alist1"].ReadonlyInPG = true;

			IniSettings iSubset = new IniSettings(MyIni);
			//	isubset now has its SubSettings filled with new IniElements
			iSubset.Add("D1").Value = false;
			iSubset.Add("D2").Value = true;
			iSubset.Add("D3").Value = false;

			// Nests a whole IniSettings as one value, so
			// Sections["Controls"]["SubSettings2"]["D3"] reaches into it below.
			MyIni.SetVal("Controls", "SubSettings2", iSubset);

			bool d3 = (bool) MyIni.Sections["Controls"]["SubSettings2"]["D3"];

			// Hides the Controls section from the property grid while keeping it in the saved
			// data.
			MyIni.Sections["Controls"].DisplayInPG = false;

			// Now configure remaining controls

			treeView1.Nodes.Clear(); // just to make sure
			treeView1.Nodes.Add("A").Nodes.Add("B").Nodes.Add("C");
			treeView1.Nodes[0].Nodes.Add("B1");
			treeView1.Nodes[0].Nodes.Add("B2");
			treeView1.Nodes.Add("A1");
			treeView1.Nodes[1].NodeFont = Font;
			treeView1.Nodes[1].ForeColor = Color.Red;
			treeView1.Nodes[0].ImageIndex = 0;
			treeView1.Nodes[1].ImageIndex = 1;
			// now add the properties
			XmlAppUtils.AddPropertyToBag(MyIni, tbTest, "Text");
			XmlAppUtils.AddPropertyToBag(MyIni, tbTest, "Font");
			XmlAppUtils.AddPropertyToBag(MyIni, this, "Opacity");
			XmlAppUtils.AddPropertyToBag(MyIni, this, "BackColor");
			XmlAppUtils.AddPropertyToBag(MyIni, this, "Font");

			// Shown only after all sections exist, so the grid lists the full set.
			pg1.SelectedObject = MyIni.Sections;// queue property grid to the appropriate structures.
		}

		private void SaveControlsSettings_Click(object sender, System.EventArgs e)
		{
			// now that the above is completed let's add in a few controls to the INI file and map then back in the
			//	voiria are added to the chain so they may be read back in with a Load
			XmlAppUtils.SaveItemsAndValues(list1, MyIni.Sections["Controls"]);
			XmlAppUtils.SaveItemsAndValues(treeView1, MyIni.Sections["Controls"]);
			XmlAppUtils.SaveItemsAndValues(cbo1, MyIni.Sections["Controls"]);
			pg1.Refresh();
		}

		private void pg1_PropertyValueChanged(object s, System.Windows.Forms.PropertyValueChangedEventArgs e)
		{
			// Any grid edit is pushed straight back onto the form and tbTest.
			XmlAppUtils.SetAllPropertiesFromBag(MyIni, this);
		}

		private void mnuSavePosition_Click(object sender, System.EventArgs e)
		{
			mnuSavePosition.Checked = !	mnuSavePosition.Checked;
		}

		private void Form1_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// if the user does not want to save *Cough*, save his form position anyway
			if(mnuSavePosition.Checked) 
			{
				// Runs only when the menu item is checked, and writes the file on close without
				// asking.
				MyIni.SetVal("FormSettings","Location", Location);
				MyIni.Save(@"MySettings.xml");
			}
		}

		private void btnLoadMySettings_Click(object sender, System.EventArgs e)
		{
			// The grid is detached before Load replaces the section data, and reattached only
			// after everything has been reloaded.
			pg1.SelectedObject=null;
			MyIni.Load("MySettings.xml");
			status.Text = MyIni.LastXmlError;
			// The three controls are read back from the "Controls" section, in the same order
			// SaveControlsSettings_Click writes them.
			XmlAppUtils.LoadItemsAndValues(list1, MyIni.Sections["Controls"]);
			XmlAppUtils.LoadItemsAndValues(treeView1, MyIni.Sections["Controls"]);
			XmlAppUtils.LoadItemsAndValues(cbo1, MyIni.Sections["Controls"]);
			// Copies bag values onto the form and tbTest only after the controls are loaded, so
			// these properties are set last.
			XmlAppUtils.SetAllPropertiesFromBag(MyIni, this);
			pg1.SelectedObject = MyIni.Sections;// queue property grid to the appropriate structures.			
		}

		private void Load_Click(object sender, System.EventArgs e)
		{
			// clear the system this will not just remove data -it will also remove all the controls
			MyIni.Sections.Clear();
			pg1.SelectedObject=null;
			try 
			{ 
				// Loads a different file ("test.xml") from the one Save_Click writes
				// ("MySettings.xml"). On failure only LastXmlError is shown, and the control loads
				// below still run against whatever Sections hold.
				MyIni.Load("test.xml"); 
			} 
			catch
			{ 
				status.Text = MyIni.LastXmlError;
			}
 
			// now that the above is completed lets add in a few controls to the INI file and map then back in the
			//	voiria are added to the chain so they may be read back in with a Load
			XmlAppUtils.LoadItemsAndValues(list1, MyIni.Sections["Controls"]);
			XmlAppUtils.LoadItemsAndValues(treeView1, MyIni.Sections["Controls"]);
			XmlAppUtils.LoadItemsAndValues(cbo1, MyIni.Sections["Controls"]);
			XmlAppUtils.SetAllPropertiesFromBag(MyIni, this);
			pg1.SelectedObject = MyIni.Sections;// queue property grid to the appropriate structures.
		}
		enum days {mon, tues, wed, thu};
	}
}
