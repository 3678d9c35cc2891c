/*
 * Shows a modal dialog that lets the user choose which existing look-alike an imported object
 * should update. The candidates sit in the left list, and a grid of one row per property is on the
 * right. Changing the selection resets the grid's bindings, so the rows are read again against the
 * newly chosen candidate. The window's location, size and splitter position are saved to Settings
 * when it closes and are restored the next time it opens.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DELibrary.Properties;
using Kernel.Data;

namespace DELibrary
{
	internal class frmMatch : Form
	{
		internal DMObject imported;
		internal Kernel.Data.Exchange.Import import;
		internal ListBox lbChallengers = new ListBox { Dock = DockStyle.Fill };

		internal static bool Execute(DMObject aObject, List<DMObject> aVariants, Kernel.Data.Exchange.Import aImport, out DMObject aSelected)
		{
			using (frmMatch lForm = new frmMatch())
			{
				lForm.imported = aObject;
				lForm.import = aImport;
				lForm.Text = aObject.ToString();
				lForm.lbChallengers.Items.AddRange(aVariants.ToArray());
				BindingSource lRows = new BindingSource { DataSource = aObject.Descriptor.PropertyCollection.Select(p => new PropertyData(lForm, p)).ToList() };
				lForm.lbChallengers.SelectedIndexChanged += delegate { lRows.ResetBindings(false); };
				SplitContainer lSplit = new SplitContainer { Dock = DockStyle.Fill };
				lSplit.Panel1.Controls.Add(lForm.lbChallengers);
				lSplit.Panel2.Controls.Add(new DataGridView { Dock = DockStyle.Fill, DataSource = lRows });
				Button lOK = new Button { Text = "OK", DialogResult = DialogResult.OK };
				Button lCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
				FlowLayoutPanel lButtons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 32 };
				lButtons.Controls.AddRange(new Control[] { lCancel, lOK });
				lForm.Controls.AddRange(new Control[] { lSplit, lButtons });
				lForm.AcceptButton = lOK;
				lForm.CancelButton = lCancel;
				lForm.Size = new Size(640, 360);
				// An empty saved size means nothing has been stored yet, so the dialog keeps the
				// default 640 by 360 size and placement.
				if (Settings.Default.frmMatchSize != Size.Empty)
				{
					lForm.StartPosition = FormStartPosition.Manual;
					lForm.Location = Settings.Default.frmMatchLocation;
					lForm.Size = Settings.Default.frmMatchSize;
					// The splitter distance is applied on Load, once the form has its restored
					// size, because the distance must fit within the container's width.
					lForm.Load += delegate { lSplit.SplitterDistance = Settings.Default.frmMatchSpliter; };
				}
				lForm.FormClosed += delegate
				{
					Settings.Default.frmMatchLocation = lForm.Location;
					Settings.Default.frmMatchSize = lForm.Size;
					Settings.Default.frmMatchSpliter = lSplit.SplitterDistance;
					Settings.Default.Save();
				};
				bool lResult = lForm.ShowDialog() == DialogResult.OK;
				// OK with nothing selected returns true with a null selection. Cancel returns
				// false and a null selection.
				aSelected = lResult ? lForm.lbChallengers.SelectedItem as DMObject : null;
				return lResult;
			}
		}
	}
}
