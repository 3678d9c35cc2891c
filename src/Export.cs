/*
 * Runs a data export behind a progress window and reports its outcome. Execute fills a new
 * processor with the data source, target and scenario and passes it to frmProgress. Run stores the
 * progress callback before starting the kernel export, so ObjectExported can relay each exported
 * object's name and progress. Run keeps the Results, which Execute then shows and tests.
 */
using System.Windows.Forms;
using Kernel.Action;
using Kernel.Data;
using Kernel.Data.Exchange;
using Kernel.Win;

namespace DELibrary
{
	public class Export : IProgressProcess
	{
		private DataManager dataSource;
		private string target;
		private Scenario scenario;
		private OnProgressEvent progressEvent;
		private Results results;

		public static bool Execute(DataManager aDataSource, string aTarget, Scenario aScenario)
		{
			Export lProcessor = new Export();
			lProcessor.dataSource = aDataSource;
			lProcessor.target = aTarget;
			lProcessor.scenario = aScenario;

			frmProgress.Execute(lProcessor, "Exporting...");
			// results is assigned only in Run, so it stays null here unless Run was called.
			ShowResults(lProcessor.results);
			return lProcessor.results.State == State.Succeeded;
		}

		private void ObjectExported(DMObject aObject, int aProgress, ref bool aContinue)
		{
			this.progressEvent(string.Format("Exporting: {0}", aObject.ToString()), aProgress, ref aContinue);
		}

		public static void ShowResults(Results aResults)
		{
			MessageBoxIcon lIcon = aResults.State == State.Succeeded ? MessageBoxIcon.Information : MessageBoxIcon.Error;
			MessageBox.Show(
				aResults.Message, Application.ProductName,
				MessageBoxButtons.OK, lIcon);
		}

		public bool Run(OnProgressEvent aOnProgress)
		{
			this.progressEvent = aOnProgress;
			this.results = Kernel.Data.Exchange.Export.Execute(dataSource, target, scenario, ObjectExported);
			return results.State == State.Succeeded;
		}

		public string Description
		{
			get { return Properties.Resources.ExportObjects; }
		}
	}
}
