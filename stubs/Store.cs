// Stands in for the Welririx platform, which these machines don't have: the business-component
// layer and the database behind it, as one in-memory DataSet seeded from data/store.xml. A component
// is a record of the table named after its class; its simple properties are the columns, a code
// (IComponentCode) is stored as its code, a component it refers to as that component's key.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;

namespace Welririx.Core.Business
{
	public interface IComponent
	{
		object PrimaryKey { get; set; }
		bool IsLoaded { get; }
		Result LoadByKey();
		Result LoadByID();
		Result CopyFrom(IComponent source);
		Result CopyFrom(IComponent source, bool copyKeys);
		Result CopyFrom(IComponent source, bool copyKeys, bool copyChildren);
	}

	public interface IReadOnlyComponent
	{
		Result Load();
		Result Clear();
	}

	/// <summary>A coded value (status, priority, group, capacity, ...): its code and description.</summary>
	public interface IComponentCode
	{
		string Code { get; set; }
		string Description { get; set; }
	}

	public interface IComponentCollection : IEnumerable
	{
		int Count { get; }
		Result Add(object component);
		Result Remove(object component);
		Result FindByKey<T>(object key, ref T found);
	}

	/// <summary>The in-memory store: one table per component, one row per record, keys above 1.</summary>
	public static class Store
	{
		private static DataSet data;

		public static DataSet Data
		{
			get
			{
				if (data == null)
					Reset();
				return data;
			}
		}

		/// <summary>The store as each open transaction found it (the innermost last): its live rows with their values.</summary>
		private static readonly Stack<Dictionary<DataRow, object[]>> Savepoints = new Stack<Dictionary<DataRow, object[]>>();

		/// <summary>The highest key each table has given a record: a deleted record's key is not given again, as a database's identity.</summary>
		private static readonly Dictionary<string, int> LastKeys = new Dictionary<string, int>();

		internal static int KeyGiven(string table, int key)
		{
			int last;
			LastKeys.TryGetValue(table, out last);
			return LastKeys[table] = Math.Max(last, key);
		}

		internal static void Begin()
		{
			Savepoints.Push(Data.Tables.Cast<DataTable>().SelectMany(t => t.Rows.Cast<DataRow>()).Where(r => r.RowState != DataRowState.Deleted).ToDictionary(r => r, r => r.ItemArray));
		}

		internal static void Commit()
		{
			if (Savepoints.Count > 0)
				Savepoints.Pop();
		}

		/// <summary>Undoes what was written since the innermost transaction began: the rows added go, the rows
		/// changed or deleted hold the values they had again.</summary>
		internal static void RollBack()
		{
			if (Savepoints.Count == 0)
				return;
			Dictionary<DataRow, object[]> saved = Savepoints.Pop();
			foreach (DataRow added in Data.Tables.Cast<DataTable>().SelectMany(t => t.Rows.Cast<DataRow>()).Where(r => r.RowState != DataRowState.Deleted && !saved.ContainsKey(r)).ToList())
				added.Table.Rows.Remove(added);
			foreach (KeyValuePair<DataRow, object[]> row in saved)
			{
				if (row.Key.RowState == DataRowState.Detached)
				{
					row.Key.Table.Rows.Add(row.Value);
					continue;
				}
				if (row.Key.RowState == DataRowState.Deleted)
					row.Key.RejectChanges();
				for (int i = 0; i < row.Value.Length; i++)
					if (!Equals(row.Key[i], row.Value[i]))
						row.Key[i] = row.Value[i];
				if (row.Key.RowState == DataRowState.Modified && row.Key.Table.Columns.Cast<DataColumn>().All(c => Equals(row.Key[c, DataRowVersion.Original], row.Key[c])))
					row.Key.RejectChanges();
			}
		}

		/// <summary>Loads the seed file anew: each element under the root is a row of the table it is named after.</summary>
		public static void Reset()
		{
			Savepoints.Clear();
			LastKeys.Clear();
			data = new DataSet("Store");
			XmlDocument doc = new XmlDocument();
			doc.Load(Path.Combine(Path.GetDirectoryName(new Uri(typeof(Store).Assembly.CodeBase).LocalPath), "data", "store.xml"));
			foreach (XmlElement element in doc.DocumentElement.ChildNodes.OfType<XmlElement>())
			{
				DataTable table = Table(element.Name);
				DataRow row = table.NewRow();
				foreach (XmlAttribute attribute in element.Attributes)
					row[Column(table, attribute.Name)] = attribute.Value;
				table.Rows.Add(row);
			}
			data.AcceptChanges();
		}

