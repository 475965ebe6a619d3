/*
 * Queues line requests and draws them when this camera script gets OnPostRender, then empties the
 * queue, so callers must queue again every frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class LineData {
	public Vector2[] points;
	public bool isPolygon;
	public float height;
	public Color color;
}

public class DrawingControl : MonoBehaviour {
	private List<LineData> lines;
	public Material lineMaterial;
	
	void Awake() {
		lines = new List<LineData>();
	}
	
	void OnPostRender() {
		// Clearing after drawing makes each request last exactly one render.
		foreach(LineData line in lines) _DrawLines(line.points, line.height, line.color, line.isPolygon);
		lines.Clear();
	}
	
	public void DrawLines(Vector2[] points, float height, Color color, bool isPolygon) {
		var line = new LineData();
		// The array is stored by reference, so changing it before the render changes what is
		// drawn.
		line.points = points;
		line.height = height;
		line.isPolygon = isPolygon;
		line.color = color;
		lines.Add(line);		
	}
	
	private void _DrawLines(Vector2[] points, float YPos, Color color, bool isPolygon) {
		GL.PushMatrix();
		
		// lineMaterial must be assigned, as nothing here creates it.
		lineMaterial.SetPass(0);
        
        GL.LoadOrtho();
        GL.Begin(GL.LINES);
        GL.Color(color);
        for(int i=0; i < points.Length-1; i++) {		
        	GL.Vertex3(points[i].x, YPos, points[i].y);
        	GL.Vertex3(points[i+1].x, YPos, points[i+1].y);
        }
        if(isPolygon){
	        GL.Vertex3(points[points.Length-1].x, YPos, points[points.Length-1].y);
			GL.Vertex3(points[0].x, YPos, points[0].y);
		}
		
		
        GL.End();
		GL.PopMatrix();
	}
}
