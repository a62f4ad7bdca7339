// Stand-ins for the plug-ins, which can't be had here: analytics (Adbrix), the share sheet
// (SPShareUtility), the native yes/no dialog (DialogManager), the leaderboard (testGPGMenu) and
// the blur image effect (BlurEffect). Each call prints one line; the dialog takes its answer from
// the next line of standard input, "y" being yes.
using System;
using UnityEngine;

namespace IgaworksUnityPluginAOS
{
	public static class Adbrix
	{
		public static void firstTimeExperience(string _name)
		{
			Console.WriteLine("analytics: first time " + _name);
		}

		public static void retention(string _name)
		{
			Console.WriteLine("analytics: retention " + _name);
		}
	}
}

public static class SPShareUtility
{
	public static void ShareMedia(string _title, string _text, Texture2D _image)
	{
		Console.WriteLine("share sheet: " + _text.Replace("\n", " ") + " [image " + _image.width + "x" + _image.height + "]");
	}
}

public class DialogManager
{
	public static readonly DialogManager Instance = new DialogManager();

	public void ShowSelectDialog(string _title, string _message, Action<bool> _onSelect)
	{
		Console.WriteLine("dialog: " + _message + " (y/n)");
		_onSelect((Console.ReadLine() ?? "").Trim() == "y");
	}
}

public static class testGPGMenu
{
	public static void OnLeaderBoard()
	{
		Console.WriteLine("leaderboard: opened");
	}

	public static void SummitScore(int _score)
	{
		Console.WriteLine("leaderboard: score " + _score);
	}
}

public class BlurEffect : MonoBehaviour
{
}
