/*
 * Helpers for reading settings and files. Text is parsed as key=value lines into a table whose
 * keys ignore case, and files are read from a name given as "folder|file", either as text or as
 * XML. A folder's file names can be gathered into a list, and flags are read from strings.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;

namespace Library {
	public class InitFile {
		private Hashtable values;
		public InitFile () {
			this.values = new Hashtable (StringComparer.OrdinalIgnoreCase);
		}
		public void FileText (string text) {
			foreach (string line in text.Split ('\n')) {
				int i = line.IndexOf ('=');
				if (i > 0) {
					// Later lines with the same key overwrite earlier ones, and lines with no '='
					// or with '=' first are skipped. The value keeps any further '=' signs.
					this.values [line.Substring (0, i).Trim ()] = line.Substring (i + 1).Trim ();
				}
			}
		}
		public string GetString (string key) {
			string value = (string) this.values [key];
			return value == null ? string.Empty : value;
		}
	}

	public class ResLoad {
		public string LoadString (string name) {
			string [] parts = name.Split ('|');
			// The name is split on '|': part 0 is the folder and part 1 the file, so
			// "dir|One.Init" reads dir/One.Init.
			return File.ReadAllText (Path.Combine (parts [0], parts [1]));
		}
		public XmlDocument LoadXML (string name) {
			XmlDocument doc = new XmlDocument ();
			doc.LoadXml (this.LoadString (name));
			return doc;
		}
	}

	public class ResFile {
		public ResFileDir GetDir (string r_name) {
			ResFileDir dir = new ResFileDir ();
			foreach (string path in System.IO.Directory.GetFiles (r_name)) {
				dir.Directory.Add (new ResFileDirEntry (Path.GetFileName (path)));
			}
			return dir;
		}
	}

	public class ResFileDir {
		public ArrayList Directory;
		public ResFileDir () {
			this.Directory = new ArrayList ();
		}
	}

	public class ResFileDirEntry {
		public string Name;
		public ResFileDirEntry (string Name) {
			this.Name = Name;
		}
	}

	public class MyConvert {
		public static bool ToBoolean (string value) {
			// "true" and "yes" match in any case, but "1" must match exactly, and null gives
			// false.
			return string.Compare (value, "true", true) == 0 || string.Compare (value, "yes", true) == 0 || value == "1";
		}
	}
}
