// Stands in for the Welririx platform, which these machines don't have: the work done on a Code
// Enforcement case (Welririx.CDR.CodeEnforcement.Case): its conditions, its links to parent and child
// cases, moving it through its milestones, status changes, status checks, copying it for a group add,
// payments; and the same over a list of cases. Records of the in-memory store.
using System;
using System.Collections;
using System.Data;
using System.Linq;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.Data.Paging;

namespace Welririx.CDR.CodeEnforcement
{
	public partial interface ICase
	{
		DateTime CaseDateTime { get; set; }
		IConditionCollection Conditions { get; }
		IParentChildRelationshipCollection ParentRelationships { get; }
		IParentChildRelationshipCollection ChildRelationships { get; }
		IViolatedCodeCollection CodeViolations { get; }
		ICaseActivityCollection Inspections { get; }
		ICaseActivityCollection Reviews { get; }
		Result AddCondition(ICondition condition);
		Result UpdateCondition(ICondition condition);
		Result DeleteCondition(ICondition condition);
		Result GetNextProcessState(out ICaseProcessState next);
		Result ProcessNextState();
		Result ProcessNextState(ISupervisorApproval approval);
		bool IsCurrentMilestoneValid();
		Result CheckCaseStatus(bool showAll, out DataTable status, ArrayList statusCodes);
		Result Update();
		Result UpdateCase();
		Result UpdateProcessState(IStatusLog log);
		Result UpdateStatusMilestoneForMultipleCases(ArrayList caseKeys, IStatusLog log, bool statusOnly);
		Result UpdateMultipleCases(ref ArrayList caseKeys);
		Result ProcessBillingAccountTransfer(ISupervisorApproval approval, BillingAccountChangeTransferType transfer);
		Result BeginTransaction(string name = null);
		Result CommitTransaction(string name = null);
		Result RollBackTransaction(string name = null);
		Result GroupAddParentChildLinks(ArrayList parentKeys, ArrayList childKeys);
		Result CopySites(ICase target, bool copySites, bool associatedOnly);
		Result CopySites(ICase target, CDRProductFamily family, bool copySites);
		Result VoidPayment(IFeePayment payment);
		Result LoadAPInfoByAddressKey(out DataSetPager cases);
	}

	public partial class Case
	{
		private readonly ConditionCollection conditions = new ConditionCollection();
		private readonly ParentChildRelationshipCollection parents = new ParentChildRelationshipCollection();
		private readonly ParentChildRelationshipCollection children = new ParentChildRelationshipCollection();
		private readonly ViolatedCodeCollection codeViolations = new ViolatedCodeCollection();
		private readonly CaseActivityCollection inspections = new CaseActivityCollection("Inspection");
		private readonly CaseActivityCollection reviews = new CaseActivityCollection("Review");

		public DateTime CaseDateTime { get; set; }
		public IConditionCollection Conditions { get { conditions.Case = CaseKey; return conditions; } }
		public IParentChildRelationshipCollection ParentRelationships { get { parents.ChildCase = CaseKey; return parents; } }
		public IParentChildRelationshipCollection ChildRelationships { get { children.ParentCase = CaseKey; return children; } }
		public IViolatedCodeCollection CodeViolations { get { return codeViolations; } }
		public ICaseActivityCollection Inspections { get { inspections.Case = CaseKey; return inspections; } }
		public ICaseActivityCollection Reviews { get { reviews.Case = CaseKey; return reviews; } }

		/// <summary>The event log of the case, loaded when asked for (a new entry shows at once).</summary>
		public LogCollection EventLogs
		{
			get { LogCollection logs = new LogCollection(); logs.LoadWhere("Case", CaseKey); return logs; }
		}

		/// <summary>The status log of the case (its changes of status and milestone), loaded when asked for.</summary>
		public ComponentCollection<StatusLog> StatusLogs
		{
			get { ComponentCollection<StatusLog> logs = new ComponentCollection<StatusLog>(); logs.LoadWhere("Case", CaseKey); return logs; }
		}