		public static DataTable Table(string name)
		{
			return Data.Tables.Contains(name) ? data.Tables[name] : data.Tables.Add(name);
		}

		private static DataColumn Column(DataTable table, string name)
		{
			return table.Columns.Contains(name) ? table.Columns[name] : table.Columns.Add(name, typeof(string));
		}

		/// <summary>Creates the stand-in class of a business component by its moniker (its full class name).</summary>
		public static object NewComponent(string moniker)
		{
			// the CDR application's moniker is also a namespace's name here, so its class is CDRApplication
			Type type = typeof(Store).Assembly.GetType(moniker.Trim() == "Welririx.CDR.Application" ? "Welririx.CDR.CDRApplication" : moniker.Trim());
			if (type == null)
				throw new InvalidOperationException("No business component " + moniker);
			return Activator.CreateInstance(type);
		}

		/// <summary>Creates the stand-in class that implements a business interface.</summary>
		public static object NewComponent(Type type)
		{
			return Activator.CreateInstance(type.IsInterface ? typeof(Store).Assembly.GetTypes().First(t => type.IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface && t.GetConstructor(Type.EmptyTypes) != null) : type);
		}

		/// <summary>The live rows of a table whose column holds the value (all rows when column is null).</summary>
		public static IEnumerable<DataRow> Rows(string table, string column, object value)
		{
			DataTable t = Data.Tables[table];
			if (t == null || (column != null && !t.Columns.Contains(column)))
				return new DataRow[0];
			string text = Format(value);
			return t.Rows.Cast<DataRow>().Where(r => r.RowState != DataRowState.Deleted
				&& (column == null || string.Equals(r[column] as string, text, StringComparison.OrdinalIgnoreCase))).ToList();
		}

		public static DataRow Find(string table, string column, object value)
		{
			return Rows(table, column, value).FirstOrDefault();
		}

