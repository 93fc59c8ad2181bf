using System;
using System.Collections;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.UI.Web;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Welririx.CDR.CodeEnforcement.Tests
{
	/// <summary>The rules of the where-collections the searches rest on, on the seed cases.</summary>
	public class WhereCollectionTests
	{
		private readonly Case nuisance;

		public WhereCollectionTests()
		{
			new Host();
			nuisance = new Case { CaseKey = 2 };
			nuisance.LoadByKey();
		}

		private bool Meets(params DBOperative[] operatives)
		{
			DBOperativeCollection where = new DBOperativeCollection();
			foreach (DBOperative operative in operatives)
				where.Add(operative);
			return where.Matches(nuisance);
		}

		private static IDOperativeByCommonID Op(string path, ComparisonOperator comparison, object value)
		{
			return new IDOperativeByCommonID("CDR.CodeEnforcement", path, comparison, value);
		}

		[Fact]
		public void ComparisonsDoWhatTheirNamesSay()
		{
			Assert.True(Meets(Op("Case.CaseNumber", ComparisonOperator.Equals, "ce2026-0001")));
			Assert.True(Meets(Op("Case.CaseName", ComparisonOperator.Contains, "cars")));
			Assert.True(Meets(Op("Case.CaseNumber", ComparisonOperator.Like, "CE%-0001")));
			Assert.True(Meets(Op("Case.CaseInfoStatus.Code", ComparisonOperator.In, new ArrayList { "OPEN", "PENDING" })));
			Assert.False(Meets(Op("Case.CaseInfoStatus.Code", ComparisonOperator.NotIn, new ArrayList { "OPEN" })));
			Assert.True(Meets(Op("Case.ExpireDateTime", ComparisonOperator.IsNull, "null")));
			Assert.False(Meets(Op("Case.ExpireDateTime", ComparisonOperator.GreaterThan, DateTime.Today)));
			Assert.True(Meets(Op("Case.CaseType.EffectiveDate", ComparisonOperator.LessEqual, DateTime.Today)));
		}

		[Fact]
		public void APathThroughAListMeetsWhenAnyElementDoes()
		{
			Assert.True(Meets(Op("Case.CaseContacts.ContactType", ComparisonOperator.Equal, CaseContactType.Complainant)));
			Assert.True(Meets(Op("Case.CaseContacts.IsPrimaryContact", ComparisonOperator.Equal, "Y")));
			Assert.False(Meets(Op("Case.AssociatedProperties.Parcel.ParcelID", ComparisonOperator.Contains, "98-765")));
		}

		[Fact]
		public void ConcatinatorsJoinOperandsAndNests()
		{
			DBOperativeCollection dates = new DBOperativeCollection();
			dates.Add(Op("Case.ExpireDateTime", ComparisonOperator.IsNull, "null"));
			dates.Add(Op("Case.ExpireDateTime", ComparisonOperator.Greater, DateTime.Today));

			Assert.True(Meets(Op("Case.CaseNumber", ComparisonOperator.Contains, "CE"), new IDOpNestCollection(dates, Concatinator.And, Concatinator.Or)));
			Assert.False(Meets(Op("Case.CaseNumber", ComparisonOperator.Contains, "CE"), new IDOpNestCollection(dates, Concatinator.And, Concatinator.And)));
			Assert.True(Meets(Op("Case.CaseNumber", ComparisonOperator.Contains, "XX"), new IDOpNestCollection(dates, Concatinator.Or, Concatinator.Or)));
		}
	}
}