		/// <summary>Loads the conditions, parent and child links, violated codes, inspections and reviews of the case.</summary>
		private void LoadCaseLists()
		{
			Conditions.Load();
			Inspections.Load();
			Reviews.Load();
			ParentRelationships.LoadByID();
			ChildRelationships.LoadByID();
			codeViolations.LoadWhere("Case", CaseKey);
		}

		/// <summary>Puts the case under the condition: stored with this case, then the list reloaded.</summary>
		public Result AddCondition(ICondition condition)
		{
			Condition c = (Condition)condition;
			if (c.Case.CaseKey <= 1)
				c.Case = this;
			Result result = c.AddCondition();
			conditions.Load();
			return result;
		}

		public Result UpdateCondition(ICondition condition)
		{
			Result result = ((Condition)condition).Update();
			conditions.Load();
			return result;
		}

		public Result DeleteCondition(ICondition condition)
		{
			Result result = ((Condition)condition).Delete();
			conditions.Load();
			return result;
		}

		/// <summary>The milestones of the case type in their order (by key).</summary>
		private CaseProcessState[] Milestones()
		{
			ComponentCollection<CaseProcessState> all = new ComponentCollection<CaseProcessState>();
			all.LoadWhere("CaseType", CaseType.CaseTypeKey);
			return all.OrderBy(m => m.ProcessStateKey).ToArray();
		}

		/// <summary>The milestone after the present one; null at the last one.</summary>
		public Result GetNextProcessState(out ICaseProcessState next)
		{
			next = Milestones().FirstOrDefault(m => m.ProcessStateKey > ProcessState.ProcessStateKey);
			return next == null ? Result.NoDataFound : Result.Success;
		}

		public bool IsCurrentMilestoneValid()
		{
			return Milestones().Any(m => m.ProcessStateKey == ProcessState.ProcessStateKey);
		}

		/// <summary>Moves the case to its next milestone when the status checks of its milestone (what
		/// CheckCaseStatus lists, as the check page shows it) are all met; the milestone's status (when it names one) becomes the case's.</summary>
		public Result ProcessNextState()
		{
			if (!IsLoaded && LoadByKey().IsNoDataFound)
				return new Result(6012, ResultSeverity.Error, "The case is not in the database");
			DataTable status;
			CheckCaseStatus(false, out status, null);
			// the case stays at its milestone while a check is pending or a required field is empty
			return status.Rows.Cast<DataRow>().Any(r => (string)r["gcStatus"] != "Passed") ? Result.Success : MoveToNextState();
		}

		/// <summary>Moves the case on by a supervisor's override, whatever holds it, and records the approval.</summary>
		public Result ProcessNextState(ISupervisorApproval approval)
		{
			if (!IsLoaded && LoadByKey().IsNoDataFound)
				return new Result(6012, ResultSeverity.Error, "The case is not in the database");
			SupervisorApproval record = (SupervisorApproval)approval;
			record.MilestoneFrom.ProcessStateKey = ProcessState.ProcessStateKey;
			Result result = MoveToNextState();
			// at the last milestone the case does not move: nothing to record
			if (result.IsSuccess && record.MilestoneFrom.ProcessStateKey != ProcessState.ProcessStateKey)
			{
				record.MilestoneTo.ProcessStateKey = ProcessState.ProcessStateKey;
				result += record.Record(CaseKey, "Supervisor override");
			}
			return result;
		}

		private Result MoveToNextState()
		{
			ICaseProcessState next;
			if (GetNextProcessState(out next).IsNoDataFound)
				return new Result(6132, ResultSeverity.Warning, "Case " + CaseNumber + " is at its last milestone");
			ProcessState.ProcessStateKey = next.ProcessStateKey;
			ProcessState.LoadByKey();
			if (((CaseProcessState)ProcessState).CaseInfoStatus.Code.Length > 0)
				CaseInfoStatus.Code = ((CaseProcessState)ProcessState).CaseInfoStatus.Code;
			return UpdateRecord();
		}

