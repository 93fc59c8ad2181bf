// Stands in for the Welririx platform, which these machines don't have: the where-collections of the
// data layer (an operand compares the value at a property path with a value) and the pagers that
// hand a result table to a grid.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Collections.Generic;
using System.Data;
using System.Text;

namespace Welririx.Core.Data
{
	/// <summary>Every spelling of a comparison that the module uses; spellings of one meaning share a value.</summary>
	public enum ComparisonOperator
	{
		Equals = 0, Equal = 0, EqualsTo = 0, EQUAL_TO = 0, Eq = 0, OP_EQ = 0,
		Contains = 1, Like = 2, In = 3, NotIn = 4,
		Greater = 5, GreaterThan = 5, OP_GREATER_THAN = 5, GTEqual = 6,
		LessEqual = 7, LesserEqual = 7, OP_LESS_THAN_OR_EQUAL = 7,
		Is = 8, IS = 8, IsNull = 8, OP_IS_NULL = 8, LeftOuterJoin = 9
	}

	public enum Concatinator { None = 0, And = 1, OP_AND = 1, Or = 2, OR = 2, OP = 2, OP_OR = 2 }

	public enum OrderByDirection { Ascending, Descending }

	public enum UnionType { Union }

	/// <summary>One part of a where-collection.</summary>
	public abstract class DBOperative
	{
		public Concatinator Concatinator { get; set; }
		/// <summary>The value the operand compares with (none for a nest or a column name).</summary>
		public object Value { get; protected set; }
	}

	/// <summary>Names a column of a package's table ("CDR.CodeEnforcement", "CASEINFO.APCASEKEY").</summary>
	public class IDOperative : DBOperative
	{
		public IDOperative(string package, string column)
		{
			Package = package;
			Path = column;
		}
		public string Package { get; private set; }
		public string Path { get; private set; }
	}

	/// <summary>Compares the value at a property path ("Case.CaseContacts.ContactType") with a value, or orders by it.</summary>
	public class IDOperativeByCommonID : IDOperative
	{
		public IDOperativeByCommonID(string package, string path, ComparisonOperator comparison, object value) : base(package, path)
		{
			Comparison = comparison;
			Value = value;
		}

		/// <summary>Names what is selected: it holds for every record.</summary>
		public IDOperativeByCommonID(string package, string path) : base(package, path) { Comparison = ComparisonOperator.LeftOuterJoin; }

		public IDOperativeByCommonID(string package, string path, OrderByDirection direction) : base(package, path)
		{
			OrderBy = direction;
		}

		public ComparisonOperator Comparison { get; private set; }
		public OrderByDirection? OrderBy { get; private set; }

		public bool Matches(object component) { return Matches(component, new Dictionary<string, IEnumerable>()); }

		/// <summary>Whether the component meets the operand; a list on the path that the row joins (by the path
		/// up to it) is read as the row's element only.</summary>
		internal bool Matches(object component, Dictionary<string, IEnumerable> row)
		{
			string[] steps = Path.Split('.');
			return Matches(component, steps, First(component, steps), row);
		}

		private static int First(object component, string[] steps) { return component.GetType().Name == steps[0] || steps.Length > 1 ? 1 : 0; }

		private bool Matches(object current, string[] steps, int step, Dictionary<string, IEnumerable> row)
		{
			if (current is IEnumerable && !(current is string))
			{
				IEnumerable joined;
				foreach (object element in row.TryGetValue(string.Join(".", steps, 0, step), out joined) ? joined : (IEnumerable)current)
					if (Matches(element, steps, step, row))
						return true;
				return false;
			}
			if (step < steps.Length)
				return current != null && Matches(Welririx.Core.Business.Store.GetPath(current, steps[step]), steps, step + 1, row);
			return Compare(current);
		}

		/// <summary>The first list on a property path of the component: the path up to it and its elements (none when the path has no list).</summary>
		internal static KeyValuePair<string, IEnumerable> List(object component, string path)
		{
			string[] steps = path.Split('.');
			object current = component;
			for (int step = First(component, steps); current != null && step < steps.Length; step++)
			{
				current = Welririx.Core.Business.Store.GetPath(current, steps[step]);
				if (current is IEnumerable && !(current is string))
					return new KeyValuePair<string, IEnumerable>(string.Join(".", steps, 0, step + 1), (IEnumerable)current);
			}
			return new KeyValuePair<string, IEnumerable>(null, null);
		}

