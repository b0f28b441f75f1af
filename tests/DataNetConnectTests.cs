/*
 * Checks how GetStorageList builds its list from a folder. When Connect.XML is present, its
 * Database entries form a sequence and the first one that passes wins. Without it, Database*.Init
 * files are scanned and sorted by title. Each test writes its files into a fresh temporary folder,
 * and StorageList.Add is checked to return the position that keeps title order.
 */
using System;
using System.Globalization;
using System.IO;
using Xunit;
using Library;
using DataNetSatellite;

public class DataNetConnectTests {
	// A new folder holding the files given as name, text, name, text...
	static string Folder (params string [] files) {
		// A GUID name keeps each test's folder apart from all others.
		string dir = Path.Combine (Path.GetTempPath (), Guid.NewGuid ().ToString ());
		Directory.CreateDirectory (dir);
		for (int i = 0; i < files.Length; i += 2) {
			File.WriteAllText (Path.Combine (dir, files [i]), files [i + 1]);
		}
		return dir;
	}

	static StorageItem Item (string name, string title) {
		InitFile file = new InitFile ();
		// The other tests assert that ToString gives this Title value.
		file.FileText ("Title=" + title);
		return new StorageItem (name, file);
	}

	[Fact]
	public void SequenceUsesFirstPassingEntry () {
		StorageList list = DataNetConnect.GetStorageList (Folder ("Connect.XML", "<Connect>" +
			"<Database GetIP=\"nohost.invalid\" File=\"One\"/>" +
			"<Database GetIP=\"LOCALHOST\" Verify=\"true\" File=\"Two\"/>" +
			"<Database File=\"Three\"/></Connect>",
			"One.Init", "Title=One", "Two.Init", "Title=Two", "Three.Init", "Title=Three"));
		// nohost.invalid cannot resolve, so the first entry fails. The second passes and ends the
		// sequence, so Three is never used.
		Assert.Equal (1, list.Count);
		// The entry name is the File attribute with ".Init" added.
		Assert.Equal ("Two.Init", list [0].i_name);
		Assert.Equal ("Two", list [0].ToString ());
	}

	[Fact]
	public void SequenceRules () {
		// 127.0.0.1 resolves to localhost, so Verify skips it and no entry passes.
		StorageList list = DataNetConnect.GetStorageList (Folder ("Connect.XML",
			"<Connect><Database GetIP=\"127.0.0.1\" Verify=\"true\" File=\"One\"/></Connect>", "One.Init", "Title=One"));
		Assert.Equal (0, list.Count);
		Exception e = Assert.Throws<Exception> (() => DataNetConnect.GetStorageList (Folder ("Connect.XML", "<Connect><Database/></Connect>")));
		Assert.Equal ("\"File\" parameter missing in connection sequence", e.Message);
	}

	[Fact]
	public void DirectoryScanSortsByTitle () {
		// Under Turkish rules "i" upper-cases to a dotted capital; the names must match still.
		CultureInfo culture = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = new CultureInfo ("tr-TR");
		StorageList list;
		try {
			list = DataNetConnect.GetStorageList (Folder (
				"Database2.Init", "Title=B", "database1.init", "Title=A", "Other.Init", "Title=C"));
		}
		finally {
			CultureInfo.CurrentCulture = culture;
		}
		// Other.Init does not match Database*.Init, so two entries remain, ordered A before B by
		// title whatever the file order.
		Assert.Equal (2, list.Count);
		Assert.Equal ("database1.init", list [0].i_name);
		Assert.Equal ("A", list [0].ToString ());
		Assert.Equal ("Database2.Init", list [1].i_name);
		Assert.Equal ("B", list [1].ToString ());
	}

	[Fact]
	public void DirectoryScanWithoutDefinitionsThrows () {
		Exception e = Assert.Throws<Exception> (() => DataNetConnect.GetStorageList (Folder ("Other.Init", "Title=C")));
		Assert.Equal ("No database definitions found \"Database*.Init\"", e.Message);
	}

	[Fact]
	public void AddKeepsTitleOrder () {
		StorageList list = new StorageList ();
		list.Add (Item ("first", "B"));
		list.Add (Item ("second", "D"));
		// Add returns the insert index: C falls between B and D, giving 1.
		Assert.Equal (1, list.Add (Item ("third", "C")));
		// An equal title goes after the existing C, giving index 2.
		Assert.Equal (2, list.Add (Item ("fourth", "C")));
	}
}