		/// <summary>What holds the case at its milestone, one row an item under a title row a kind (columns
		/// gcStatus, gcTitle, gcItemDescription, gcItemStatus, gcType, gcKey, gcDPDesc, gcProcessStateKey,
		/// gcAssignedTo, gcDueDate, gcSop, gcItemType, gcSeriesNum, gcIsPartial); passed items are listed only when all are asked for.</summary>
		public Result CheckCaseStatus(bool showAll, out DataTable status, ArrayList statusCodes)
		{
			status = new DataTable("CaseStatus");
			foreach (string column in new[] { "gcStatus", "gcTitle", "gcItemDescription", "gcItemStatus", "gcType" })
				status.Columns.Add(column, typeof(string));
			status.Columns.Add("gcKey", typeof(int));
			status.Columns.Add("gcDPDesc", typeof(string));
			status.Columns.Add("gcProcessStateKey", typeof(int));
			foreach (string column in new[] { "gcAssignedTo", "gcDueDate", "gcSop", "gcItemType", "gcSeriesNum", "gcIsPartial" })
				status.Columns.Add(column, typeof(string));
			if (!IsLoaded && LoadByKey().IsNoDataFound)
				return Result.NoDataFound;
			DataTable table = status;
			// only the kinds of item that the milestone's effective checks look at (none at a milestone not of the case's type)
			string[] checkedKinds = IsCurrentMilestoneValid() ? CheckedKinds() : new string[0];
			Func<string, DataRow> title = type => table.Rows.Add("Passed", "Y", type, "", type, 0, "", ProcessState.ProcessStateKey, "", "", "N", type, "", "N");
			Action<string, string, bool, int, string, string> kind = (type, description, passed, key, assignedTo, due) =>
			{
				if (!checkedKinds.Contains(type))
					return;
				DataRow head = table.Select("gcType = '" + type + "' and gcTitle = 'Y'").FirstOrDefault() ?? title(type);
				if (!passed)
					head["gcStatus"] = "Pending";
				if (!passed || showAll)
					table.Rows.Add(passed ? "Passed" : "Pending", "N", description, passed ? "Passed" : "Pending", type, key, "", ProcessState.ProcessStateKey, assignedTo, due, "N", type, "", "N");
			};
			conditions.Case = CaseKey;
			conditions.Load();
			foreach (Condition c in conditions)
				kind("Condition", c.ConditionType.Description.Length > 0 ? c.ConditionType.Description : c.ConditionType.Code,
					c.IsApproved || !(c.IsSupervisorRequired || c.ConditionType.IsSupervisorApprovalRequired), c.CaseConditionKey, c.AssignedTo.EmployeeID, "");
			decimal unpaid = Application.TotalUnpaidFees;
			if (unpaid > 0 || showAll && Application.Fees.Count > 0)
				kind("Fee", "Unpaid fees: " + unpaid.ToString("N"), unpaid <= 0, Application.ApplicationKey, "", "");
			ComponentCollection<CaseActivity> activities = new ComponentCollection<CaseActivity>();
			activities.LoadWhere("Case", CaseKey);
			foreach (CaseActivity activity in activities)
				kind(activity.ActivityType, activity.Description, activity.IsPassed, activity.CaseActivityKey, "", activity.DueDate == DateTime.MinValue ? "" : activity.DueDate.ToString("s"));
			children.ParentCase = CaseKey;
			children.LoadByID();
			foreach (ParentChildRelationship link in children)
			{
				Case child = new Case { CaseKey = link.ChildCase.CaseKey };
				if (child.LoadByKey().IsSuccess)
					kind("Open Case", child.CaseNumber + " " + child.CaseName, IsClosedStatus(child.CaseInfoStatus.Code, statusCodes), child.CaseKey, "", "");
			}
			// the case's fields that its type's constraints require, at every milestone or at this one, and that are empty
			ComponentCollection<Constraint> constraints = new ComponentCollection<Constraint>();
			constraints.LoadWhere("CaseTypeKey", CaseType.CaseTypeKey);
			foreach (Constraint c in constraints.Where(c => c.Setting == CDRConstraintsEnum.Required && (c.Milestone.ProcessStateKey <= 1 || c.Milestone.ProcessStateKey == ProcessState.ProcessStateKey)))
			{
				string field = EmptyField(c.ConstraintControlType);
				if (field != null)
					table.Rows.Add("Required", "N", field, "Required", "Required", 0, "", ProcessState.ProcessStateKey, "", "", "N", "Required", "", "N");
			}
			return Result.Success;
		}

