/*
 * Tests build small SQLite files through TestFiles, even where named .mdb, and check the editor
 * login against an encrypted password, the audit database reader and its listing of dated audit
 * files, and the provider opened from a connection string kept in the current user's registry. The
 * audit listing works in a fixed folder that the test deletes and recreates, so anything already
 * there is lost.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Win32;
using Talrilia.CALLAREL_Database;
using Talrilia.CALLAREL_Database.Providers.Microsoft.Access;
using Talrilia.CALLAREL_Database.Providers.Microsoft.SQLServer;
using Talrilia.CALLAREL_Operations.Exceptions;
using Talrilia.EllaRix.Audit;
using Talrilia.EllaRix.Config;
using Talrilia.EllaRix.Config.Database;
using Talrilia.EllaRix.Security;
using Xunit;

namespace Talrilia.EllaRix.Tests
{
	public class DatabaseFileTests
	{
		/// <summary>
		/// Encrypts with Encryption.Key and a fresh random IV from Aes.Create, then puts the IV
		/// bytes in front of the ciphertext, the layout that Encryption.Decrypt is shown to read
		/// back.
		/// </summary>
		private static byte[] Encrypt(string text)
		{
			using (Aes aes = Aes.Create())
			using (ICryptoTransform encryptor = aes.CreateEncryptor(Encryption.Key, aes.IV))
			{
				byte[] plain = Encoding.UTF8.GetBytes(text);
				// For "s3cret pass", 11 bytes pad to one 16-byte block under the default padding,
				// so the result is 16 IV bytes plus 16 cipher bytes, 32 in all.
				return aes.IV.Concat(encryptor.TransformFinalBlock(plain, 0, plain.Length)).ToArray();
			}
		}

		[Fact]
		public void EditorLoginChecksTheDecryptedPassword()
		{
			string editor = TestFiles.NewPath("editor.mdb");
			TestFiles.Execute(editor, "CREATE TABLE USERS (NAME TEXT, PASSWORD BLOB)");
			// The apostrophe in the name checks that the login lookup copes with a quote; the row
			// itself is written through parameters.
			TestFiles.Execute(editor, "INSERT INTO USERS VALUES (@p0, @p1)", "O'Hara", Encrypt("s3cret pass"));
			Assert.Equal("s3cret pass", Encryption.Decrypt(Encrypt("s3cret pass")));

			Softwin3Config config = Softwin3Config.GlobalInstance;
			// A password differing only in case fails, an unknown user fails, and an empty name
			// throws instead of returning false.
			Assert.True(config.IsAuthorizedSoftwin3Login("O'Hara", "s3cret pass", editor));
			Assert.False(config.IsAuthorizedSoftwin3Login("O'Hara", "s3cret Pass", editor));
			Assert.False(config.IsAuthorizedSoftwin3Login("Ann", "s3cret pass", editor));
			Assert.Throws<SolnovanInvalidParameterException>(() => config.IsAuthorizedSoftwin3Login("", "s3cret pass", editor));
		}

		[Fact]
		public void AuditDatabaseGivesItsContentFieldsAndTheNamesInADateRange()
		{
			string path = TestFiles.NewPath("audit.mdb");
			TestFiles.Execute(path, "CREATE TABLE AUDIT (ID INTEGER, USER_NAME TEXT)");
			TestFiles.Execute(path, "INSERT INTO AUDIT VALUES (@p0, @p1), (@p2, @p3)", 1, "ann", 2, "bob");
			AuditDatabase audit = new AuditDatabase(path);
			DataTable content = audit.GetContent();
			Assert.Equal(2, content.Rows.Count);
			Assert.Equal("bob", content.Rows[1]["USER_NAME"]);
			// GetFields returns the columns in the table's own order.
			Assert.Equal(new[] { "ID", "USER_NAME" }, audit.GetFields().Cast<DataColumn>().Select(c => c.ColumnName));

			string folder = "C:\\softwin3\\audit";
			if (Directory.Exists(folder))
				Directory.Delete(folder, true);
			Directory.CreateDirectory(folder);
			// The names carry a date as AUD plus yyMMdd, as the assertion on names[1] below bears
			// out, along with one file that is not a database.
			foreach (string name in new[] { "AUD240314.mdb", "AUD240315.mdb", "AUD240320.mdb", "AUD240321.mdb", "notes.txt" })
				File.WriteAllText(Path.Combine(folder, name), "");
			// The range runs from 15 March to 08:00 on 20 March, so 240315 and 240320 are kept,
			// while 240314, 240321 and notes.txt are left out.
			string[] names = AuditDatabase.GetAuditDatabaseNames(new DateTime(2024, 3, 15), new DateTime(2024, 3, 20, 8, 0, 0)).Cast<string>().ToArray();
			Assert.Equal(new[] { "AUD240315.mdb", "AUD240320.mdb" }, names.Select(Path.GetFileName));
			// The date is read from the file name and has no time part.
			Assert.Equal(new DateTime(2024, 3, 20), Softwin3Support.GetAuditDatabaseDateTime(names[1]));

			// An AUD file whose name carries no date makes the whole listing throw.
			File.WriteAllText(Path.Combine(folder, "AUDIT.mdb"), "");
			Assert.Throws<SolnovanException>(() => AuditDatabase.GetAuditDatabaseNames(DateTime.MinValue, DateTime.MaxValue));
		}

		/// <summary>
		/// The Jet provider string yields an AccessDB connection and the other string a SqlServerDB
		/// one.
		/// </summary>
		[Theory]
		[InlineData("Provider=Microsoft.Jet.OLEDB.4.0;Data Source={0}", typeof(AccessDB))]
		[InlineData("Data Source={0};Initial Catalog=MAIN", typeof(SqlServerDB))]
		public void DatabaseConnectionOpensTheRegisteredConnectionString(string format, Type providerType)
		{
			Softwin3Config.GlobalInstance.LoadDatabaseConfig(TestFiles.CreateConfig(false, ""));
			// The first database in the loaded config is the MAIN source.
			Softwin3Database database = (Softwin3Database)Softwin3Config.GlobalInstance.DatabaseArray[0];
			string path = TestFiles.NewPath("main.mdb");
			TestFiles.Execute(path, "CREATE TABLE STATIONS (STATION_ID INTEGER)");
			TestFiles.Execute(path, "INSERT INTO STATIONS VALUES (@p0)", 12);
			string connection = string.Format(format, path);
			// The value name is the database's name, MAIN, which GetConnectionString reads back
			// under the given root key.
			using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\Solnovan Win3\Config data bases\Initialization strings"))
				key.SetValue("MAIN", connection);

			Assert.Equal(connection, database.GetConnectionString(Registry.CurrentUser));
			SolnovanDB db = database.GetDatabaseConnection();
			Assert.IsType(providerType, db);
			// The row inserted with 12 comes back as a 64-bit integer.
			Assert.Equal(12L, db.ExecuteQuery("SELECT TOP 1 * FROM [STATIONS]").Rows[0][0]);
			db.CloseConnection();
		}
	}
}