		internal static string Format(object value)
		{
			if (value is DateTime)
				return ((DateTime)value).ToString("s", CultureInfo.InvariantCulture);
			if (value is Enum)
				return Result.Name((Enum)value);
			if (value is IComponentCode)
				return ((IComponentCode)value).Code;
			if (value is Component)
				return Format(((Component)value).PrimaryKey);
			return Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		/// <summary>Reads one property of a component by name.</summary>
		public static object GetPath(object target, string name)
		{
			PropertyInfo property;
			return Properties(target).TryGetValue(name, out property) ? property.GetValue(target) : null;
		}

		/// <summary>Writes one property of a component by name: a simple value converted to its type, a
		/// code into the code object, a key (or the code of a record stored by code) into the component it refers to.</summary>
		public static void SetPath(object target, string name, object value)
		{
			PropertyInfo property = Properties(target)[name];
			Type type = property.PropertyType;
			object current = property.GetValue(target);
			if (current is IComponentCode && !(value is IComponentCode))
			{
				((IComponentCode)current).Code = Converter.CastToString(value);
				// a code kept in a table of its own name (Priority) brings that table's description
				if (Data.Tables[name] != null && Data.Tables[name].Columns.Contains("Description"))
					((IComponentCode)current).Description = Find(name, "Code", value)?["Description"] as string ?? "";
			}
			else if (current is Component && !type.IsInstanceOfType(value))
			{
				int number;
				bool byCode = value is string && !int.TryParse((string)value, out number) && ((string)value).Length > 0;
				((Component)current).PrimaryKey = byCode ? value : Converter.CastToInt(value);
				if (byCode)
					((Component)current).LoadByID();
				else
					((Component)current).LoadByKey();
			}
			else if (property.CanWrite)
				property.SetValue(target, value == null || type.IsInstanceOfType(value) ? value
					: type.IsEnum ? Enum.Parse(type, value.ToString(), true) : Convert.ChangeType(value, type, CultureInfo.InvariantCulture));
		}

		/// <summary>Copies a row's columns into the like-named properties of a component; a column the row
		/// leaves empty empties its property (what the component held of another record goes), before the
		/// columns it fills are read (an empty column of another name for one property, as IsPrimary, keeps the value).</summary>
		internal static void Fill(object target, DataRow row)
		{
			Dictionary<string, PropertyInfo> properties = Properties(target);
			object fresh = null;
			foreach (DataColumn column in row.Table.Columns.Cast<DataColumn>().OrderBy(c => row[c] is string))
			{
				PropertyInfo property;
				string text = row[column] as string;
				if (!properties.TryGetValue(column.ColumnName, out property))
					continue;
				if (text == null)
				{
					object current = property.GetValue(target);
					if (current is IComponentCode)
						((IComponentCode)current).Code = ((IComponentCode)current).Description = "";
					else if (current is Component && !(current is IComponentCollection))
						((Component)current).Clear();
					else if (IsSimple(property.PropertyType) && property.CanWrite && column.ColumnName != ((Component)target).KeyColumn)
						property.SetValue(target, property.GetValue(fresh = fresh ?? Activator.CreateInstance(target.GetType())));
					continue;
				}
				if (IsSimple(property.PropertyType) ? property.CanWrite : property.GetValue(target) is IComponentCode || property.GetValue(target) is Component)
					SetPath(target, column.ColumnName, text);
			}
		}

		/// <summary>Writes the properties of a component into its row, adding the row (with the next key) when it
		/// has none; a new row leaves out what is not set, and a property that shows another one's object (a
		/// case's type as its application type) is written once.</summary>
		internal static DataRow Save(Component source, DataRow row)
		{
			DataTable t = Table(source.TableName);
			HashSet<object> written = new HashSet<object>();
			if (row == null)
			{
				row = t.NewRow();
				Column(t, source.KeyColumn);
				source.PrimaryKey = KeyGiven(t.TableName, Math.Max(KeyGiven(t.TableName, 1), t.Rows.Cast<DataRow>().Where(r => r.RowState != DataRowState.Deleted)
					.Select(r => Converter.CastToInt(r[source.KeyColumn])).DefaultIfEmpty(1).Max()) + 1);
				t.Rows.Add(row);
			}
			foreach (KeyValuePair<string, PropertyInfo> property in Properties(source))
			{
				if (!property.Value.CanRead)
					continue;
				object value = property.Value.GetValue(source);
				if (value == null || !(IsSimple(property.Value.PropertyType) || value is IComponentCode || value is Component) || value is IComponentCollection
					|| (!IsSimple(property.Value.PropertyType) && !written.Add(value)))
					continue;
				string text = Format(value);
				if (property.Key != source.KeyColumn && (!t.Columns.Contains(property.Key) || row[property.Key] is DBNull) && IsUnset(value, text))
					continue;
				if (!(row[Column(t, property.Key)] as string == text))
					row[property.Key] = text;
			}
			return row;
		}

		/// <summary>The properties of a component by their plain names; an explicit interface
		/// implementation (ICaseType.CaseType in class CaseType) goes by its member's name.</summary>
		internal static Dictionary<string, PropertyInfo> Properties(object component)
		{
			Dictionary<string, PropertyInfo> properties = new Dictionary<string, PropertyInfo>();
			foreach (PropertyInfo p in component.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				string name = p.Name.Substring(p.Name.LastIndexOf('.') + 1);
				if (p.GetIndexParameters().Length == 0 && (name != p.Name || (p.GetMethod ?? p.SetMethod).IsPublic) && !properties.ContainsKey(name)
					&& p.DeclaringType != typeof(Component))
					properties[name] = p;
			}
			return properties;
		}

		/// <summary>A value a new record leaves out: empty, zero, false, no date, or a reference to no record (key 1).</summary>
		public static bool IsUnset(object value, string text)
		{
			return text.Length == 0 || text == "0" || text == "1" && value is Component || value is bool && !(bool)value
				|| value is DateTime && (DateTime)value == DateTime.MinValue;
		}

		private static bool IsSimple(Type type)
		{
			return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(DateTime) || type == typeof(decimal);
		}
	}

	/// <summary>A coded value with its description.</summary>
	public class CodeItem : IComponentCode
	{
		public string Code { get; set; } = "";
		public string Description { get; set; } = "";
		public override string ToString() { return Code; }
	}

	/// <summary>The base of the business stand-ins: a record of the store, loaded by key or by ID.</summary>
	public abstract partial class Component : IComponent, IReadOnlyComponent
	{
		internal DataRow Row;

		protected internal virtual string TableName { get { return GetType().Name; } }
		protected internal virtual string KeyColumn { get { return TableName + "Key"; } }
		/// <summary>The column that LoadByID looks a record up by (its code or number).</summary>
		protected internal virtual string IDColumn { get { return KeyColumn; } }

		/// <summary>The key; a text that is no number sets the ID (a case number) for LoadByID.</summary>
		public object PrimaryKey
		{
			get { return Store.GetPath(this, KeyColumn); }
			set
			{
				int number;
				Store.SetPath(this, value is string && !int.TryParse((string)value, out number) ? IDColumn : KeyColumn, value);
			}
		}

