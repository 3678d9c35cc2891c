// A plain stand-in for the platform that loads DELibrary (the Kernel.* namespaces): only the members
// DELibrary and the example host call. Its exchange engine keeps one text record per object.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Kernel.Action;
using Kernel.Data;
using Kernel.Description;

namespace Kernel.Action
{
	public delegate void OnProgressEvent(string aText, int aProgress, ref bool aContinue);

	public interface IProgressProcess
	{
		bool Run(OnProgressEvent aOnProgress);
		string Description { get; }
	}

	public class ActionAttribute : System.Attribute
	{
		public readonly string Name;

		public ActionAttribute(string aName, string aGuid)
		{
			Name = aName;
		}
	}

	public abstract class CustomAction
	{
		public virtual bool CanApply(object aData)
		{
			return true;
		}

		protected abstract bool InternalExecute(DataManager aDataManager, object aData);

		public bool Execute(DataManager aDataManager, object aData)
		{
			return CanApply(aData) && InternalExecute(aDataManager, aData);
		}
	}
}

namespace Kernel.Win
{
	public static class frmProgress
	{
		public static void Execute(IProgressProcess aProcess, string aCaption)
		{
			bool lContinue = true;
			Label lText = new Label { Dock = DockStyle.Top };
			ProgressBar lBar = new ProgressBar { Dock = DockStyle.Top };
			Button lCancel = new Button { Text = "Cancel", Dock = DockStyle.Bottom };
			lCancel.Click += delegate { lContinue = false; };
			using (Form lForm = new Form { Text = aCaption, Height = 150, StartPosition = FormStartPosition.CenterScreen })
			{
				lForm.Controls.AddRange(new Control[] { lBar, lText, new Label { Text = aProcess.Description, Dock = DockStyle.Top }, lCancel });
				lForm.Shown += delegate
				{
					aProcess.Run(delegate(string aText, int aProgress, ref bool aContinue)
					{
						lText.Text = aText;
						lBar.Value = aProgress;
						Application.DoEvents();
						aContinue = lContinue;
					});
					lForm.Close();
				};
				lForm.ShowDialog();
			}
		}
	}
}

namespace Kernel.Description
{
	public abstract class CustomDescription
	{
		public readonly string Code, Name;

		protected CustomDescription(string aCode, string aName)
		{
			Code = aCode;
			Name = aName;
		}

		public object GetValue(DMObject aObject)
		{
			return aObject[Code];
		}
	}

	public class Domain
	{
		public long ID;
	}

	public class Attribute : CustomDescription
	{
		public readonly Domain Domain;

		public Attribute(string aCode, string aName, Domain aDomain = null) : base(aCode, aName)
		{
			Domain = aDomain;
		}
	}

	public class RelationShip : CustomDescription
	{
		public RelationShip(string aCode, string aName) : base(aCode, aName)
		{
		}
	}

	public class PropertyCollection : KeyedCollection<string, CustomDescription>
	{
		protected override string GetKeyForItem(CustomDescription aProperty)
		{
			return aProperty.Code;
		}
	}

	public class ListDescription
	{
		public readonly string Code;
		public readonly PropertyCollection PropertyCollection = new PropertyCollection();

		public ListDescription(string aCode, params CustomDescription[] aProperties)
		{
			Code = aCode;
			foreach (CustomDescription lProperty in aProperties)
				PropertyCollection.Add(lProperty);
		}
	}
}

namespace Kernel.Data
{
	public class MeasureUnit
	{
		public string Abbreviaty;
	}

	public class DataManager
	{
		public readonly List<DMList> Lists = new List<DMList>();
		public readonly Dictionary<long, MeasureUnit> MeasureUnits = new Dictionary<long, MeasureUnit>();

		public IEnumerable<DMObject> Objects
		{
			get { return Lists.SelectMany(l => l.Objects); }
		}

		public DMList AddList(ListDescription aDescriptor)
		{
			DMList lList = new DMList { Descriptor = aDescriptor, DataManager = this };
			Lists.Add(lList);
			return lList;
		}

		public MeasureUnit GetDomainMeasureUnit(long aDomainID)
		{
			MeasureUnit lUnit;
			MeasureUnits.TryGetValue(aDomainID, out lUnit);
			return lUnit;
		}
	}

	public class DMList
	{
		public ListDescription Descriptor;
		public DataManager DataManager;
		public readonly List<DMObject> Objects = new List<DMObject>();

		public DMObject Add(DMObject aObject)
		{
			aObject.ID = DataManager.Objects.Select(o => o.ID).DefaultIfEmpty().Max() + 1;
			Objects.Add(aObject);
			return aObject;
		}
	}

	public class DMObject
	{
		public long ID;
		public DMObject Owner;
		public readonly DMList List;
		internal readonly Dictionary<string, object> Values = new Dictionary<string, object>();

		public DMObject(DMList aList, DMObject aOwner = null)
		{
			List = aList;
			Owner = aOwner;
		}

		public ListDescription Descriptor
		{
			get { return List.Descriptor; }
		}

		public DataManager DataManager
		{
			get { return List.DataManager; }
		}

		public object this[string aCode]
		{
			get { object lValue; Values.TryGetValue(aCode, out lValue); return lValue; }
			set { Values[aCode] = value; }
		}

		public override string ToString()
		{
			return Convert.ToString(this[Descriptor.PropertyCollection[0].Code]);
		}
	}
}

namespace Kernel.Data.Exchange
{
	public enum State { Succeeded, Finish, Cancelled, Failed }

	public class Results
	{
		public readonly State State;
		public readonly string Message;

