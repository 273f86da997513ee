/*
 * Tests load a fresh config database from TestFiles.CreateConfig into the one global
 * Softwin3Config instance, then check table and field lookups in both file layouts, the SELECT
 * text built from fields and conditions, and the Access default-value expressions. Each load
 * replaces what the shared instance holds, so every test reloads first.
 */
using System;
using Talrilia.CALLAREL_Database.Scripting;
using Talrilia.CALLAREL_Operations.Exceptions;
using Talrilia.EllaRix.Config;
using Talrilia.EllaRix.Config.Database;
using Talrilia.EllaRix.Database;
using Xunit;

namespace Talrilia.EllaRix.Tests
{
	public class ConfigTests
	{
		private static Softwin3Config Config
		{
			get { return Softwin3Config.GlobalInstance; }
		}

		/// <summary>
		/// With references, TABLES gains TABLE_TYPE and REFERENCE_ID and F2 refers to the given
		/// field; without them, the type falls back to User and both reference IDs to an empty
		/// string.
		/// </summary>
		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void LoadDatabaseConfigReadsSourcesTablesAndFieldsInBothLayouts(bool withReferences)
		{
			Config.LoadDatabaseConfig(TestFiles.CreateConfig(withReferences, "F1"));

			// The config stores T1 and STATION_NAME in upper case, so these mixed-case lookups
			// pass only if IDs and field names match without regard to case.
			Softwin3Table table = Config.FindTableByID("t1");
			Assert.Equal("STATIONS", table.Name);
			Assert.Equal("MAIN", table.Database.Name);
			Assert.Equal(withReferences ? DatabaseTableType.System : DatabaseTableType.User, table.TableType);
			Assert.Equal(withReferences ? "F1" : "", table.ReferenceID);
			Softwin3Field field = Config.FindFieldByID("F2");
			Assert.Same(field, table.FindField("station_name"));
			Assert.Same(table, field.Table);
			Assert.Equal(40, field.Size);
			Assert.Equal(withReferences ? "F1" : "", field.ReferenceID);
			// F1 is stored with the type text Number, which maps to double.
			Assert.Equal(typeof(double), Config.FindFieldByID("F1").DataType.GetSystemType());
			// Unknown IDs and names give null rather than throwing.
			Assert.Null(Config.FindTableByID("T9"));
			Assert.Null(table.FindField("NONE"));
		}

		[Fact]
		public void LoadDatabaseConfigRefusesAMissingFileAndAnUnknownReference()
		{
			SolnovanException e = Assert.Throws<SolnovanException>(() => Config.LoadDatabaseConfig(TestFiles.NewPath("none.mdb")));
			Assert.Equal("File does not exist", e.Message);
			// F9 names no field in the config, so the table's reference to it cannot be resolved.
			e = Assert.Throws<SolnovanException>(() => Config.LoadDatabaseConfig(TestFiles.CreateConfig(true, "F9")));
			Assert.Equal("Invalid table reference field ID", e.Message);
		}

		[Fact]
		public void SelectQueryJoinsItsConditionsByTheirLinkOperator()
		{
			Config.LoadDatabaseConfig(TestFiles.CreateConfig(false, ""));
			Softwin3Table table = Config.FindTableByID("T1");
			Softwin3DatabaseSelect select = new Softwin3DatabaseSelect();
			select.Table = table;
			select.FieldDataList.Add(new Softwin3FieldData(table.FindField("STATION_NAME"), null));
			select.FieldDataList.Add(new Softwin3FieldData(table.FindField("RATE"), null));
			// With no conditions no WHERE clause is written, and the field names are joined by
			// bare commas in the order they were added.
			Assert.Equal("SELECT STATION_NAME,RATE FROM STATIONS", select.GetQueryString());

			// The first condition's link operator is not written; the second's Or goes between the
			// two. The integer 7 stays unquoted, while the text is quoted with its apostrophe
			// doubled, O'Neil becoming 'O''Neil'.
			select.ConditionList.Add(new Softwin3FieldCondition(new Softwin3FieldData(table.FindField("STATION_ID"), 7), SqlCompareOperator.Equal));
			Softwin3FieldCondition byName = new Softwin3FieldCondition(new Softwin3FieldData(table.FindField("STATION_NAME"), "O'Neil"), SqlCompareOperator.Like);
			byName.LinkOperator = SqlLogicalOperator.Or;
			select.ConditionList.Add(byName);
			Assert.Equal("SELECT STATION_NAME,RATE FROM STATIONS WHERE STATION_ID = 7 OR STATION_NAME LIKE 'O''Neil'", select.GetQueryString());
		}

		[Fact]
		public void DefaultValueForAccessNamesTheReferencedField()
		{
			Config.LoadDatabaseConfig(TestFiles.CreateConfig(false, ""));
			Softwin3Field field = Config.FindFieldByID("F1");
			// F1's empty default gives NULL; F2's default ~F1 becomes the bracketed name of field
			// F1.
			Assert.Equal("NULL", Softwin3Support.GetDefaultValue_Access(field));
			Assert.Equal("[STATION_ID]", Softwin3Support.GetDefaultValue_Access(Config.FindFieldByID("F2")));
			// Surrounding spaces are trimmed, and text with no reference comes back without
			// quotes.
			field.Default = " Main road ";
			Assert.Equal("Main road", Softwin3Support.GetDefaultValue_Access(field));
			// Text around a ~ reference becomes quoted literals joined to the field by &, keeping
			// their spaces; a reference at the start, as next, gets no empty literal before it.
			field.Default = "Item ~F1 x";
			Assert.Equal("'Item ' & [STATION_ID] & ' x'", Softwin3Support.GetDefaultValue_Access(field));
			field.Default = "~F1 x";
			Assert.Equal("[STATION_ID] & ' x'", Softwin3Support.GetDefaultValue_Access(field));
			field.Default = "~F9";
			Assert.Equal("Invalid field ID", Assert.Throws<SolnovanException>(() => Softwin3Support.GetDefaultValue_Access(field)).Message);
		}
	}
}
