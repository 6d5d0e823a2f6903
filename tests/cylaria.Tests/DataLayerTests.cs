/*
 * SchemaFixture rebuilds the database once for the test class and runs the three setup scripts the
 * way the setup pages do. DataLayerTests then drive DataFactory in each of its call forms,
 * DataTransaction, the site, desktop, window and setting controllers, LIKE escaping and error
 * reporting. Statements are written in SQL Server forms such as sysobjects, N'' literals and
 * bracket escapes, while stored procedures are PostgreSQL functions and errors carry PostgreSQL
 * wording. The assembly attribute below makes the tests in the assembly run one at a time, which
 * they need because they share rows and find fresh inserts by MAX(ID).
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using cylaria.Core;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace cylaria.Tests
{
	/// <summary>
	/// Creates the schema once, the way the setup pages run their scripts.
	/// </summary>
	public class SchemaFixture
	{
		/// <summary>
		/// Four levels up from the test binaries, then web/setup.
		/// </summary>
		public static string SetupFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../web/setup");

		/// <summary>
		/// Flattens line breaks and tabs to spaces and turns each uppercase GO batch separator into
		/// a semicolon, so a whole script runs as one Execute call. The replace is case-sensitive.
		/// </summary>
		public static void RunScript(string name)
		{
			string sql = CommonFunction.ReadFile(Path.Combine(SetupFolder, name));
			sql = sql.Replace("\r", " ").Replace("\n", " ").Replace("\t", " ").Replace("GO", ";");
			DataFactory.Execute(sql);
		}

		/// <summary>
		/// Once HttpRuntime starts (DataCache, UrlProvider), Mono reads appSettings from a web
		/// configuration that outside a site is empty: put the test settings there.
		/// </summary>
		public static void LoadAppSettings()
		{
			string root = System.Web.HttpRuntime.AppDomainAppVirtualPath;
			System.Collections.Specialized.NameValueCollection settings = System.Web.Configuration.WebConfigurationManager.AppSettings;
			// Settings already loaded, so a second call changes nothing.
			if (settings["db_platform"] != null) return;
			// Clears the collection's non-public read-only flag by reflection so the keys can be
			// written.
			typeof(System.Collections.Specialized.NameObjectCollectionBase).GetProperty("IsReadOnly",
				System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(settings, false, null);
			System.Xml.XmlDocument config = new System.Xml.XmlDocument();
			// Copies each appSettings add element from the test assembly's own config file,
			// overwriting any key already present.
			config.Load(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile);
			foreach (System.Xml.XmlElement add in config.SelectNodes("/configuration/appSettings/add"))
				settings[add.GetAttribute("key")] = add.GetAttribute("value");
		}

		/// <summary>
		/// xUnit builds this once for each class that asks for it: the database is reset, then the
		/// scripts run in this order.
		/// </summary>
		public SchemaFixture()
		{
			Site.ResetDatabase();
			RunScript("alvibex_setup11.sql");
			RunScript("verysmart_setup11.sql");
			RunScript("forum.sql");
		}
	}

	/// <summary>
	/// The data layer of the first commit against the SQL Server stand-in.
	/// </summary>
	public class DataLayerTests : IClassFixture<SchemaFixture>
	{
		private static DataParameter P(string name, object value)
		{
			return new DataParameter(name, value);
		}

		[Fact]
		public void ScriptsCreateEveryTableAndRunAgainWithoutHarm()
		{
			// A second run of these scripts must succeed on the existing tables.
			SchemaFixture.RunScript("verysmart_setup11.sql");
			SchemaFixture.RunScript("forum.sql");
			DataTable tables = DataFactory.SelectTable(@"SELECT * FROM INFORMATION_SCHEMA.TABLES
										WHERE TABLE_TYPE = 'BASE TABLE' AND TABLE_NAME<>'dtproperties'
										ORDER BY TABLE_TYPE");
			Assert.Equal(17, tables.Rows.Count);
			// Object names come back folded to lower case, and an unknown name gives null.
			Assert.Equal("usr_users", DataFactory.ExecuteScalar("select name from dbo.sysobjects where id = object_id(N'[USR_Users]')"));
			Assert.Null(DataFactory.ExecuteScalar("select name from dbo.sysobjects where id = object_id(N'[NoSuchTable]')"));
			DataTable columns = DataFactory.SelectTable(@"SELECT A.name, B.name As typeName, A.length, B.length As sizeLength
									FROM SysColumns A, SysTypes B, SysObjects C
									WHERE A.id=C.id AND A.xtype=B.xtype AND B.name<>'sysname'
                                    AND C.name='SYS_ClientLog' ORDER BY A.ColOrder");
			Assert.Equal("logdate", columns.Rows[0]["name"]);
			Assert.Equal("ip", columns.Rows[1]["name"]);
		}

		[Fact]
		public void EveryCallFormOfDataFactory()
		{
			DataFactory.Execute("DELETE FROM SYS_ClientLog");
			string sql = "INSERT INTO SYS_ClientLog (LogDate, IP) VALUES (@LogDate, @IP)";
			// Execute returns the affected row count. The four inserts use literal text, one
			// parameter, an array and an ArrayList.
			Assert.Equal(1, DataFactory.Execute("INSERT INTO SYS_ClientLog (LogDate, IP) VALUES ('2026-Dec-13 11:00:00', '10.0.0.1')"));
			Assert.Equal(1, DataFactory.Execute("INSERT INTO SYS_ClientLog (LogDate, IP) VALUES ('2026-12-1 0:0', @IP)", P("@IP", "10.0.0.2")));
			Assert.Equal(1, DataFactory.Execute(sql, new DataParameter[] { P("@LogDate", new DateTime(2026, 12, 2, 8, 30, 0)), P("@IP", "10.0.0.3") }));
			Assert.Equal(1, DataFactory.Execute(sql, new ArrayList { P("@LogDate", new DateTime(2026, 12, 3)), P("@IP", "10.0.0.4") }));

			Assert.Equal(4, Convert.ToInt32(DataFactory.ExecuteScalar("SELECT COUNT(IP) FROM SYS_ClientLog")));
			// The short date text with no time part stored midnight, so it matches a DateTime with
			// no time.
			Assert.Equal("10.0.0.2", DataFactory.ExecuteScalar("SELECT IP FROM SYS_ClientLog WHERE LogDate = @D", P("@D", new DateTime(2026, 12, 1))));
			Assert.Equal(new DateTime(2026, 12, 2, 8, 30, 0), DataFactory.ExecuteScalar("SELECT LogDate FROM SYS_ClientLog WHERE IP = @IP", new DataParameter[] { P("@IP", "10.0.0.3") }));
			Assert.Null(DataFactory.ExecuteScalar("SELECT IP FROM SYS_ClientLog WHERE IP = @IP", new ArrayList { P("@IP", "nowhere") }));

			string ordered = "SELECT IP FROM SYS_ClientLog WHERE IP <> @No ORDER BY LogDate";
			Assert.Equal(4, DataFactory.SelectTable("SELECT * FROM SYS_ClientLog").Rows.Count);
			Assert.Equal(3, DataFactory.SelectTable(ordered, P("@No", "10.0.0.1")).Rows.Count);
			Assert.Equal("10.0.0.4", DataFactory.SelectTable(ordered, new DataParameter[] { P("@No", "10.0.0.1") }).Rows[2]["IP"]);
			Assert.Single(DataFactory.SelectTable(ordered, new ArrayList { P("@No", "10.0.0.1") }).Select("ip = '10.0.0.2'"));

			// The second LoadPage argument is a zero-based row offset and the third is the most
			// rows to return. Ordered by LogDate, the rows run second, third, fourth, then first
			// insert. Offset 1 with 2 rows gives the third and fourth, offset 2 with 5 rows the
			// last two, and offset 4 nothing.
			DataTable page = DataFactory.LoadPage("SELECT IP FROM SYS_ClientLog ORDER BY LogDate", 1, 2);
			Assert.Equal(new object[] { "10.0.0.3", "10.0.0.4" }, new object[] { page.Rows[0][0], page.Rows[1][0] });
			Assert.Equal("10.0.0.4", DataFactory.LoadPage(ordered, 2, 5, P("@No", "x")).Rows[0][0]);
			Assert.Equal(2, DataFactory.LoadPage(ordered, 2, 5, new DataParameter[] { P("@No", "x") }).Rows.Count);
			Assert.Empty(DataFactory.LoadPage(ordered, 4, 5, new ArrayList { P("@No", "x") }).Rows);

			string longText = new string('x', 5000) + "end";
			DataParameter content = P("@Content", longText);
			// NText marks the parameter as long text; all 5003 characters come back whole.
			content.NText = true;
			DataFactory.Execute("INSERT INTO DocumentHtml (WindowID, Content, CacheTime) VALUES (@WindowID, @Content, @CacheTime)",
				new DataParameter[] { P("@WindowID", 900), content, P("@CacheTime", "60") });
			// The text 900 still matches the integer WindowID.
			Assert.Equal(longText, DataFactory.ExecuteScalar("SELECT Content FROM DocumentHtml WHERE WindowID = @ID", P("@ID", "900")));
		}

		[Fact]
		public void StoredProceduresRunAsFunctions()
		{
			// These are PostgreSQL SQL functions. ExecuteSP and the SP select forms call them by
			// name, each @ parameter name matching an argument name without the @.
			DataFactory.Execute("CREATE OR REPLACE FUNCTION sites_like(prefix text) RETURNS SETOF sys_site AS $$ SELECT * FROM sys_site WHERE sitename LIKE prefix || '%' ORDER BY sitename $$ LANGUAGE sql");
			DataFactory.Execute("CREATE OR REPLACE FUNCTION count_sites() RETURNS bigint AS $$ SELECT COUNT(*) FROM sys_site $$ LANGUAGE sql");
			DataFactory.Execute("CREATE OR REPLACE FUNCTION add_site(name text, title text) RETURNS int AS $$ INSERT INTO sys_site (sitename, title, description) VALUES (name, title, ''); SELECT 1 $$ LANGUAGE sql");
			DataFactory.Execute("DELETE FROM SYS_Site WHERE SiteName LIKE 'sp%'");

			Assert.NotEqual(0, DataFactory.ExecuteSP("add_site", new DataParameter[] { P("@name", "sp1"), P("@title", "One") }));
			DataFactory.ExecuteSP("add_site", new ArrayList { P("@name", "sp2"), P("@title", "Two") });
			// The function orders by sitename, so sp2 comes second. The prefix SP still finds both
			// rows, and offset 1 leaves one.
			DataTable sites = DataFactory.SelectTableSP("sites_like", P("@prefix", "sp"));
			Assert.Equal(2, sites.Rows.Count);
			Assert.Equal("Two", sites.Rows[1]["Title"]);
			Assert.Single(DataFactory.LoadPageSP("sites_like", 1, 5, new DataParameter[] { P("@prefix", "SP") }).Rows);
			// At least two, since other sites may already exist.
			Assert.True(Convert.ToInt32(DataFactory.SelectTableSP("count_sites").Rows[0][0]) >= 2);
		}

		[Fact]
		public void TransactionCommitsOrRollsBack()
		{
			DataTransaction keep = new DataTransaction();
			keep.BeginTransaction();
			keep.Execute("INSERT INTO SYS_Module (ModuleID, Name, Description) VALUES (@ID, @Name, '')", new DataParameter[] { P("@ID", "tx_keep"), P("@Name", "kept") });
			// A select inside the transaction already sees the uncommitted row, matching the key
			// in any case.
			Assert.Single(keep.Select("SELECT * FROM SYS_Module WHERE ModuleID = @ID", P("@ID", "TX_KEEP")).Rows);
			keep.Commit();

			DataTransaction undo = new DataTransaction();
			undo.BeginTransaction();
			undo.Execute("INSERT INTO SYS_Module (ModuleID, Name, Description) VALUES (@ID, 'undone', '')", P("@ID", "tx_undo"));
			// [_] makes the underscore literal. Descending order puts tx_undo before tx_keep, and
			// offset 0 takes it.
			Assert.Equal("tx_undo", undo.LoadPage("SELECT ModuleID FROM SYS_Module WHERE ModuleID LIKE 'tx[_]%' ORDER BY ModuleID DESC", 0, 1).Rows[0][0]);
			undo.Rollback();
			// Rolling back a transaction that was never begun does not throw.
			new DataTransaction().Rollback();

			Assert.Equal("kept", DataFactory.ExecuteScalar("SELECT Name FROM SYS_Module WHERE ModuleID = 'tx_keep'"));
			Assert.Null(DataFactory.ExecuteScalar("SELECT Name FROM SYS_Module WHERE ModuleID = 'tx_undo'"));
		}

		/// <summary>
		/// Adds a Home desktop for the site and the given number of CenterPanel windows on it from
		/// one reused WindowInfo. It then sets mailto on the newest window and returns that
		/// window's ID.
		/// </summary>
		private static int AddDesktopWithWindows(string site, int windows)
		{
			DesktopInfo desk = new DesktopInfo();
			desk.SiteName = site;
			desk.DesktopName = "Home";
			new DesktopController().Insert(desk);
			// The site's highest desktop ID is taken as the one just inserted.
			int deskID = Convert.ToInt32(DataFactory.ExecuteScalar("SELECT MAX(ID) FROM SYS_Desktop WHERE SiteName = @S", P("@S", site)));
			WindowInfo win = new WindowInfo();
			win.DesktopID = deskID;
			win.PanelSide = "CenterPanel";
			WindowController wc = new WindowController();
			for (int i = 0; i < windows; i++) wc.Insert(win);
			int winID = wc.GetLastestWindowID();
			SettingController.SaveSetting("mailto", winID, site + "@example.com");
			return winID;
		}

		[Fact]
		public void SiteControllerKeepsAndDeletesSites()
		{
			SiteController sc = new SiteController();
			SiteInfo site = new SiteInfo();
			site.SiteName = "one.example";
			site.Title = "One";
			sc.Insert(site);
			SiteInfo other = new SiteInfo();
			other.SiteName = "two.example";
			other.Title = "Two";
			sc.Insert(other);
			// The other site's desktops come first and hold more windows, so window IDs differ from desktop IDs.
			int otherWindow = AddDesktopWithWindows("two.example", 2);
			AddDesktopWithWindows("two.example", 1);
			int ownWindow = AddDesktopWithWindows("one.example", 1);

			site.Title = "First";
			site.Skin = "forum";
			// Update reports one changed row. Load matches the site name in any case, gives an
			// empty Nick when none was set and null for an unknown site.
			Assert.Equal(1, sc.Update(site));
			SiteInfo loaded = sc.Load("ONE.example");
			Assert.Equal("First", loaded.Title);
			Assert.Equal("forum", loaded.Skin);
			Assert.Equal("", loaded.Nick);
			Assert.Null(sc.Load("none.example"));
			Assert.True(sc.LoadTable().Rows.Count >= 2);

			// Deleting one site removes its desktops, windows and their settings. The other site
			// keeps its three windows (two plus one) and its mailto setting.
			sc.Delete("one.example");
			Assert.Null(sc.Load("one.example"));
			Assert.Null(DataFactory.ExecuteScalar("SELECT ID FROM SYS_Window WHERE ID = @ID", P("@ID", ownWindow)));
			Assert.Null(DataFactory.ExecuteScalar("SELECT SettingValue FROM SYS_Setting WHERE WindowID = @ID", P("@ID", ownWindow)));
			Assert.Null(DataFactory.ExecuteScalar("SELECT ID FROM SYS_Desktop WHERE SiteName = 'one.example'"));
			Assert.Equal(3, Convert.ToInt32(DataFactory.ExecuteScalar("SELECT COUNT(w.ID) FROM SYS_Window w INNER JOIN SYS_Desktop d ON w.DesktopID = d.ID WHERE d.SiteName = 'two.example'")));
			Assert.Equal("two.example@example.com", SettingController.GetSettingHashTable(otherWindow)["mailto"]);
		}

		[Fact]
		public void ForumSearchIgnoresCaseAndReadsBracketsAsText()
		{
			DataFactory.Execute("INSERT INTO FORUM_Topic (ForumID, TopicName, TotalView, TotalReply, AlwayTop, Locked, Creator, PostedDate, ModifyUser, ModifyDate) VALUES ('f', 'Hello World 50% [done]', 0, 0, 0, 0, 'u', '2026-Dec-13 11:00:00', 'u', '2026-Dec-13 11:00:00')");
			// The pattern is built by concatenation around the parameter, so only the escaping
			// done by NormalizeLikeString keeps % and [ in the search as text.
			string sql = "SELECT TopicName FROM FORUM_Topic t WHERE (t.TopicName LIKE N'%' + @w + N'%')";
			// Matching ignores case, and escaped % and [ match themselves. An escaped _ no longer
			// stands for any character, so 5_% finds nothing.
			Assert.Single(DataFactory.SelectTable(sql, P("@w", DataFactory.NormalizeLikeString("WORLD"))).Rows);
			Assert.Single(DataFactory.SelectTable(sql, P("@w", DataFactory.NormalizeLikeString("50% [d"))).Rows);
			Assert.Empty(DataFactory.SelectTable(sql, P("@w", DataFactory.NormalizeLikeString("5_%"))).Rows);
		}

		[Fact]
		public void BadStatementRaisesPostgresMessage()
		{
			// The SqlException carries the PostgreSQL text, with the table name folded to lower
			// case.
			SqlException ex = Assert.Throws<SqlException>(() => DataFactory.Execute("UPDATE NoSuchTable SET a = 1"));
			Assert.Contains("relation \"nosuchtable\" does not exist", ex.Message);
		}
	}
}
