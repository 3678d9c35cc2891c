/*
 * Connects the kernel's import routine to the user interface. Execute stores the source and
 * target, runs the object under a progress dialog, then shows the result message and reports
 * success. Run passes itself to the kernel as the handler, so the kernel calls back
 * OnObjectImported for progress and MatchObject so the user can pick an existing object through
 * frmMatch. PropertyData is one row for that form: it compares a property of the imported object
 * with the same property of the candidate selected in the form's list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Kernel.Data;
using Kernel.Data.Exchange;
using Kernel.Description;

namespace DELibrary
{
	internal class PropertyData
	{
		private frmMatch owner;
		private CustomDescription descriptor;

		internal PropertyData(frmMatch aOwner, CustomDescription aDescriptor)
		{
			owner = aOwner;
			descriptor = aDescriptor;
		}

		public string Name
		{
			get
			{
				Kernel.Description.Attribute attr = descriptor as Kernel.Description.Attribute;
				if (attr != null && attr.Domain != null)
				{
					// Adds the unit abbreviation, for example "Length (mm)", only when the
					// attribute's domain has a measure unit.
					MeasureUnit u = owner.imported.DataManager.GetDomainMeasureUnit(attr.Domain.ID);
					if (u != null)
						return string.Format("{0} ({1})", descriptor.Name, u.Abbreviaty);
				}
			
				return descriptor.Name;
			}
		}

		public object ImportedValue
		{
			get { return owner.imported.Descriptor.PropertyCollection[descriptor.Code].GetValue(owner.imported); }
		}

		public object VariantValue
		{
			// Gives null when no candidate is selected in the list.
			get { return owner.lbChallengers.SelectedItem == null ? null : (owner.lbChallengers.SelectedItem as DMObject).Descriptor.PropertyCollection[descriptor.Code].GetValue((owner.lbChallengers.SelectedItem as DMObject)); }
		}

		public bool IsEqual
		{
			get 
			{
				DMObject o = owner.lbChallengers.SelectedItem as DMObject;
				if (o == null)
					return false;

				// Any descriptor that is not an attribute is compared as a relationship.
				return (descriptor is Kernel.Description.Attribute)
					? owner.import.IsEqual(owner.imported, o, (descriptor as Kernel.Description.Attribute))
					: owner.import.IsEqual(owner.imported, o, (descriptor as Kernel.Description.RelationShip));
			}
		}
	};

	//
	// Импорт объектов.
	//
	public class Import : IImportHandler, Kernel.Action.IProgressProcess
	{
		private string dataSource;
		private DataManager target;
		private Kernel.Action.OnProgressEvent progressEvent;
		private Results results;

		public static void ShowResults(Results aResults)
		{
			MessageBoxIcon icon = (aResults.State == State.Finish) ? MessageBoxIcon.Information : MessageBoxIcon.Error;
			MessageBox.Show(aResults.Message, Application.ProductName, MessageBoxButtons.OK, icon);
		}

		public static bool Execute(string aDataSource, DataManager aTarget)
		{
			Import action = new Import();
			action.dataSource = aDataSource;
			action.target = aTarget;

			// The progress form calls Run, which sets results; ShowResults below depends on it.
			Kernel.Win.frmProgress.Execute(action, "Importing...");
			ShowResults(action.results);

			return (action.results.State == State.Finish);
		}

		#region IImportHandler Members

		public void OnObjectImported(DMObject aObject, int aProgress, ref bool aContinue)
		{
			// aContinue is passed by reference, so the progress callback can stop the import.
			progressEvent(string.Format("Importing: {0}", aObject), aProgress, ref aContinue);
		}

		public DMObject MatchObject(DMObject aObject, List<DMObject> aVariants, Kernel.Data.Exchange.Import aImport, ref bool aContinue)
		{
			DMObject selected;
			// The form's return value decides whether the import goes on.
			aContinue = frmMatch.Execute(aObject, aVariants, aImport, out selected);
			return selected;
		}

		#endregion

		#region IProgressProcess Members

		public bool Run(Kernel.Action.OnProgressEvent aOnProgress)
		{
			// Must be stored before the kernel import starts, because the kernel calls
			// OnObjectImported during it.
			progressEvent = aOnProgress;
			results = Kernel.Data.Exchange.Import.Execute(dataSource, target, this);

			return (results.State == State.Finish);
		}

		public string Description
		{
			get { return DELibrary.Properties.Resources.ImportObjects; }
		}
		#endregion
	}
}
