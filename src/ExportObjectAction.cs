/*
 * Exports one object, with its owner chain, to an exchange file the user chooses. InternalExecute
 * builds a scenario, asks for a file name, copies a template database there and runs Export
 * through an Access provider connection string. CanApply allows this only when the static
 * CanExportObject hook is set and accepts the object.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Kernel.Action;
using Kernel.Data;
using Kernel.Data.Exchange;

namespace DELibrary {
    [ActionAttribute("Export object", "{0515e7a9-7d7e-413b-93b9-dabd4ac97f87}")]
    public class ExportObjectAction : CustomAction {
        public static CanExportObjectDelegate CanExportObject;

        public override bool CanApply(object aData) {
            return aData is DMObject && CanExportObject != null && CanExportObject(aData as DMObject);
        }

        /// <summary>
        /// Recurses up the owner chain before adding the object, so owners enter the scenario
        /// first. Owners are added without children; only the starting object uses aExportChilds.
        /// </summary>
        private void AddToScenario(Scenario aScenario, DMObject aObject, bool aExportChilds) {
            if (aObject.Owner != null) {
                this.AddToScenario(aScenario, aObject.Owner, false);
            }
            aScenario.Add(aObject.List.Descriptor.Code, aExportChilds, new Int64[] { aObject.ID });
        }

        protected override bool InternalExecute(DataManager aDataManager, object aData) {

            Scenario lScenario = new Scenario();
            this.AddToScenario(lScenario, aData as DMObject, true);

            using (SaveFileDialog lDialog = new SaveFileDialog()) {
                lDialog.Filter = "Data exchange files|*.dchg";
                lDialog.DefaultExt = "dchg";
                lDialog.FileName = (aData as DMObject).ToString();

                if (lDialog.ShowDialog() == DialogResult.OK) {
                    // Overwrites any existing file at the chosen path with the template before
                    // exporting into it.
                    File.Copy(Path.GetDirectoryName(Application.ExecutablePath) + @"\Plugins\Template.mdb", lDialog.FileName, true);
                    string lTarget = string.Format("Assembly={0}\\Plugins\\Access.dll;Provider=Access.Provider;Data Source={1}", Path.GetDirectoryName(Application.ExecutablePath), lDialog.FileName);
                    return Export.Execute(aDataManager, lTarget, lScenario);
                }
                return false;
            }
        }
    }
}