		/// <summary>Compares a value read from a component with the operand's value, as text without case
		/// (numbers and dates by their order), each comparison doing what its name says.</summary>
		private bool Compare(object actual)
		{
			string text = Flag(Welririx.Core.Business.Store.Format(actual) ?? "");
			object value = actual is System.Enum && Value is string ? System.Enum.Parse(actual.GetType(), (string)Value, true) : Value;
			string wanted = Flag(Welririx.Core.Business.Store.Format(value) ?? "");
			switch (Comparison)
			{
				case ComparisonOperator.Equals:
					return string.Equals(text.Trim(), wanted.Trim(), System.StringComparison.OrdinalIgnoreCase);
				case ComparisonOperator.Contains:
				case ComparisonOperator.Like:
					// a % (or *) stands for any text, as in SQL's LIKE; contains is LIKE '%value%'
					string pattern = System.Text.RegularExpressions.Regex.Escape(wanted).Replace("%", ".*").Replace("\\*", ".*");
					return System.Text.RegularExpressions.Regex.IsMatch(text, Comparison == ComparisonOperator.Like ? "^" + pattern + "$" : pattern, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
				case ComparisonOperator.In:
				case ComparisonOperator.NotIn:
					bool found = ((IEnumerable)(Value as IEnumerable ?? wanted.Split(','))).Cast<object>().Any(v => string.Equals(Welririx.Core.Business.Store.Format(v).Trim(), text.Trim(), System.StringComparison.OrdinalIgnoreCase));
					return Comparison == ComparisonOperator.In ? found : !found;
				case ComparisonOperator.Is:
					return text.Length == 0 || (actual is System.DateTime && (System.DateTime)actual == System.DateTime.MinValue);
				case ComparisonOperator.LeftOuterJoin:
					return true;
				default:
					int? order = Order(actual, text, wanted);
					return order != null && (Comparison == ComparisonOperator.Greater ? order > 0 : Comparison == ComparisonOperator.GTEqual ? order >= 0 : order <= 0);
			}
		}

		/// <summary>A yes/no is Y or N, whether written True/False or Y/N.</summary>
		private static string Flag(string text)
		{
			return text == bool.TrueString ? "Y" : text == bool.FalseString ? "N" : text;
		}

		/// <summary>The order of the value read against the operand's: dates and numbers by value, else text;
		/// none for a date that is not set (it meets no order, as a NULL does not).</summary>
		private int? Order(object actual, string text, string wanted)
		{
			System.DateTime date;
			if (actual == null)
				return null;
			if (actual is System.DateTime)
				return (System.DateTime)actual == System.DateTime.MinValue ? (int?)null
					: Value is System.DateTime ? ((System.DateTime)actual).CompareTo((System.DateTime)Value)
					: System.DateTime.TryParse(wanted, out date) ? ((System.DateTime)actual).CompareTo(date) : (int?)null;
			double a, b;
			if (double.TryParse(text, out a) && double.TryParse(wanted, out b))
				return a.CompareTo(b);
			return string.Compare(text, wanted, System.StringComparison.OrdinalIgnoreCase);
		}
	}

	/// <summary>A where-collection nested in another, joined to its neighbours by the concatinator; an operand
	/// of the collection it sits in, as the callers read it (a foreach of IDOperative over a where-collection).</summary>
	public class IDOpNestCollection : IDOperative
	{
		public IDOpNestCollection(DBOperativeCollection operatives, Concatinator outer, Concatinator inner) : base(null, null)
		{
			Operatives = operatives;
			Concatinator = outer;
			Inner = inner;
		}
		public DBOperativeCollection Operatives { get; private set; }
		public Concatinator Inner { get; private set; }
	}

	public class DBOperativeCollection : IEnumerable
	{
		/// <summary>Tells whether a component meets the where-collection: each operand is read at its property
		/// path from the component (the path's first step names the component); a list on the path meets
		/// the operand when any of its elements does; operands join by their concatinators (And where none
		/// is given), left to right; the operands of a nest join by the nest's inner concatinator.
		/// Operands on one list (Case.CaseContacts...) meet in the same element, as the rows of a join do.</summary>
		public bool Matches(object component, Concatinator join = Concatinator.None)
		{
			return Joined(component, new[] { this }).Any(row => Matches(component, join, row));
		}

