/*
 * Tests DELibrary's export and import against the sample data and a temporary .dchg file,
 * expecting one record per object with tab-separated fields. Those fields are the list code, the
 * ID and the owner ID, then the property values, with a relation written as the related object's
 * ID. A WinForms timer answers the modal dialogs: every 100 ms it looks at the most recently
 * opened form. It closes message boxes, and it either fills and confirms the save dialog with
 * saveAs or closes that dialog when saveAs is null. In the match dialog it selects the index held
 * in match and sets matchResult.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DELibrary;
using Kernel.Data;
using Kernel.Data.Exchange;
using Xunit;

public class JobTests : IDisposable
{
	private readonly DataManager data = Host.Program.Sample();
	/// <summary>
	/// xUnit creates a new instance of this class for each test, so every test gets fresh sample
	/// data and its own file, which Dispose deletes.
	/// </summary>
	private readonly string file = Path.GetTempPath() + Guid.NewGuid() + ".dchg";
	private readonly Timer timer = new Timer { Interval = 100, Enabled = true };
	private string saveAs;
	private int match;
	private DialogResult matchResult;

	public JobTests()
	{
		saveAs = file;
		ExportObjectAction.CanExportObject = aObject => aObject.List.Descriptor.Code == "Part";
		timer.Tick += delegate
		{
			Form lForm = Application.OpenForms.Cast<Form>().Last();
			Control[] lControls = lForm.Controls.Cast<Control>().ToArray();
			string lType = lForm.GetType().Name;
			// && binds tighter than ||, so message boxes are always closed, but the save dialog is
			// closed only when saveAs is null, which cancels the export.
			if (lType == "MessageBoxForm" || lType == "DialogForm" && saveAs == null)
				lForm.Close();
			else if (lType == "DialogForm")
			{
				// Only a control whose type is exactly ComboBox is taken, not a subclass of it.
				lControls.OfType<ComboBox>().Last(c => c.GetType() == typeof(ComboBox)).Text = saveAs;
				lControls.OfType<Button>().First(b => b.Text == "Save").PerformClick();
			}
			else if (lType == "frmMatch")
			{
				((ListBox)((SplitContainer)lControls[0]).Panel1.Controls[0]).SelectedIndex = match;
				lForm.DialogResult = matchResult;
			}
		};
	}

	public void Dispose()
	{
		timer.Dispose();
		File.Delete(file);
	}

	private DMObject Object(long aID)
	{
		return data.Objects.Single(o => o.ID == aID);
	}

	[Fact]
	public void ExportObjectSavesThePartWithItsOwnerAndChild()
	{
		Assert.True(new ExportObjectAction().Execute(data, Object(3)));
		// Exporting bolt 3 also writes its owner group 1, whose owner field is empty, and its
		// child nut 4. Material is written as steel's ID, 2.
		Assert.Equal(new[] { "Group\t1\t\tFasteners", "Part\t3\t1\tBolt\t40\t2", "Part\t4\t3\tNut\t8\t2" }, File.ReadAllLines(file));
	}

	[Fact]
	public void ExportObjectSavesNothingWhenRefusedOrCancelled()
	{
		// The group is refused by CanExportObject. Cancelling the save dialog also gives false,
		// and no file is ever written.
		Assert.False(new ExportObjectAction().Execute(data, Object(1)));
		saveAs = null;
		Assert.False(new ExportObjectAction().Execute(data, Object(3)));
		Assert.False(File.Exists(file));
	}

	[Fact]
	public void ExportRunsTheScenario()
	{
		Scenario lScenario = new Scenario();
		lScenario.Add("Part", false, new long[] { 5 });
		Assert.True(DELibrary.Export.Execute(data, "Data Source=" + file, lScenario));
		Assert.Equal(new[] { "Part\t5\t1\tBolt\t60\t2" }, File.ReadAllLines(file));
	}

	[Fact]
	public void FailedExportOrImportReportsFalse()
	{
		Assert.False(DELibrary.Export.Execute(data, "Data Source=/missing/a.dchg", new Scenario()));
		Assert.False(DELibrary.Import.Execute("Data Source=/missing/a.dchg", data));
	}

	[Fact]
	public void ImportAddsObjectsUnderTheirOwners()
	{
		// Owner 9 in the second record is the ID that the file gave the screw, so the washer ends
		// up under the screw that was just imported. The washer's empty Length field is read as
		// null.
		File.WriteAllText(file, "Part\t9\t1\tScrew\t12\t2\nPart\t10\t9\tWasher\t\t2\n");
		Assert.True(DELibrary.Import.Execute("Data Source=" + file, data));
		DMObject lScrew = data.Objects.Single(o => o.ToString() == "Screw");
		Assert.Equal(new object[] { Object(1), "12", Object(2) }, new[] { lScrew.Owner, lScrew["Length"], lScrew["Material"] });
		Assert.Same(lScrew, data.Objects.Single(o => o.ToString() == "Washer").Owner);
	}

	[Theory]
	[InlineData(1, DialogResult.OK, true, 6, "70")]
	[InlineData(-1, DialogResult.OK, true, 7, "60")]
	[InlineData(1, DialogResult.Cancel, false, 5, "60")]
	public void MatchDialogUpdatesTheChosenLookAlikeAddsOrStops(int aSelect, DialogResult aResult, bool aImported, int aCount, string aLength)
	{
		match = aSelect;
		matchResult = aResult;
		// The Bolt record matches bolts 3 and 5 in list order. Index 1 updates bolt 5 to 70 and
		// the screw is added, giving 6 objects. Index -1 adds both records, giving 7. Cancel stops
		// at the first record, so the count stays at 5.
		File.WriteAllText(file, "Part\t9\t1\tBolt\t70\t2\nPart\t10\t1\tScrew\t12\t2\n");
		Assert.Equal(aImported, DELibrary.Import.Execute("Data Source=" + file, data));
		Assert.Equal(aCount, data.Objects.Count());
		Assert.Equal(aLength, Object(5)["Length"]);
	}
}
