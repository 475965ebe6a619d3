/*
 * Hides this object's own mesh and, on Start, fills its bounds with a row of randomly chosen
 * audience objects with random materials, unless pasive is set or graphics are below high. The row
 * starts at one end of the bounds, on its floor, and objects are laid end to end until their
 * summed sizes pass the bounds length.
 */
using UnityEngine;

public class Crowd : MonoBehaviour {
	public float scale = 1.0f;
	public bool pasive = false;
	public string meshObjName = "body";
	public float lookAngle;
	public int startDirection = 1;
	public GameObject[] objects;
	public Material[] mats;
	public CrowdDirection direction;
	void Awake(){
    	GetComponent<MeshRenderer>().enabled = false;
	}
	
	void Start () {
		if(!pasive && Settings.current.graphicLevel == GraphicLevel.high)
    	   CreateAudiences();
	}
	
	float GetBoundsLength(Bounds bounds){
		return Geom.V3ToV2(bounds.size).magnitude;
	}
	
	void CreateAudiences(){				
		var bounds = GetComponent<Renderer>().bounds; 

		Vector3 nextPos = bounds.center;
		float boundsMag = GetBoundsLength(bounds);
		// A startDirection of 1 starts at the low-coordinate end of the chosen axis and -1 at the
		// high end.
		if(direction == CrowdDirection.x)
			nextPos.x -= boundsMag / 2 * startDirection;
		else 
			nextPos.z -= boundsMag / 2 * startDirection;
		
		nextPos.y -= bounds.size.y / 2;

		// The step direction points from the start toward the object's own position; y is zeroed
		// so the row stays on the floor.
		var nextDir = (transform.position - nextPos).normalized;
		nextDir.y = 0;
		
		float length = 0;

		while(boundsMag > length){			
			var obj = GameObject.Instantiate(Geom.SelectRandomObject(objects) as GameObject);
			var rr = obj.GetComponent<Renderer>();
   			if(rr == null) rr = Trans.GetChild(obj, meshObjName).GetComponent<Renderer>();
			
			float p = 0;
			
			if(rr != null){
    			p = GetBoundsLength(rr.bounds) * scale;
				rr.material = Geom.SelectRandomObject(mats) as Material;							
			}
			
			length += p;
			
			// Stops once the row overshoots by more than 2 units; a zero-sized object also stops
			// it, since length would never grow.
			if(boundsMag <= length - 2 || p == 0){
				GameObject.Destroy(obj);
				break;
			}
			
			// Advancing half a size before and after placement centres each object in its own
			// span.
			nextPos += nextDir * p/2;					
			
			Trans.yaw(obj.transform, lookAngle, false);
			obj.transform.position = nextPos;

			nextPos += nextDir * p/2;					
			
			if(obj.GetComponent<Animation>() != null){
				obj.AddComponent<AudienceController>();
				// Animated figures turn toward a fixed point at z = -40, kept at their own height.
				obj.transform.LookAt(new Vector3(0, obj.transform.position.y, -40));
			}
			
			obj.isStatic = true;
		}
	}
}