		/// <summary>Whether the component holds its record: a key set since the load names another record, not loaded.</summary>
		public bool IsLoaded { get { return Row != null && (Row.RowState == DataRowState.Detached || Store.Format(Row[KeyColumn]) == Store.Format(PrimaryKey)); } }
		public bool AutoLoad { get; set; }

		public static bool IsEmptyValue(object value)
		{
			return value == null || value is DBNull || (value is DateTime && (DateTime)value == DateTime.MinValue)
				|| (value is string && ((string)value).Trim().Length == 0);
		}

		/// <summary>Loads the record whose column holds the value of the like-named property.</summary>
		protected Result LoadBy(string column)
		{
			DataRow row = Store.Find(TableName, column, Store.Format(Store.GetPath(this, column)));
			if (row == null)
				return Result.NoDataFound;
			Load(row);
			return Result.Success;
		}

		/// <summary>The records being loaded now: a record that refers back to one of them (a contact's case)
		/// takes its key only, so that loading ends.</summary>
		private static readonly HashSet<DataRow> Loading = new HashSet<DataRow>();

		internal void Load(DataRow row)
		{
			Row = row;
			if (!Loading.Add(row))
			{
				PrimaryKey = row[KeyColumn];
				return;
			}
			try
			{
				Store.Fill(this, row);
				OnLoaded();
			}
			finally
			{
				Loading.Remove(row);
			}
		}

		/// <summary>Loads what hangs off the record (its lists); nothing by default.</summary>
		protected virtual void OnLoaded() { }

		public virtual Result LoadByKey() { return LoadBy(KeyColumn); }
		/// <summary>A loaded record given another key (a site's parcel changed to another parcel) holds that record's values.</summary>
		protected void Reload(int key)
		{
			if (Row != null && Row.RowState != DataRowState.Deleted && Row.RowState != DataRowState.Detached && key > 1 && Converter.CastToInt(Row[KeyColumn]) != key)
				LoadByKey();
		}
		public virtual Result LoadByID() { return LoadBy(IDColumn); }
		/// <summary>Loads the record that a component given by its key alone names (a site picked on the map), as a reference read.</summary>
		protected internal void LoadKeyOnly()
		{
			if (Converter.CastToInt(PrimaryKey) > 1 && !IsLoaded)
				LoadByKey();
		}

		/// <summary>Loads by key when the key is set, else by ID (a case type by its code).</summary>
		public virtual Result Load() { return Converter.CastToInt(PrimaryKey) > 1 || IDColumn == KeyColumn ? LoadByKey() : LoadByID(); }

		/// <summary>Empties the component: a new, unsaved record, its lists (a case's contacts) and its own parts (a link's capacity) empty.</summary>
		public virtual Result Clear()
		{
			Row = null;
			Component fresh = (Component)Activator.CreateInstance(GetType());
			foreach (PropertyInfo property in Store.Properties(this).Values.Where(p => p.CanWrite && p.CanRead))
				property.SetValue(this, property.GetValue(fresh));
			foreach (PropertyInfo property in Store.Properties(this).Values.Where(p => p.CanRead && !p.CanWrite))
				(property.GetValue(this) as Component)?.Clear();
			return Result.Success;
		}

		/// <summary>Makes the component a copy of another, key included (a clone to edit).</summary>
		public Result CopyFrom(IComponent source) { return CopyFrom(source, true, false); }
		public Result CopyFrom(IComponent source, bool copyKeys) { return CopyFrom(source, copyKeys, false); }

		/// <summary>Copies the values of another component of the same kind (its key only when asked); a part
		/// that is a component itself (its site, its type) is copied into this one's, not shared.</summary>
		public virtual Result CopyFrom(IComponent source, bool copyKeys, bool copyChildren)
		{
			Dictionary<string, PropertyInfo> from = Store.Properties(source);
			foreach (KeyValuePair<string, PropertyInfo> property in Store.Properties(this))
			{
				PropertyInfo other;
				if ((property.Key == KeyColumn && !copyKeys) || !from.TryGetValue(property.Key, out other) || !other.CanRead)
					continue;
				object value = other.GetValue(source);
				object mine = property.Value.GetValue(this);
				if (mine is IComponentCode && value is IComponentCode)
					((IComponentCode)mine).Code = ((IComponentCode)value).Code;
				else if (mine is Component && value is Component && mine.GetType() == value.GetType() && !(value is IComponentCollection))
					((Component)mine).CopyFrom((IComponent)value, true, false);
				else if (property.Value.CanWrite && (value == null || property.Value.PropertyType.IsInstanceOfType(value)) && !(value is IComponentCollection))
					property.Value.SetValue(this, value);
			}
			return Result.Success;
		}

