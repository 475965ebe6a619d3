/*
 * Static immediate-mode line helpers drawn with a blended material built from inline shader
 * source, with depth writes, culling and fog off.
 */
using UnityEngine;

public class Drawing {
	public static Texture2D lineTex = null;
	
	public static Material lineMaterial = new Material("Shader \"Lines/Colored Blended\" {" +
                "SubShader { Pass {" +
                "   BindChannels { Bind \"Color\",color }" +
                "   Blend SrcAlpha OneMinusSrcAlpha" +
                "   ZWrite Off Cull Off Fog { Mode Off }" +
                "} } }");

	public static void DrawLine(Vector2 pointA, Vector2 pointB, Color color)
    {
      	// Hide flags keep the runtime material out of the hierarchy and out of saved scenes.
      	lineMaterial.hideFlags = HideFlags.HideAndDontSave;
		lineMaterial.shader.hideFlags = HideFlags.HideAndDontSave;
		
		
		lineMaterial.SetPass(0);

		// Uses whatever GL matrices are current, unlike DrawLines, which switches to ortho.
		GL.Begin(GL.LINES);
        GL.Color(color);
        GL.Vertex3(pointA.x, pointA.y, 0);
        GL.Vertex3(pointB.x, pointB.y, 0);
        GL.End();
    }
	
	public static void DrawLines(Vector2[] points, float YPos, Color color, bool isPolygon = false) {
        lineMaterial.hideFlags = HideFlags.HideAndDontSave;
		lineMaterial.shader.hideFlags = HideFlags.HideAndDontSave;
		GL.PushMatrix();
		lineMaterial.SetPass(0);
        
        // After LoadOrtho, coordinates are in 0 to 1 viewport space.
        GL.LoadOrtho();
        GL.Begin(GL.LINES);
        GL.Color(color);
        for(int i=0; i < points.Length-1; i++) {		
        	// Each point's y is written into z, and YPos goes into y for every vertex.
        	GL.Vertex3(points[i].x, YPos, points[i].y);
        	GL.Vertex3(points[i+1].x, YPos, points[i+1].y);
        }
        // Adds the closing segment from the last point back to the first.
        if(isPolygon){
	        GL.Vertex3(points[points.Length-1].x, YPos, points[points.Length-1].y);
			GL.Vertex3(points[0].x, YPos, points[0].y);
		}
        GL.End();
		GL.PopMatrix();
		return;
	}
}
