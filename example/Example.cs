/*
 * Prints the name and text of each storage entry found via the first argument.
 */
using System;
using DataNetSatellite;

public class Example {
	public static void Main (string [] args) {
		StorageList list = DataNetConnect.GetStorageList (args [0]);
		for (int i = 0; i < list.Count; i++) {
			Console.WriteLine (list [i].i_name + "\t" + list [i]);
		}
	}
}
