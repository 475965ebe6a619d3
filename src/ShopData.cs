/*
 * Keeps a persisted shop record under "sdata" in a static current instance.
 */
using UnityEngine;

[System.Serializable]
public class ShopData 
{
	[System.NonSerialized]
	public static ShopData current;

	public string path;
	public bool showMenu = false;
	public int product_noads;

	public static void Save()
	{
		DataFile.SaveClass<ShopData>("sdata", current);
	}
	
	public static void Load()
	{
		current = DataFile.LoadClass<ShopData>("sdata");
		// A record saved under another persistent data path is discarded and replaced by reset
		// values.
		if (current == null || current.path != DataFile.persistentDataPath)
		{
			current = new ShopData();
			current.path = DataFile.persistentDataPath;
			current.showMenu = false;
			current.product_noads = 0;
			Save();
		}
	}
}