		/// <summary>The kinds of item (gcType) that the present milestone's effective checks look at.</summary>
		private string[] CheckedKinds()
		{
			ProcessStateStatusCheckCollection checks = new ProcessStateStatusCheckCollection { ProcessState = ProcessState.ProcessStateKey };
			checks.Load();
			return checks.Where(c => c.IsEffective).Select(c => c.CheckType == CodeEnforcementProcessStateCheckType.OpenCase ? "Open Case"
				: c.CheckType == CodeEnforcementProcessStateCheckType.Standard || c.CheckType == CodeEnforcementProcessStateCheckType.Comprehensive ? "Condition"
				: c.CheckType.ToString()).ToArray();
		}

		/// <summary>The name of the case's field that a constraint is on when that field is empty; null when it is filled or the constraint is on no field of the case.</summary>
		private string EmptyField(CDRConstraintControlEnum control)
		{
			switch (control)
			{
				case CDRConstraintControlEnum.CaseInfoCaseName: return CaseName.Trim().Length == 0 ? "Case name" : null;
				case CDRConstraintControlEnum.CaseInfoPriority: return string.IsNullOrEmpty(Priority.Code) ? "Priority" : null;
				case CDRConstraintControlEnum.CaseInfoSource: return string.IsNullOrEmpty(Source.Code) ? "Source" : null;
				case CDRConstraintControlEnum.CaseInfoResCode: return string.IsNullOrEmpty(ResolutionCode.Code) ? "Resolution code" : null;
				case CDRConstraintControlEnum.CaseInfoCaseGroup: return string.IsNullOrEmpty(CaseGroup.Code) ? "Case group" : null;
				case CDRConstraintControlEnum.CaseInfoComment: return Comments.Trim().Length == 0 ? "Comments" : null;
				case CDRConstraintControlEnum.CaseInfoExpDate: return ExpireDateTime == DateTime.MinValue ? "Expire date" : null;
				default: return null;
			}
		}

