/*
 * Writes a string to a new file without overwriting any existing file, and reads a file back as
 * one string.
 */
using UnityEngine;
using System.IO;

public class Fileoutput : MonoBehaviour {
	
	public static void WriteFile(string FileName,string output)
	{
		if(File.Exists(FileName))
		{
			// A taken name gets "i" appended and is retried, so "a.txt" becomes "a.txti", then
			// "a.txtii".
			FileName+="i";
			WriteFile(FileName, output);
		}
		
		else{
			Debug.Log(FileName);
			StreamWriter W= File.CreateText(FileName);

			W.WriteLine(output);
			W.Close();
		}
	}
	public static string ReadFIle(string FileName)
	{
		Debug.Log(FileName);
		string Line=string.Empty;
		if(File.Exists(FileName))
		{
			using (StreamReader sr = new StreamReader(FileName))
			{
				string S;
				while ((S=sr.ReadLine())!=null)
				{
					// Lines are joined with nothing between them, so line breaks are lost.
					Line+=S;
				}
			}
		}
		return Line;
	}

}
