/*
 * Wraps the BitSprite on the same GameObject so tactics code can show, tint, move by centre and
 * hit-test a zone; Awake must run first, since every property reads the control it stores.
 */
using UnityEngine;
using Bitverse.Unity.Gui;

public class CircularZone : MonoBehaviour {
	public int index;
	public int level;
	public MainPos mainPosition;
	public TacticPos position;
	
	[HideInInspector]
	public BitControl control;
	[HideInInspector]
	public TacticsEditorHandler owner;
	
	void Awake () {
		owner = null;
		control = gameObject.GetComponent<BitSprite>();
	}
	
	public bool Visible {
		get{
			return control.Visible;
		}
		set {
			control.Visible = value;		
		}
	}
	
	public Color Color {
		get {
			return control.Color;
		}
		set {
			control.SetColor(value);
		}
	}
	
	/// <summary>
	/// Converts between the sprite's top-left Position and its centre: a 40x40 sprite at (100,100)
	/// reports (120,120).
	/// </summary>
	public Vector2 Coord {
		get {
			Vector2 result;
			result.x = control.Position.x + control.Position.width/2.0f;
    		result.y = control.Position.y + control.Position.height/2.0f;
			return result;
		}
		set {
			float px = value.x - control.Position.width/2.0f;
			float py = value.y - control.Position.height/2.0f;
			control.Location = new Bitverse.Unity.Gui.Point(px, py);
		}
	}
	
	public bool InZone(float x, float y){
		var zone = control.Position;
		// Comparisons are strict, so a point on the edge is outside.
		return (x > zone.xMin && y > zone.yMin && x < zone.xMax && y < zone.yMax);
	}
	
	public bool InZone(Vector2 v){
		return InZone(v.x, v.y);
	}
}
