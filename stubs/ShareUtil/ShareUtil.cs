// Plain stand-in for the native share plugin (ShareUtil.ShareNative): opens no share sheet, prints what it would hold.
using System;
using System.IO;

public static class ShareUtil
{
	public static void ShareNative(string text, string imagePath, string url, string subject)
	{
		string line = "share: " + (string.IsNullOrEmpty(subject) ? "" : subject + " | ") + text.Replace("\r\n", "\n").Replace("\n", " | ");
		if (!string.IsNullOrEmpty(url)) line += " " + url;
		if (!string.IsNullOrEmpty(imagePath)) line += File.Exists(imagePath) ? " [image: " + imagePath + "]" : " [image missing: " + imagePath + "]";
		Console.WriteLine(line);
	}
}
