/*
 * Holds a list of rows, each a string-to-object dictionary, filled from a JSON array through
 * SimpleJSON or built by hand, and searched linearly by column value; the rows property returns
 * the live list, so callers' edits change the table.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

public class DataTable {
	private List<Dictionary<string, object>> _rows;
	public DataTable(){
		_rows = new List<Dictionary<string, object>>();
	}
	
	public DataTable(string content){
		_rows = new List<Dictionary<string, object>>();
		// An empty string leaves the table empty instead of being parsed.
		if(content != string.Empty)
			Load(content);
	}
	
	public List<Dictionary<string, object>> rows {
		get {
			return _rows;
		}
	}
	
	public void Load(string content){
		_rows.Clear();
		JSONNode rowsArr = JSON.Parse(content);
		foreach(JSONNode record in rowsArr.Childs){
			_rows.Add(record.AsObject.GetData());
		}	
	}
	
	public void Load(List<Dictionary<string, object>> Rows){
		_rows.Clear();
		// Adds the caller's dictionaries by reference, so later edits to them show here.
		_rows.AddRange(Rows);
	}
	
	public Dictionary<string, object> NewRow(){
		var row = new Dictionary<string, object>();
		_rows.Add(row);
		return row;
	}
	
	public void AddRow(Dictionary<string, object> row){
		_rows.Add(row);
	}
	
	public void AddKeyRow(string key, object value){
		var row = new Dictionary<string, object>();
		row["key"] = key;
		row["value"] = value;
		_rows.Add(row);
	}
	
	public void AddKeyRow(string key, object value1, object value2){
		var row = new Dictionary<string, object>();
		row["key"] = key;
		row["value1"] = value1;
		row["value2"] = value2;
		_rows.Add(row);
	}
	
	public Dictionary<string, object> FindRecord(string key, object value){
		foreach(var row in _rows){
			// Compares ToString forms, so 5 and "5" match; a row lacking the column throws
			// KeyNotFoundException, and the first match wins.
			if(row[key].ToString() == value.ToString())
				return row;
		}
	
		return null;
	}
	
	static public Dictionary<string, object> MakeRow(string content){
		return JSON.Parse(content).AsObject.GetData();
	}
	
	static public JSONNode MakeRowAsNode(string content){
		return (JSON.Parse(content));
	}
}
