/*
 * Checks how the save file is created, written, reread and rejected, using FreshFolder to give
 * each test a new temporary folder and no cached FileManager or Communicator. JobTests calls
 * FreshFolder too, and the assembly attribute runs every test one after another because they all
 * share this static state.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using Assets.Scripts;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

public class SavedGameTests
{
	// A new empty folder for the game's files, and no saved game loaded yet, as at a first start.
	public static string FreshFolder ()
	{
		// A new GUID folder each time means no save file is left over from another test.
		string folder = Path.Combine (Path.GetTempPath (), Guid.NewGuid ().ToString ());
		Application.persistentDataPath = folder;
		// FileManager keeps its instance in a private static field; clearing it makes the next
		// getInstance read from the new folder.
		typeof(FileManager).GetField ("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue (null, null);
		Communicator.instance = null;
		return folder;
	}

	[Fact]
	public void FirstStartCreatesTheFileAndStarsAndTimeAreReadBack ()
	{
		string folder = FreshFolder ();
		Communicator stats = Communicator.GetInstance ();
		Assert.True (File.Exists (Path.Combine (folder, "CarParking.dat")));
		// A new save starts with failCount at 1.
		Assert.Equal (1, stats.saveGame.failCount);

		stats.level = 7;
		stats.numberOfStars = 2;
		stats.completionTime = 43;
		stats.SaveDataToFile ();
		// Destroying the instance forces the next GetInstance to read the file back from disk.
		stats.DestroyInstance ();

		GameStats saved = Communicator.GetInstance ().saveGame;
		// The stars and the time are stored at the index of the level, here 7.
		Assert.Equal (2, saved.numberOfStars [7]);
		Assert.Equal (43, saved.completionTime [7]);
	}

	[Fact]
	public void AFileHoldingAnotherTypeReadsBackAsNullWithAWarning ()
	{
		string folder = FreshFolder ();
		// The file holds an ArrayList rather than GameStats, so reading it back finds the wrong
		// type.
		using (FileStream file = File.Create (Path.Combine (folder, "CarParking.dat")))
			new BinaryFormatter ().Serialize (file, new System.Collections.ArrayList { 1, "two" });

		TextWriter console = Console.Out;
		StringWriter output = new StringWriter ();
		Console.SetOut (output);
		GameStats stats = FileManager.getInstance ().fetchStats ();
		Console.SetOut (console);

		Assert.Null (stats);
		Assert.Contains ("nothing to deserialize", output.ToString ());
	}
}
