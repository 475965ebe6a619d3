/*
 * Builds three static lookups from the Countrys enum names, each split at '_' into a first part
 * (the symbol and the flag's resource name) and a second part (the name); Initialize must run
 * before any getter.
 */
using UnityEngine;
using System.Collections.Generic;

public static class Country {
	private static Dictionary<string, string> symbols;
	private static Dictionary<string, string> names;
	private static Dictionary<string, Texture> flags;
	
	public static void Initialize(){
		symbols = new Dictionary<string, string>();
		names = new Dictionary<string, string>();
		flags = new Dictionary<string, Texture>();
		var list = System.Enum.GetNames(typeof(Countrys));
		foreach(var item in list){
			// A name without '_' throws IndexOutOfRangeException, and a repeated part makes Add
			// throw.
			var value = item.Split('_');
			symbols.Add(value[1], value[0]);
			names.Add(value[0], value[1]);
			flags.Add (value[0], Resources.Load("logo/countries/" + value[0]) as Texture);
		}
	}
	
	public static Texture GetFlag(string symbol){		
		return flags[symbol];
	}
	public static Texture GetFlag(Countrys country){
		return GetFlag(country.ToString().Split('_')[0]);
	}
	public static string GetSymbol(object nameKey){
		return symbols[nameKey.ToString()];
	}
	
	public static string GetName(object symbolKey){
		return names[symbolKey.ToString()];
	}
	
	/// <summary>
	/// The name-keyed table holds symbols as values, so each array is read from the opposite
	/// dictionary.
	/// </summary>
	public static string[] GetSymbolArray(){
		string[] result = new string[symbols.Count];
		symbols.Values.CopyTo(result, 0);
		return result;
	}
	
	public static string[] GetNameArray(){
		string[] result = new string[names.Count];
		names.Values.CopyTo(result, 0);
		return result;
	}
}
