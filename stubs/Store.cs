// Stands in for the Welririx platform, which these machines don't have: the business-component
// factory and the database behind it, as one in-memory DataSet seeded from data/store.xml.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;

namespace Welririx.Core.Business
{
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

		/// <summary>Loads the seed file anew: each element under the root is a row of the table it is named after.</summary>
		public static void Reset()
		{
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
			return data.Tables.Contains(name) ? data.Tables[name] : data.Tables.Add(name);
		}

		private static DataColumn Column(DataTable table, string name)
		{
			return table.Columns.Contains(name) ? table.Columns[name] : table.Columns.Add(name, typeof(string));
		}

		/// <summary>Creates the stand-in class of a business component by its moniker (its full class name).</summary>
		public static object NewComponent(string moniker)
		{
			Type type = typeof(Store).Assembly.GetType(moniker.Trim());
			if (type == null)
				throw new InvalidOperationException("No business component " + moniker);
			return Activator.CreateInstance(type);
		}

		public static DataRow Find(string table, string column, object value)
		{
			DataTable t = Data.Tables[table];
			if (t == null || !t.Columns.Contains(column))
				return null;
			string text = Format(value);
			return t.Rows.Cast<DataRow>().FirstOrDefault(r => r.RowState != DataRowState.Deleted
				&& string.Equals(r[column] as string, text, StringComparison.OrdinalIgnoreCase));
		}

		internal static string Format(object value)
		{
			if (value is DateTime)
				return ((DateTime)value).ToString("s", CultureInfo.InvariantCulture);
			return Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		/// <summary>Copies a row's columns into the like-named simple properties of a component.</summary>
		internal static void Fill(object target, DataRow row)
		{
			foreach (DataColumn column in row.Table.Columns)
			{
				PropertyInfo property;
				Properties(target).TryGetValue(column.ColumnName, out property);
				string text = row[column] as string;
				if (property == null || !property.CanWrite || text == null || !IsSimple(property.PropertyType))
					continue;
				Type type = property.PropertyType;
				property.SetValue(target, type.IsEnum ? Enum.Parse(type, text, true) : Convert.ChangeType(text, type, CultureInfo.InvariantCulture));
			}
		}

		/// <summary>Writes the simple properties of a component into its row, adding the row (with the next key) when it has none.</summary>
		internal static DataRow Save(object source, DataRow row, string table, string keyColumn)
		{
			DataTable t = Table(table);
			if (row == null)
			{
				row = t.NewRow();
				Column(t, keyColumn);
				int key = Math.Max(1, t.Rows.Cast<DataRow>().Select(r => Converter.CastToInt(r[keyColumn])).DefaultIfEmpty(1).Max()) + 1;
				Properties(source)[keyColumn].SetValue(source, key);
				t.Rows.Add(row);
			}
			foreach (KeyValuePair<string, PropertyInfo> property in Properties(source).Where(p => p.Value.CanRead && IsSimple(p.Value.PropertyType)))
			{
				string text = Format(property.Value.GetValue(source));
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
				if (p.GetIndexParameters().Length == 0 && (name != p.Name || (p.GetMethod ?? p.SetMethod).IsPublic) && !properties.ContainsKey(name))
					properties[name] = p;
			}
			return properties;
		}

		private static bool IsSimple(Type type)
		{
			return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(DateTime) || type == typeof(decimal);
		}
	}

	/// <summary>The base of the business stand-ins: a record of the store, loaded by key or by ID.</summary>
	public abstract class Component
	{
		internal DataRow Row;

		protected virtual string TableName { get { return GetType().Name; } }
		protected virtual string KeyColumn { get { return TableName + "Key"; } }

		public static bool IsEmptyValue(object value)
		{
			return value == null || value is DBNull || (value is DateTime && (DateTime)value == DateTime.MinValue)
				|| (value is string && ((string)value).Trim().Length == 0);
		}

		/// <summary>Loads the record whose column holds the value of the like-named property.</summary>
		protected Result LoadBy(string column)
		{
			DataRow row = Store.Find(TableName, column, Store.Properties(this)[column].GetValue(this));
			if (row == null)
				return Result.NoDataFound;
			Row = row;
			Store.Fill(this, row);
			return OnLoaded();
		}

		/// <summary>Loads what hangs off the record (its type, its lists); nothing by default.</summary>
		protected virtual Result OnLoaded() { return Result.Success; }

		public virtual Result LoadByKey() { return LoadBy(KeyColumn); }

		protected Result SaveRecord()
		{
			Row = Store.Save(this, Row, TableName, KeyColumn);
			return Result.Success;
		}
	}
}
