/*
 * Keeps the game settings in a static current instance, read from and written to the "settings"
 * data file, with the control mode and camera view held only in memory.
 */
using UnityEngine;

[System.Serializable]
public class Settings
{
	[System.NonSerialized]
	public static Settings current;
	
	[System.NonSerialized]
	public static ControlType control;

	[System.NonSerialized]
	public static CameraView cameraView;

	public int gameTime;
	public EngineMode engine;
	public GameLevel gameLevel;
	public GraphicLevel graphicLevel;

	public static bool isUserControl { get { return (control == ControlType.user); } }
	public static bool isAutomaticControl { get { return (control == ControlType.automatic); } }

	public static void Save()
	{
		DataFile.SaveClass<Settings>("settings", current);
	}

	public static void Load()
	{
		current = DataFile.LoadClass<Settings>("settings");
		// With no stored file, defaults are built and written straight away, so the next Load
		// finds them.
		if (current == null)
		{
			current = new Settings();
			current.gameTime = 3;
			current.engine = EngineMode.d3;
			current.gameLevel = GameLevel.hard;
			current.graphicLevel = GraphicLevel.high;
			Save();
		}
	}
}