		/// <summary>Records are written as they change; a rollback undoes what was written since the transaction began.</summary>
		public Result BeginTransaction(string name = null) { Store.Begin(); return Result.Success; }
		public Result CommitTransaction(string name = null) { Store.Commit(); return Result.Success; }
		public Result RollBackTransaction(string name = null) { Store.RollBack(); return Result.Success; }
		public Result ClearAgencyChildren() { return Result.Success; }

		/// <summary>Adds the record to the store with the next key.</summary>
		protected Result AddRecord()
		{
			Row = null;
			Row = Store.Save(this, null);
			return Result.Success;
		}

		/// <summary>Writes the record back to the store (adds it when it is new).</summary>
		protected Result UpdateRecord()
		{
			Row = Store.Save(this, Row);
			return Result.Success;
		}

		internal Result DeleteOwnRecord() { return DeleteRecord(); }

		/// <summary>The kind of record and the values set on it.</summary>
		public override string ToString()
		{
			return TableName + "(" + string.Join(", ", Store.Properties(this).Where(p => p.Value.CanRead && !(p.Value.GetValue(this) is IComponentCollection))
				.Select(p => new { p.Key, Value = p.Value.GetValue(this) }).Where(p => p.Value != null && (p.Value is IComponentCode || p.Value is Component || p.Value.GetType().IsPrimitive || p.Value is string || p.Value is Enum || p.Value is DateTime))
				.Select(p => new { p.Key, p.Value, Text = Store.Format(p.Value) }).Where(p => !Store.IsUnset(p.Value, p.Text)).Select(p => p.Key + "=" + p.Text)) + ")";
		}

		/// <summary>Deletes the record: the one loaded, else the one of the key set.</summary>
		protected Result DeleteRecord()
		{
			if (Row == null && Converter.CastToInt(PrimaryKey) > 1)
				Row = Store.Find(TableName, KeyColumn, PrimaryKey);
			if (Row == null)
				return Result.NoDataFound;
			Store.KeyGiven(TableName, Converter.CastToInt(Row[KeyColumn]));
			Row.Delete();
			Row = null;
			return Result.Success;
		}
	}

	/// <summary>A list of components of one kind, loaded from the store by the column that names their owner.</summary>
	public class ComponentCollection<T> : Component, IComponentCollection, IEnumerable<T> where T : Component, new()
	{
		protected readonly List<T> Items = new List<T>();

		protected internal override string TableName { get { return typeof(T).Name; } }
		public bool AutoPage { get; set; }
		public int MaxRecords { get; set; }
		public int Count { get { return Items.Count; } }
		public T this[int index] { get { return Items[index]; } }

		public Result Add(object component) { Items.Add((T)component); return Result.Success; }
		public Result Remove(object component) { Items.Remove((T)component); return Result.Success; }
		public Result RemoveByKey(object key) { Items.RemoveAll(c => Store.Format(c.PrimaryKey) == Store.Format(key)); return Result.Success; }
		public override Result Clear() { Items.Clear(); return Result.Success; }

		/// <summary>Takes the items of another list of the same kind.</summary>
		public override Result CopyFrom(IComponent source, bool copyKeys, bool copyChildren)
		{
			Items.Clear();
			Items.AddRange((IEnumerable<T>)source);
			return Result.Success;
		}

		public Result FindByKey<TItem>(object key, ref TItem found)
		{
			T item = Items.FirstOrDefault(c => Store.Format(c.PrimaryKey) == Store.Format(key));
			if (item == null)
				return Result.NoDataFound;
			found = (TItem)(object)item;
			return Result.Success;
		}

		/// <summary>Loads every record whose column holds the value (every record when column is null).</summary>
		public Result LoadWhere(string column, object value)
		{
			Items.Clear();
			foreach (DataRow row in Store.Rows(TableName, column, value))
			{
				T item = new T();
				item.Load(row);
				Items.Add(item);
			}
			return Items.Count > 0 ? Result.Success : Result.NoDataFound;
		}

		/// <summary>Loads every record that meets the where-collection, in the order the sort names.</summary>
		public Result Load(object parent, Welririx.Core.Data.DBOperativeCollection where, Welririx.Core.Data.DBOperativeCollection sort, bool recursive, bool readOnly)
		{
			LoadWhere(null, null);
			if (where != null)
				Items.RemoveAll(item => !where.Matches(item));
			return Items.Count > 0 ? Result.Success : Result.NoDataFound;
		}

		public IEnumerator<T> GetEnumerator() { return Items.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return Items.GetEnumerator(); }
	}
}
