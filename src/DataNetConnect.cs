/*
 * Builds a sorted list of database connection definitions for a resource name. It first tries to
 * load a Connect.XML sequence; if loading fails, it loads every Database*.Init entry in the
 * resource directory. With a sequence, Database elements are checked in document order, and the
 * first usable one supplies a single .Init file. StorageList keeps its items ordered by their
 * Title value.
 */
using System;
using System.Xml;
using System.Windows.Forms;
using System.Collections;
using System.Net;
using System.Net.NetworkInformation;

using Library;

namespace DataNetSatellite {
	public class StorageItem {
		public string i_name;
		public InitFile i_file;
		public StorageItem () {
			i_name = string.Empty;
			i_file = new InitFile ();
		}
		public StorageItem (string i_name, InitFile i_file) {			
			this.i_name = i_name;
			this.i_file = i_file;
		}
	
		/// <summary>
		/// Returns the Title value of the init file, which StorageList.Add uses as the sort key.
		/// </summary>
		public override string ToString () {
			return i_file.GetString ("Title");
		}
	}

	public class StorageList {
		public ArrayList list;
		public StorageList () {
			this.list = new ArrayList ();
		}

		public int Count {
			get {
				return this.list.Count;
			}
		}
		public StorageItem this [int i] {
			get {
				return (StorageItem) this.list [i];
			}
		}
		public void Clear () {
			this.list.Clear ();
		}
		/// <summary>
		/// Scans for the first item whose title sorts after the new one and inserts there, so items
		/// with equal titles keep their insertion order. For example, adding "B" to ["A","C"]
		/// returns 1.
		/// </summary>
		public int Add (StorageItem item ) {
			string title = item.ToString ();
			int i;
			for (i = 0; i < this.list.Count; i++) {
				if (string.Compare (title, this.list [i].ToString ()) < 0) {
					break;
				}
			}
			this.list.Insert (i, item);
			return i;
		}
	}

	public class DataNetConnect {
		public static StorageList GetStorageList (string r_name) {
			StorageList list = new StorageList();

			ResLoad resLoad = new ResLoad ();

			XmlDocument doc = null;
			// Any load failure leaves doc null, which switches to the directory scan below.
			try {
				doc = resLoad.LoadXML (r_name + "|Connect.XML");
			}
			catch {
			}
			if (doc == null) {
				// There is no sequence file, look for database definitions
				ResFile resFile = new ResFile ();
                ResFileDir dirFile = resFile.GetDir(r_name);

                foreach (ResFileDirEntry entry in dirFile.Directory)
                {
                    // Upper-casing makes the prefix and suffix match case-insensitive.
                    string upperCaseName = entry.Name.ToUpperInvariant();
                    if (upperCaseName.StartsWith("DATABASE") && upperCaseName.EndsWith(".INIT"))
                    {
                        string fileText = resLoad.LoadString(r_name + "|" + entry.Name);
                        InitFile file = new InitFile();
                        file.FileText(fileText);
                        list.Add (new StorageItem (entry.Name, file));
                    }
				}
				// The directory fallback must yield at least one definition.
				if (list.Count == 0) {
					throw new Exception ("No database definitions found \"Database*.Init\"");
				}
			}
			else {
				XmlElement xelBase = doc.DocumentElement;
				if (xelBase != null) {
					foreach (XmlNode nodCheck in xelBase.ChildNodes) {
						if (nodCheck.NodeType == XmlNodeType.Element &&
							string.Compare	(nodCheck.Name, "Database", true) == 0) {
							XmlElement xelCheck = (XmlElement) nodCheck;

							// An element with no GetIP attribute is always used. A DNS failure is
							// caught with used still false, so the next element is tried.
							bool used = false;
							if (xelCheck.HasAttribute ("GetIP")) {
								try {
									string hostName = xelCheck.GetAttribute ("GetIP");
									IPHostEntry ipHostEntry = Dns.GetHostEntry (hostName);

									bool verify = false;
									if (xelCheck.HasAttribute ("Verify")) {
										verify = MyConvert.ToBoolean (xelCheck.GetAttribute ("Verify"));
									}
									if (verify) {
										// With Verify true, the element is used only when the
										// resolved host name equals the given name, ignoring case.
										if (string.Compare (ipHostEntry.HostName, hostName, StringComparison.OrdinalIgnoreCase) == 0) {
											used = true;
										}
									}
									else {
										used = true;
									}
								}
								catch {
								}
							}
							else {
								used = true;
							}
							if (used) {
								if (xelCheck.HasAttribute ("File")) {
									string initName = xelCheck.GetAttribute ("File") + ".Init";
									string fileText	= resLoad.LoadString (r_name + "|" + initName);
									InitFile file = new InitFile ();
									file.FileText	(fileText);
									list.Add (new StorageItem (initName, file));
									// Stops at the first usable element, so at most one item is
									// loaded.
									break;
								}
								else {
									throw new Exception ("\"File\" parameter missing in connection sequence");
								}
							}
						}
					}
				}
				else {
					throw new Exception ("Invalid connection sequence");
				}
			}
            // With a sequence where no element qualifies, this returns an empty list without an
            // error.
            return list;
		}
	}
}
