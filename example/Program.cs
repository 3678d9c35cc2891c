// An example host: does the platform's part for DELibrary with the Kernel stand-in.
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DELibrary;
using Kernel.Action;
using Kernel.Data;
using Kernel.Description;
using Attribute = Kernel.Description.Attribute;

namespace Host
{
	public static class Program
	{
		/// <summary>
		/// Builds three lists and five objects. The tests rely on the resulting IDs: the group is
		/// 1, steel is 2, the first bolt is 3, the nut is 4 and the second bolt is 5.
		/// </summary>
		public static DataManager Sample()
		{
			DataManager lData = new DataManager();
			// Unit 1 is the domain that the Length attribute names below, so looking up that
			// domain's unit gives mm.
			lData.MeasureUnits[1] = new MeasureUnit { Abbreviaty = "mm" };
			DMList lGroups = lData.AddList(new ListDescription("Group", new Attribute("Name", "Name")));
			DMList lMaterials = lData.AddList(new ListDescription("Material", new Attribute("Name", "Name")));
			DMList lParts = lData.AddList(new ListDescription("Part", new Attribute("Name", "Name"), new Attribute("Length", "Length", new Domain { ID = 1 }), new RelationShip("Material", "Material")));
			DMObject lGroup = lGroups.Add(new DMObject(lGroups) { ["Name"] = "Fasteners" });
			DMObject lSteel = lMaterials.Add(new DMObject(lMaterials) { ["Name"] = "Steel" });
			DMObject lBolt = lParts.Add(new DMObject(lParts, lGroup) { ["Name"] = "Bolt", ["Length"] = "40", ["Material"] = lSteel });
			// The nut is owned by the first bolt, so exporting that bolt with its children also
			// writes the nut.
			lParts.Add(new DMObject(lParts, lBolt) { ["Name"] = "Nut", ["Length"] = "8", ["Material"] = lSteel });
			// This is a second part named Bolt, so an imported Bolt finds two look-alikes and the
			// match dialog opens.
			lParts.Add(new DMObject(lParts, lGroup) { ["Name"] = "Bolt", ["Length"] = "60", ["Material"] = lSteel });
			return lData;
		}

		[STAThread]
		private static void Main()
		{
			DataManager lData = Sample();
			// Only objects in the Part list may be exported, so exporting the group is refused.
			ExportObjectAction.CanExportObject = aObject => aObject.List.Descriptor.Code == "Part";
			Form lForm = new Form { Text = "DELibrary host" };
			ListBox lObjects = new ListBox { Dock = DockStyle.Fill };
			FlowLayoutPanel lButtons = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true };
			// Each DELibrary type marked with ActionAttribute becomes a button. The type must
			// derive from CustomAction and have a public parameterless constructor, or the cast or
			// the Activator call throws.
			foreach (Type lType in typeof(ExportObjectAction).Assembly.GetTypes())
			{
				ActionAttribute lAttribute = lType.GetCustomAttribute<ActionAttribute>();
				if (lAttribute == null)
					continue;
				CustomAction lAction = (CustomAction)Activator.CreateInstance(lType);
				Button lButton = new Button { Text = lAttribute.Name, AutoSize = true };
				lButton.Click += delegate { lAction.Execute(lData, lObjects.SelectedItem); };
				// The button's enabled state is recomputed only when the list selection changes.
				lObjects.SelectedIndexChanged += delegate { lButton.Enabled = lAction.CanApply(lObjects.SelectedItem); };
				lButtons.Controls.Add(lButton);
			}
			Button lImport = new Button { Text = "Import...", AutoSize = true };
			lImport.Click += delegate
			{
				using (OpenFileDialog lDialog = new OpenFileDialog { Filter = "Data exchange files|*.dchg" })
					if (lDialog.ShowDialog() == DialogResult.OK)
					{
						DELibrary.Import.Execute("Data Source=" + lDialog.FileName, lData);
						// ToList takes a snapshot, so the list is bound again after an import to
						// show the objects it added.
						lObjects.DataSource = lData.Objects.ToList();
					}
			};
			lButtons.Controls.Add(lImport);
			lForm.Controls.AddRange(new Control[] { lObjects, lButtons });
			lObjects.DataSource = lData.Objects.ToList();
			Application.Run(lForm);
		}
	}
}
