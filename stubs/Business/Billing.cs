// Stands in for the Welririx platform, which these machines don't have: the billing side of a CDR
// application: the payments made on its fees and the billing account it is charged to. Records of the
// in-memory store.
using System;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.CDR
{
	/// <summary>Where a payment stands: awaiting (may be voided), paid (may be reversed), voided, reversed.</summary>
	public enum PaymentStatus { None = 0, Awaiting = 1, Paid = 2, Void = 3, Reversed = 4 }

	/// <summary>A payment made on an application's fees.</summary>
	public interface IFeePayment : IComponent
	{
		int PaymentKey { get; set; }
		PaymentStatus PaymentStatus { get; set; }
		decimal Amount { get; set; }
	}

	public class FeePayment : Component, IFeePayment
	{
		public int PaymentKey { get; set; } = 1;
		public int Application { get; set; }
		public int Account { get; set; }
		public PaymentStatus PaymentStatus { get; set; }
		public decimal Amount { get; set; }
		public string Description { get; set; } = "";
		public DateTime PaymentDateTime { get; set; }
		protected internal override string KeyColumn { get { return "PaymentKey"; } }

		public Result Update()
		{
			if (Row == null)
				Row = Store.Find(TableName, KeyColumn, PaymentKey);
			return Row == null ? new Result(6231, ResultSeverity.Error, "Payment " + PaymentKey + " is not in the database") : UpdateRecord();
		}
	}

	public interface IFeePaymentCollection : IComponentCollection
	{
		int Application { get; set; }
		Result Load();
	}

	public class FeePaymentCollection : ComponentCollection<FeePayment>, IFeePaymentCollection
	{
		/// <summary>The key of the application whose payments Load loads.</summary>
		public int Application { get; set; }
		public override Result Load() { return LoadWhere("Application", Application); }
	}
}

namespace Welririx.Billing
{
	/// <summary>Who a billing account belongs to.</summary>
	public interface IAccountIdentity
	{
		int IdentityKey { get; set; }
	}

	public class AccountIdentity : IAccountIdentity
	{
		public int IdentityKey { get; set; } = 1;
	}

	/// <summary>A billing account: its number and the contact it belongs to.</summary>
	public interface IAccount : IComponent
	{
		int AccountKey { get; set; }
		string Number { get; set; }
		IAccountIdentity Identity { get; }
	}

	public class Account : Component, IAccount
	{
		public int AccountKey { get; set; } = 1;
		public string Number { get; set; } = "";
		/// <summary>The key of the contact the account belongs to.</summary>
		public int Contact { get { return Identity.IdentityKey; } set { Identity.IdentityKey = value; } }
		public IAccountIdentity Identity { get; } = new AccountIdentity();
	}
}