		/// <summary>Whether a component meets all the where-collections, as one query: joined once.</summary>
		public static bool MatchesAll(object component, params DBOperativeCollection[] wheres)
		{
			return Joined(component, wheres).Any(row => wheres.All(where => where.Matches(component, Concatinator.None, row)));
		}

		/// <summary>The rows a join of the lists on the paths gives: one element of each list a row (a list with
		/// no elements gives a row where it has none).</summary>
		private static IEnumerable<Dictionary<string, IEnumerable>> Joined(object component, IEnumerable<DBOperativeCollection> wheres)
		{
			IEnumerable<Dictionary<string, IEnumerable>> rows = new[] { new Dictionary<string, IEnumerable>() };
			foreach (IGrouping<string, IEnumerable> list in wheres.SelectMany(w => w.Paths()).Select(p => IDOperativeByCommonID.List(component, p)).Where(l => l.Key != null).GroupBy(l => l.Key, l => l.Value))
			{
				object[] elements = list.First().Cast<object>().ToArray();
				IEnumerable<object[]> picks = elements.Length == 0 ? new[] { new object[0] } : elements.Select(e => new[] { e });
				rows = rows.SelectMany(row => picks.Select(pick => new Dictionary<string, IEnumerable>(row) { { list.Key, pick } })).ToList();
			}
			return rows;
		}

		private bool Matches(object component, Concatinator join, Dictionary<string, IEnumerable> row)
		{
			bool? result = null;
			foreach (DBOperative operative in operatives)
			{
				IDOperativeByCommonID compare = operative as IDOperativeByCommonID;
				IDOpNestCollection nest = operative as IDOpNestCollection;
				if ((compare == null || compare.OrderBy != null) && nest == null)
					continue;
				bool match = nest != null ? nest.Operatives.Matches(component, nest.Inner, row) : compare.Matches(component, row);
				Concatinator joins = join != Concatinator.None ? join : operative.Concatinator;
				result = result == null ? match : joins == Concatinator.Or ? result.Value || match : result.Value && match;
			}
			return result ?? true;
		}

		private readonly List<DBOperative> operatives = new List<DBOperative>();

		public void Add(DBOperative operative) { operatives.Add(operative); }
		/// <summary>Adds the operands of another collection to this one.</summary>
		public void Add(DBOperativeCollection other) { operatives.AddRange(other.operatives); }
		public void RemoveAt(int index) { operatives.RemoveAt(index); }
		public int Count { get { return operatives.Count; } }

		/// <summary>The property paths the operands read, nests included.</summary>
		public IEnumerable<string> Paths()
		{
			foreach (DBOperative operative in operatives)
			{
				if (operative is IDOpNestCollection)
					foreach (string path in ((IDOpNestCollection)operative).Operatives.Paths())
						yield return path;
				else if (operative is IDOperative)
					yield return ((IDOperative)operative).Path;
			}
		}
		public DBOperative this[int index] { get { return operatives[index]; } }
		public IEnumerator GetEnumerator() { return operatives.GetEnumerator(); }
	}

	/// <summary>Gathers the tables a search joins.</summary>
	public class SqlBuilder
	{
		private readonly StringBuilder text = new StringBuilder();
		public readonly List<string> Tables = new List<string>();

		public SqlBuilder(object provider) { }
		public readonly List<DBOperative> OrderBy = new List<DBOperative>();

		public void AddTableToQuery(string package, string path) { Tables.Add(path); }
		public void AddOrderBy(DBOperative column) { OrderBy.Add(column); }
		public SqlBuilder Append(string part) { text.Append(part); return this; }
		public override string ToString() { return text.ToString(); }
	}
}

namespace Welririx.Core.Data.Paging
{
	/// <summary>Hands a result table to a grid, page by page.</summary>
	public class DataTablePager
	{
		/// <summary>A pager over the table.</summary>
		public DataTablePager(DataTable table) { DataTable = table; }
		public static implicit operator DataTablePager(DataTable table) { return new DataTablePager(table); }
		public DataTable DataTable { get; private set; }
		public DataRowCollection Rows { get { return DataTable.Rows; } }
	}

	public class DataSetPager
	{
		public DataSetPager(DataSet set) { DataSet = set; }
		public DataSet DataSet { get; private set; }
		public List<DataTablePager> Tables { get { return DataSet.Tables.Cast<DataTable>().Select(t => new DataTablePager(t)).ToList(); } }
	}
}
