/*
 * Base behaviour that wraps this object's transform, mapping the ground plane to Vector2 (x stays
 * x, world z becomes y) and leaving height separate. GetMat finds a material on the child named
 * "body" by substring, and the colour and texture setters modify whichever material it returns.
 */
using UnityEngine;

public class BaseObject : MonoBehaviour
{
	public int id;
	
	public Material GetMat(string id)
	{
		Transform body = Trans.GetChild(this, "body");
		foreach(Material mat in body.GetComponent<Renderer>().materials)
		{
			// The first material whose name contains id wins; null means no match.
			if(mat.name.IndexOf(id) > -1)
			{
				return mat;
			}
		}
		
		return null;
	}
	
	public void SetMatColor(string id, Color color)
	{
		this.GetMat(id).color = color;
	}
	
	public void SetMatTexture(string id, Texture texture)
	{
		this.GetMat(id).mainTexture = texture;
	}
	
	public Vector3 position
	{
		set{ transform.position = value; }
		get{ return transform.position; }
	}
	
	public Vector2 position2d
	{
		set
		{
			// Vector2 y maps to world z and current height is kept, so setting (3, 5) at height 2
			// gives (3, 2, 5).
			Vector3 p = new Vector3();
			p.x = value.x;
			p.z = value.y;
			p.y = transform.position.y;
			transform.position = p;
		}
		
		get
		{
			Vector2 p;
			p.x = transform.position.x;
			p.y = transform.position.z;
			return p;
		}
	}
	
	public float height
	{
		set
		{			
			Vector3 p = transform.position;
			p.y = value;
			transform.position = p;
		}
		get
		{
			return transform.position.y;
		}
	}
	
	public Vector3 lookDirection
	{
		set{transform.forward = value;}
		get{return transform.forward;}
	}
	
	public Vector2 lookDirection2d
	{
		set
		{
		   // The existing vertical component of forward is kept.
		   Vector3 v = transform.forward;
		   v.x = value.x;
		   v.z = value.y;
			transform.forward = v;
		}
		get
		{
			Vector2 dir;
			Vector3 forward = transform.forward;
			dir.x = forward.x;
			dir.y = forward.z;
			return dir;
		}
	}
	
	public void LookAt(Vector3 lookPoint)
	{
		transform.LookAt(lookPoint);
	}
	
	public void LookAt(Vector2 lookPoint)
	{
		// Using its own height keeps the turn level.
		transform.LookAt(new Vector3(lookPoint.x, transform.position.y, lookPoint.y));
	}

	public float Distance(Vector3 v)
	{
		return Vector3.Distance(position, v);
	}
	
	public float Distance(Vector2 v)
	{
		// Height differences are ignored.
		return Vector2.Distance(position2d, v);
	}	
}
