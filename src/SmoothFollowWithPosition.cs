using UnityEngine;

/// <summary>
/// И точнее не было бы... Вообще другого решения нет для слежения за чорот-он-знает-чем
/// </summary>
public class SmoothFollowWithPosition : MonoBehaviour
{
					public Transform target;
					/// <summary>
					/// distance is measured along the orbit direction; height is added to the
					/// target's Y.
					/// </summary>
					public float distance   = 10.0f; 
					public float height     =  7.0f;
					public float heightDamping      = 2.0f; 
					public float rotationDamping    = 3.0f;
					public float stableOffsetForward = 5.0f;
					/// <summary>
					/// Added to the target's yaw, so the camera orbits at this fixed angle rather
					/// than sitting straight behind. Example: target yaw 0 with 45 puts the camera
					/// back along a yaw of 45 degrees.
					/// </summary>
					public float stableAngleSide = 45.0f;
    
					// Use this for initialization
					void Start () 
					{
					}


					/// <summary>
					/// Runs in LateUpdate so the target has already moved this frame.
					/// </summary>
					void LateUpdate () 
					{
          if (!target)
              return;
              
          // Calculate the current rotation angles
          float wantedRotationAngle = target.eulerAngles.y + this.stableAngleSide;
          float wantedHeight = target.position.y + height;
          
          float currentRotationAngle = transform.eulerAngles.y;
          float currentHeight = transform.position.y;
          
          // Damp the rotation around the y-axis
          currentRotationAngle = Mathf.LerpAngle (
              currentRotationAngle, wantedRotationAngle, 
              rotationDamping * Time.deltaTime);

          // Damp the height
          currentHeight = Mathf.Lerp (
              currentHeight, wantedHeight, 
              heightDamping * Time.deltaTime);

          // Convert the angle into a rotation
          Quaternion currentRotation = Quaternion.Euler (0, currentRotationAngle, 0);
          
          // Set the position of the camera on the x-z plane to:
          // distance meters behind the target
          transform.position = target.position;
          // Starts from the target and steps back by distance along the damped yaw; Y is then
          // replaced by the damped height.
          transform.position -= currentRotation * Vector3.forward * distance;
          
          // Set the height of the camera
          
          Vector3 newPosition = transform.position;
          newPosition.y = currentHeight;
          transform.position = newPosition;

          transform.LookAt(target);

					}
}