		public Results(State aState, string aMessage)
		{
			State = aState;
			Message = aMessage;
		}
	}

	public delegate void OnObjectEvent(DMObject aObject, int aProgress, ref bool aContinue);

	public interface IImportHandler
	{
		void OnObjectImported(DMObject aObject, int aProgress, ref bool aContinue);
		DMObject MatchObject(DMObject aObject, List<DMObject> aVariants, Import aImport, ref bool aContinue);
	}

	public class Scenario
	{
		internal readonly List<Tuple<string, bool, long[]>> Items = new List<Tuple<string, bool, long[]>>();

		public void Add(string aListCode, bool aWithChildren, long[] aIDs)
		{
			Items.Add(Tuple.Create(aListCode, aWithChildren, aIDs));
		}
	}

	public static class Export
	{
		public static Results Execute(DataManager aSource, string aTarget, Scenario aScenario, OnObjectEvent aOnExported)
		{
			try
			{
				List<DMObject> lObjects = new List<DMObject>();
				foreach (Tuple<string, bool, long[]> lItem in aScenario.Items)
					foreach (long lID in lItem.Item3)
						Collect(aSource.Lists.Find(l => l.Descriptor.Code == lItem.Item1).Objects.Find(o => o.ID == lID), lItem.Item2, lObjects);
				string lFile = DataSource(aTarget);
				using (StreamWriter lWriter = File.AppendText(lFile))
					for (int i = 0; i < lObjects.Count; i++)
					{
						DMObject lObject = lObjects[i];
						IEnumerable<object> lFields = new object[] { lObject.List.Descriptor.Code, lObject.ID, lObject.Owner };
						lWriter.WriteLine(string.Join("\t", lFields.Concat(lObject.Descriptor.PropertyCollection.Select(p => p.GetValue(lObject))).Select(v => Uri.EscapeDataString(Convert.ToString(v is DMObject ? (v as DMObject).ID : v)))));
						bool lContinue = true;
						aOnExported(lObject, (i + 1) * 100 / lObjects.Count, ref lContinue);
						if (!lContinue)
							return new Results(State.Cancelled, "Export cancelled");
					}
				return new Results(State.Succeeded, string.Format("{0} objects exported to {1}", lObjects.Count, lFile));
			}
			catch (Exception e)
			{
				return new Results(State.Failed, e.Message);
			}
		}

		private static void Collect(DMObject aObject, bool aWithChildren, List<DMObject> aObjects)
		{
			if (!aObjects.Contains(aObject))
				aObjects.Add(aObject);
			if (aWithChildren)
				foreach (DMObject lChild in aObject.DataManager.Objects.Where(o => o.Owner == aObject))
					Collect(lChild, true, aObjects);
		}

		internal static string DataSource(string aConnection)
		{
			return (string)new DbConnectionStringBuilder { ConnectionString = aConnection }["Data Source"];
		}
	}

	public class Import
	{
		private readonly Dictionary<long, DMObject> imported = new Dictionary<long, DMObject>();
		private DataManager target;

		public static Results Execute(string aDataSource, DataManager aTarget, IImportHandler aHandler)
		{
			try
			{
				Import lImport = new Import { target = aTarget };
				string[] lRecords = File.ReadAllLines(Export.DataSource(aDataSource)).Where(l => l != "").ToArray();
				int lAdded = 0, lUpdated = 0;
				for (int i = 0; i < lRecords.Length; i++)
				{
					string[] lFields = lRecords[i].Split('\t').Select(Uri.UnescapeDataString).ToArray();
					DMList lList = aTarget.Lists.Find(l => l.Descriptor.Code == lFields[0]);
					DMObject lObject = new DMObject(lList, lImport.Find(lFields[2]));
					int j = 3;
					foreach (CustomDescription lProperty in lList.Descriptor.PropertyCollection)
					{
						string lText = lFields[j++];
						lObject[lProperty.Code] = lText == "" ? null : lProperty is RelationShip ? lImport.Find(lText) : (object)lText;
					}
					bool lContinue = true;
					string lName = lObject.ToString();
					List<DMObject> lVariants = lList.Objects.FindAll(o => o.ToString() == lName);
					DMObject lMatch = lVariants.Count > 0 ? aHandler.MatchObject(lObject, lVariants, lImport, ref lContinue) : null;
					if (!lContinue)
						return new Results(State.Cancelled, "Import cancelled");
					if (lMatch != null)
					{
						foreach (KeyValuePair<string, object> lValue in lObject.Values)
							lMatch[lValue.Key] = lValue.Value;
						lObject = lMatch;
						lUpdated++;
					}
					else
					{
						lList.Add(lObject);
						lAdded++;
					}
					lImport.imported[long.Parse(lFields[1])] = lObject;
					aHandler.OnObjectImported(lObject, (i + 1) * 100 / lRecords.Length, ref lContinue);
					if (!lContinue)
						return new Results(State.Cancelled, "Import cancelled");
				}
				return new Results(State.Finish, string.Format("{0} objects added, {1} updated", lAdded, lUpdated));
			}
			catch (Exception e)
			{
				return new Results(State.Failed, e.Message);
			}
		}

		private DMObject Find(string aID)
		{
			if (aID == "")
				return null;
			long lID = long.Parse(aID);
			return imported.ContainsKey(lID) ? imported[lID] : target.Objects.FirstOrDefault(o => o.ID == lID);
		}

		public bool IsEqual(DMObject aFirst, DMObject aSecond, CustomDescription aProperty)
		{
			return Equals(aFirst[aProperty.Code], aSecond[aProperty.Code]);
		}
	}
}
