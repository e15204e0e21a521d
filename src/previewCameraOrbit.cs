using UnityEngine;

//result: I make it for preview-map
public class previewCameraOrbit : MonoBehaviour 
{

	// targeting
	public Transform target;							// target the camera should be focusing on
	public Vector3 targetOffset;
	// repositioning the camera
	public float distance = 5.0f;


	public float maxDistance = 50.0f;					// max distance for mouse wheel
	public float minDistance = 0.1f;					// min distance for mouse wheel
	public float xSpeed = 200.0f;						// x orbit speed
	public float ySpeed = 200.0f;						// y orbit speed
	public int yMinLimit = -180;						// y clamp min angle
	public int yMaxLimit = 180;							// y clamp max angle
	public int zoomRate = 2;							// zoom speed (and direction)
	[HideInInspector]
	public float axisX = 0;
	[HideInInspector]
	public float axisY = 0;
	[HideInInspector]
	public float axisZoom = 0;
	public float minPanSpeed = 0.02f;		    		// minimum pan speed
	public float maxPanSpeed = 0.50f;					// max pan speed
	public float zoomDampening = 4.0f;					// zoom dampening factor
	
	private float panSpeed = 0.0f;
	private float xDeg = 0.0f;
	private float yDeg = 0.0f;
	private float currentDistance;
	private float desiredDistance;
	private Quaternion currentRotation;
	private Quaternion desiredRotation;
	private Quaternion rotation;
	private Vector3 position;
	
	// Use this for initialization
	void Start() 
	{ 
		Init(); 
	}
	
	void OnEnable() 
	{ 
		Init();
	}
	
	/// <summary>
	/// Called from both Start and OnEnable, so re-enabling re-reads the current pose. A target at
	/// the origin is created only when none is assigned.
	/// </summary>
	public void Init()
	{
		//If there is no target, create a temporary target at the world origin
		if (!target)
		{
			GameObject go = new GameObject("Cam Target");
			go.transform.position = Vector3.zero;
			target = go.transform;
		}
		
		transform.LookAt(target);
		// The starting zoom comes from where the camera stands in the scene.
		distance = Vector3.Distance(transform.position, target.position);
		currentDistance = distance;
		desiredDistance = distance;
		position = transform.position;
		rotation = transform.rotation;
		currentRotation = transform.rotation;
		desiredRotation = transform.rotation;
		// Vector3.Angle is unsigned (0..180), so these start angles lose direction.
		xDeg = Vector3.Angle(Vector3.right, transform.right );
		yDeg = Vector3.Angle(Vector3.up, transform.up );
		// Pan speed is linear in distance: minPanSpeed at minDistance, maxPanSpeed at maxDistance.
		// With the defaults, distance 25.05 gives 0.02 + 0.48 * 0.5 = 0.26.
		panSpeed = ((maxPanSpeed-minPanSpeed) * ((currentDistance-minDistance) / (maxDistance-minDistance)) + minPanSpeed);
	}
	
	// Late update is called once per frame
	void LateUpdate()
	{

		// Zoom takes priority unless a Control key is held, which pans instead. Orbiting only runs
		// on frames with no zoom axis.
		if( axisZoom != 0 && !Input.GetKey(KeyCode.LeftControl) && !Input.GetKey(KeyCode.RightControl) )
		{	//зум колесиком
            // The step scales with the distance. With axisZoom 0.005 and zoomRate 2 the factor is
            // 0.005 * 4 * 2 * 0.125 = 0.005 of the distance per second.
            desiredDistance -= axisZoom * (zoomRate * 2) * Time.deltaTime * zoomRate * 0.125f * Mathf.Abs(desiredDistance);		
		}
		else if( axisX != 0 || axisY != 0 )
		{	//вращение
			// With axisX 0.045 and xSpeed 200, the camera turns 0.18° per frame.
			xDeg += axisX * xSpeed * 0.02f;
			yDeg -= axisY * ySpeed * 0.02f;
			////////OrbitAngle
				
			//Clamp the vertical axis for the orbit
			yDeg = ClampAngle(yDeg, yMinLimit, yMaxLimit);	
			// set camera rotation 
			desiredRotation = Quaternion.Euler(yDeg, xDeg, 0);
			currentRotation = transform.rotation;
			
			// Lerps from the actual rotation toward the target every frame, which eases the turn.
			rotation = Quaternion.Lerp(currentRotation, desiredRotation, Time.deltaTime * zoomDampening);
			
			transform.rotation = rotation;
		}
		else if ( axisZoom != 0 && Input.GetKey(KeyCode.LeftControl) || axisZoom != 0 && Input.GetKey(KeyCode.RightControl))
		{	//панорамирование камеры - движение по произвольной оси (панорамирование по пав клавише у мыши)
			panSpeed = ( ( maxPanSpeed - minPanSpeed) * ( ( currentDistance - minDistance)/( maxDistance - minDistance ) ) + minPanSpeed );
			target.rotation = transform.rotation;
			target.Translate(Vector3.right * -Input.GetAxis( "Mouse X" ) * panSpeed);
			target.Translate(transform.up * -Input.GetAxis( "Mouse Y" ) * panSpeed, Space.World);
		}
		// affect the desired Zoom distance if we roll the scrollwheel
		desiredDistance -= axisZoom * zoomRate * Mathf.Abs(desiredDistance);
		//clamp the zoom min/max
		desiredDistance = Mathf.Clamp(desiredDistance, minDistance, maxDistance);
        // For smoothing of the zoom, lerp distance
        currentDistance = Mathf.Lerp(currentDistance, desiredDistance, Time.deltaTime * zoomDampening);
        // calculate position based on the new currentDistance 
		position = target.position - (rotation * Vector3.forward * currentDistance + targetOffset);
		transform.position = position;
	}
	
	/// <summary>
	/// Clamping angles.
	/// </summary>
	/// <param name='angle'>
	/// Angle.
	/// </param>
	/// <param name='min'>
	/// Minimum.
	/// </param>
	/// <param name='max'>
	/// Max.
	/// </param>
	private static float ClampAngle (float angle, float min, float max)
	{
		// Wraps by a single 360 step only, then clamps to min..max.
		if (angle < -360)
		{
			angle += 360;
		}
		if (angle > 360)
		{
			angle -= 360;
		}

		return Mathf.Clamp (angle, min, max);
	}
	
}