		/// <summary>A case is done when its status is one of the codes given, else when the store marks its status closed.</summary>
		private static bool IsClosedStatus(string code, ArrayList statusCodes)
		{
			return statusCodes != null && statusCodes.Count > 0 ? statusCodes.Cast<object>().Any(s => string.Equals(Convert.ToString(s), code, StringComparison.OrdinalIgnoreCase))
				: Store.Rows("StatusCode", "IsClosed", true).Any(r => string.Equals(r["Code"] as string, code, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>Writes the case back to the store.</summary>
		public Result UpdateCase()
		{
			if (!IsLoaded)
			{
				Row = Store.Find(TableName, KeyColumn, CaseKey);
				if (Row == null)
					return new Result(6012, ResultSeverity.Error, "The case is not in the database");
			}
			Result result = UpdateRecord();
			// with its collections: the associated sites added since the load are stored, the others updated, and
			// the sites linked to its primary site (FillLinkedProperties) that are not associated already, as linked locations
			if (ProcessCollectionsRecursively)
				foreach (AssociatedProperty site in SitesToStore())
				{
					site.Case = this;
					result += site.IsLoaded ? site.Update() : site.AddAssociatedProperty();
				}
			return result;
		}

		public Result Update() { return UpdateCase(); }

		/// <summary>Whether the case type may take the status code.</summary>
		private static bool IsStatusOfType(string code, int caseTypeKey)
		{
			return Store.Rows("StatusCodeLink", "CaseTypeKey", caseTypeKey).Any(link =>
			{
				DataRow status = Store.Find("StatusCode", "StatusCodeKey", link["StatusCode"]);
				return status != null && string.Equals(status["Code"] as string, code, StringComparison.OrdinalIgnoreCase);
			});
		}

		/// <summary>Saves the status and milestone set on the case, and logs the change.</summary>
		public Result UpdateProcessState(IStatusLog log)
		{
			if (CaseInfoStatus.Code.Length > 0 && !IsStatusOfType(CaseInfoStatus.Code, CaseType.CaseTypeKey))
				return new Result(6141, ResultSeverity.Error, "Status " + CaseInfoStatus.Code + " is not a status of case type " + CaseType.CaseType);
			if ((ProcessState.ProcessStateKey > 1 || ProcessState.Code.Trim().Length > 0) && !IsCurrentMilestoneValid())
				return new Result(6142, ResultSeverity.Error, "Milestone " + ProcessState.Code + " is not a milestone of case type " + CaseType.CaseType);
			Result result = UpdateCase();
			return result.IsSuccess ? result + ((StatusLog)log).Record(this) : result;
		}

		/// <summary>Gives each case of the keys this case's status (when set) and, when the cases share the type,
		/// the milestone of its code; logs each change. Stops at the first case that cannot take them.</summary>
		public Result UpdateStatusMilestoneForMultipleCases(ArrayList caseKeys, IStatusLog log, bool statusOnly)
		{
			Result result = Result.Success;
			foreach (object key in caseKeys)
			{
				Case other = new Case { CaseKey = Converter.CastToInt(key) };
				if (other.LoadByKey().IsNoDataFound)
					return new Result(6012, ResultSeverity.Error, "Case " + key + " is not in the database");
				if (CaseInfoStatus.Code.Length > 0)
					other.CaseInfoStatus.Code = CaseInfoStatus.Code;
				if (!statusOnly && ProcessState.Code.Trim().Length > 0)
				{
					other.ProcessState.CaseType = other.CaseType;
					other.ProcessState.Code = ProcessState.Code;
					if (other.ProcessState.Load().IsNoDataFound)
						return new Result(6142, ResultSeverity.Error, "Milestone " + ProcessState.Code + " is not a milestone of case type " + other.CaseType.CaseType);
				}
				result += other.UpdateProcessState(log);
				if (result.HasFailed)
					return result;
			}
			return result;
		}

		/// <summary>Gives each case of the keys this case's site and case information (group, priority, source,
		/// resolution code, expire date, name, comments: those set); the keys left are those whose case type does
		/// not have this case's group.</summary>
		public Result UpdateMultipleCases(ref ArrayList caseKeys)
		{
			ArrayList left = new ArrayList();
			Result result = Result.Success;
			foreach (object key in caseKeys)
			{
				Case other = new Case { CaseKey = Converter.CastToInt(key) };
				if (other.LoadByKey().IsNoDataFound)
				{
					left.Add(key);
					continue;
				}
				if (CaseGroup.Code.Trim().Length > 0 && !Store.Rows("FilterCode", "Code", CaseGroup.Code).Any(r => string.Equals(r["CaseType"] as string, other.CaseType.CaseType, StringComparison.OrdinalIgnoreCase)))
				{
					left.Add(key);
					continue;
				}
				if (CaseGroup.Code.Trim().Length > 0) other.CaseGroup.Code = CaseGroup.Code;
				if (Priority.Code.Trim().Length > 0) other.Priority.Code = Priority.Code;
				if (Source.Code.Trim().Length > 0) other.Source.Code = Source.Code;
				if (ResolutionCode.Code.Trim().Length > 0) other.ResolutionCode.Code = ResolutionCode.Code;
				if (ExpireDateTime != DateTime.MinValue) other.ExpireDateTime = ExpireDateTime;
				if (CaseName.Trim().Length > 0) other.CaseName = CaseName;
				if (Comments.Trim().Length > 0) other.Comments = Comments;
				if (Address.AddressKey > 1) other.Address.AddressKey = Address.AddressKey;
				if (Parcel.ParcelKey > 1) other.Parcel.ParcelKey = Parcel.ParcelKey;
				if (Property.PropertyKey > 1) other.Property.PropertyKey = Property.PropertyKey;
				if (Location.Length > 0) other.Location = Location;
				result += other.UpdateRecord();
			}
			caseKeys = left;
			return result;
		}

		/// <summary>Moves the case's fees to its account holder's account: asked only under the CDR Billing
		/// licence, which is refused, so never.</summary>
		public Result ProcessBillingAccountTransfer(ISupervisorApproval approval, BillingAccountChangeTransferType transfer)
		{
			return Result.NoDataFound;
		}

		/// <summary>Links the case under each parent case and over each child case of the keys.</summary>
		public Result GroupAddParentChildLinks(ArrayList parentKeys, ArrayList childKeys)
		{
			Result result = Result.Success;
			foreach (object key in parentKeys ?? new ArrayList())
			{
				ParentChildRelationship link = new ParentChildRelationship();
				link.ParentCase.CaseKey = Converter.CastToInt(key);
				link.ChildCase = this;
				result += link.AddParentChildRelationship();
			}
			foreach (object key in childKeys ?? new ArrayList())
			{
				ParentChildRelationship link = new ParentChildRelationship();
				link.ParentCase = this;
				link.ChildCase.CaseKey = Converter.CastToInt(key);
				result += link.AddParentChildRelationship();
			}
			return result;
		}

		/// <summary>Gives another case this case's primary site (unless only associated sites are asked for) and,
		/// when asked, copies of its associated sites (stored when that case is added).</summary>
		public Result CopySites(ICase target, bool copySites, bool associatedOnly)
		{
			if (!associatedOnly)
			{
				target.Address.AddressKey = Address.AddressKey;
				target.Parcel.ParcelKey = Parcel.ParcelKey;
				target.Property.PropertyKey = Property.PropertyKey;
				target.Asset.AssetKey = Asset.AssetKey;
				target.XCoordinate = XCoordinate;
				target.YCoordinate = YCoordinate;
			}
			return copySites ? CopyAssociatedSites(target) : Result.Success;
		}

		public Result CopySites(ICase target, CDRProductFamily family, bool copySites)
		{
			return copySites ? CopyAssociatedSites(target) : Result.Success;
		}

		private Result CopyAssociatedSites(ICase target)
		{
			foreach (AssociatedProperty site in associatedProperties.ToList())
			{
				AssociatedProperty copy = new AssociatedProperty();
				copy.CopyFrom(site, false);
				copy.Case = target;
				if (target.isAssocPropADuplicate(copy).IsNoDataFound)
					target.AssociatedProperties.Add(copy);
			}
			return Result.Success;
		}

		/// <summary>Voids a payment of the case that still awaits: its status becomes Void.</summary>
		public Result VoidPayment(IFeePayment payment)
		{
			FeePayment p = (FeePayment)payment;
			if (!p.IsLoaded && p.LoadByKey().IsNoDataFound)
				return new Result(6161, ResultSeverity.Error, "Payment " + p.PaymentKey + " is not in the database");
			if (p.Application != Application.ApplicationKey)
				return new Result(6162, ResultSeverity.Error, "Payment " + p.PaymentKey + " is not a payment of case " + CaseNumber);
			if (p.PaymentStatus != PaymentStatus.Awaiting)
				return new Result(6163, ResultSeverity.Error, "Only a payment that awaits can be voided; payment " + p.PaymentKey + " is " + p.PaymentStatus);
			p.PaymentStatus = PaymentStatus.Void;
			return p.Update();
		}

		/// <summary>The cases at this case's address (its primary site or an associated one).</summary>
		public Result LoadAPInfoByAddressKey(out DataSetPager cases)
		{
			DataTable table = CaseTable(Store.Rows(TableName, "Address", Address.AddressKey)
				.Concat(Store.Rows("AssociatedProperty", "Address", Address.AddressKey).Select(r => Store.Find(TableName, KeyColumn, r["Case"])))
				.Where(r => r != null).Distinct());
			DataSet set = new DataSet();
			set.Tables.Add(table);
			cases = new DataSetPager(set);
			return table.Rows.Count > 0 ? Result.Success : Result.NoDataFound;
		}

		/// <summary>A table of the case rows given, with the columns the case table has.</summary>
		internal static DataTable CaseTable(System.Collections.Generic.IEnumerable<DataRow> rows)
		{
			DataTable table = Store.Table("Case").Clone();
			foreach (DataRow row in rows)
				table.ImportRow(row);
			return table;
		}
	}

	public partial interface ICaseCollection
	{
		ICase this[int index] { get; }
		Result Clear();
		Result BeginTransaction(string name = null);
		Result CommitTransaction(string name = null);
		Result RollBackTransaction(string name = null);
		Result AddContactToAll(ICaseContact contact, ISupervisorApproval approval, BillingAccountChangeTransferType transfer, ref ICaseCollection failed);
		Result LoadByLinkedAssociatedAddress(DBOperativeCollection display, DBOperativeCollection caseFields, DBOperativeCollection fieldValues, DBOperativeCollection linkedAddress, int maxRecords);
	}

	public partial class CaseCollection
	{
		ICase ICaseCollection.this[int index] { get { return Items[index]; } }

		/// <summary>Adds a copy of the contact to every case of the list; a case it cannot be added to goes to failed.</summary>
		public Result AddContactToAll(ICaseContact contact, ISupervisorApproval approval, BillingAccountChangeTransferType transfer, ref ICaseCollection failed)
		{
			foreach (Case c in Items)
			{
				CaseContact copy = new CaseContact();
				copy.CopyFrom(contact, false);
				copy.Case = c;
				Result result = c.CaseContacts.Cast<CaseContact>().Any(x => x.Contact.ContactKey == copy.Contact.ContactKey && x.ContactType == copy.ContactType)
					? new Result(ResultValue.CDR_COMMON_DUPLICATE_APPLICANT, ResultSeverity.Error, "The contact is on case " + c.CaseNumber + " already")
					: copy.Add();
				if (result.HasFailed)
					failed.Add(c);
			}
			return Result.Success;
		}

		/// <summary>Loads the cases that meet the case fields and the field values, or whose linked associated
		/// site meets the address; at most maxRecords.</summary>
		public Result LoadByLinkedAssociatedAddress(DBOperativeCollection display, DBOperativeCollection caseFields, DBOperativeCollection fieldValues, DBOperativeCollection linkedAddress, int maxRecords)
		{
			LoadWhere(null, null);
			Items.RemoveAll(c => (caseFields.Count > 0 && !caseFields.Matches(c))
				|| !((fieldValues.Count > 0 && fieldValues.Matches(c)) || (linkedAddress.Count > 0 && linkedAddress.Matches(c)) || (fieldValues.Count == 0 && linkedAddress.Count == 0)));
			if (maxRecords > 0 && Items.Count > maxRecords)
				Items.RemoveRange(maxRecords, Items.Count - maxRecords);
			return Items.Count > 0 ? Result.Success : Result.NoDataFound;
		}
	}
}
