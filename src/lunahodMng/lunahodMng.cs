using UnityEngine;
using System.Collections.Generic;

namespace lunahodMng
{
	/// <summary>
	/// State of one wheel: visual transform, collider, rest local position and rotation taken at
	/// setup, and accumulated spin angle in degrees (0..360).
	/// </summary>
	public class WheelData
	{	//class for wheel of lunohod
		public Transform whlTrn; 
		public WheelCollider whlCol;
		public Vector3 strtPos;
		public float rotation;
		public Quaternion startWheelAngle;
		public Transform boneTrns;
		public Vector3 bonePos;
	}

	/// <summary>
	/// Drives the rover from input every physics step. The right side gets the opposite steer of
	/// the left, so turning is done by skid steering.
	/// </summary>
	public class lunahodMng : MonoBehaviour 
    {	//offsets of wheels
		public float whlRadius = 0.47f; 
		public float whlOffset = 0.1f;
        private int WheelRotateAngle = 50;
        public float wheelSpeed = 0;

		public Transform centerMass; //center mass of lunohod
		public WheelCollider[] leftWheelsCldr; //colliders of wheels
		public WheelCollider[] rightWheelsCldr;
		public Transform[] leftWheels; //wheel transforms
		public Transform[] rightWheels;
		
		protected WheelData[] leftWhlsData; //data of left wheels
		protected WheelData[] rightWhlsData; //data of right wheels

		private GameObject[] smokes; //wheel's smoke

		#region Main Methods
		/// <summary>
		/// Captures the rest pose before any frame moves the wheel. The airborne height and spin
		/// rotation are computed from it.
		/// </summary>
		private WheelData SetupWhlData(Transform aWhlTrns, WheelCollider aWhlCol) //setup wheel data
		{
			WheelData whlData = new WheelData();
			whlData.whlTrn = aWhlTrns;
			whlData.whlCol = aWhlCol;
			whlData.strtPos = aWhlTrns.localPosition;
			whlData.startWheelAngle = aWhlTrns.localRotation;
			return whlData;
		}

		void Awake()
		{	//init rigidbody
			// Uses centerMass's local position as is, so it only means the right point when
			// centerMass is a direct child of this body.
			GetComponent<Rigidbody>().centerOfMass = centerMass.localPosition;
			//init wheel datas
			leftWhlsData = new WheelData[leftWheelsCldr.Length];
			rightWhlsData = new WheelData[rightWheelsCldr.Length];
			// Transform and collider arrays of one side are paired by index and must have the same
			// length.
			for (int i=0;i<leftWheels.Length;i++)
			{	//setups data of i left wheel
				leftWhlsData[i] = SetupWhlData(leftWheels[i].transform, leftWheelsCldr[i]);
			}
			for (int i=0;i<rightWheels.Length;i++)
			{	//setups data of i right wheel
				rightWhlsData[i] = SetupWhlData(rightWheels[i].transform, rightWheelsCldr[i]);
			}
			// Looked up once, across the whole loaded scene, by tag.
			smokes = GameObject.FindGameObjectsWithTag("smokes"); //smokes are tagged "smokes"
		}
		
		void FixedUpdate () 
		{
			// Axes run -1..1. Both at zero means no drive key is held.
			float acclr = 0; //current accelaration and horizontal
			float horiz = 0;
			//get potitions
			acclr = Input.GetAxis("Vertical");
			horiz = Input.GetAxis("Horizontal");
			//controls
			if (Input.GetKeyUp(KeyCode.F5))
			{	//reload level
				Application.LoadLevel("centralScene");
			}
			//if vehicle motionless show smokes
			if (smokes != null)
			{
				if(horiz == 0 && acclr == 0)
				{				
					// Only the first emitter is checked, so all emitters are switched together to
					// keep them in the same state.
					if (smokes[0].GetComponent<ParticleEmitter>().emit)
					{
						foreach(GameObject smoke in smokes)
						{
							smoke.GetComponent<ParticleEmitter>().emit = false;
						}
					}
				} else
				{
					if (!smokes[0].GetComponent<ParticleEmitter>().emit)
					{
						foreach(GameObject smoke in smokes)
						{
							smoke.GetComponent<ParticleEmitter>().emit = true;
						}
					}
				}
			}
			UpdateWheels(acclr, horiz);
		}
		/// <summary>
		/// Updates the wheels.
		/// </summary>
		/// <param name='acclr'>
		/// Accelaration.
		/// </param>
		/// <param name='horiz'>
		/// Horizontal.
		/// </param>
		private void UpdateWheels( float acclr, float horiz )
		{	//perform update (increment stiffness of wheelrevolve) 
			float time = Time.fixedDeltaTime;
			// Each side shares one averaged rpm, so all its wheels spin in unison on screen.
			float leftAvgRpm = CalculateSmoothRpm(leftWhlsData);
			float rightAvgRpm = CalculateSmoothRpm(rightWhlsData);
			// Assumes four wheels per side. Both data arrays need at least four entries.
			for (int i=0;i<4;i++)
			{	//left wheel
				//parametrs
				WheelData whleft = leftWhlsData[i];
				WheelHit hitLeft;
				Vector3 wLeftLclPos = whleft.whlTrn.localPosition;
				//update hit
				if (whleft.whlCol.GetGroundHit(out hitLeft))
				{
					// Places the visual wheel centre whlRadius above the contact point. E.g.
					// centre 0.6 above the hit with radius 0.47 lowers it by 0.13.
					wLeftLclPos.y -= Vector3.Dot(whleft.whlTrn.position - hitLeft.point, Vector3.up) - whlRadius;					
				}
				else
				{
					// A wheel off the ground hangs whlOffset below its rest height.
					wLeftLclPos.y = whleft.strtPos.y - whlOffset;
				}
				//set localposition
				whleft.whlTrn.localPosition = wLeftLclPos;
				//revolve wheel around
				whleft.rotation = Mathf.Repeat(whleft.rotation + time * leftAvgRpm * 360.0f/60.0f, 360.0f);
				whleft.whlTrn.localRotation = Quaternion.Euler(whleft.rotation,whleft.startWheelAngle.eulerAngles.y, whleft.startWheelAngle.eulerAngles.z);
				//accelaration
				CalculateEngeenForce(whleft.whlCol, acclr, horiz);
				//right wheel
				//parametrs of right wheel
				WheelData whright = rightWhlsData[i];
				WheelHit hitRight;
				//local pos
				Vector3 wrightLclPos = whright.whlTrn.localPosition;
				//is grounded?
				if (whright.whlCol.GetGroundHit(out hitRight))
				{
					wrightLclPos.y -= Vector3.Dot(whright.whlTrn.position - hitRight.point, Vector3.up) - whlRadius;					
				}
				else
				{
					wrightLclPos.y = whright.strtPos.y - whlOffset;
				}
				//set local pos
				whright.whlTrn.localPosition = wrightLclPos;
				//revolve
				whright.rotation = Mathf.Repeat(whright.rotation + time * rightAvgRpm * 360.0f/60.0f, 360.0f);
				whright.whlTrn.localRotation = Quaternion.Euler(whright.rotation, whright.startWheelAngle.eulerAngles.y, whright.startWheelAngle.eulerAngles.z);
				//accelaration
				CalculateEngeenForce(whright.whlCol, acclr, -horiz);
			}
		}
		/// <summary>
		/// Averages only grounded wheels, so a wheel spinning freely in the air does not skew the
		/// result. With none grounded, all are averaged. An empty array gives NaN.
		/// </summary>
		private float CalculateSmoothRpm(WheelData[] wls) //calculate middle speed of wheels
		{
			float avgRpm = 0;
			List<int> grndWls = new List<int>(); //get number of grounded wheels in array wls
			for (int i=0; i<wls.Length;i++)
			{
				if (wls[i].whlCol.isGrounded) grndWls.Add(i); 
			}
			if (grndWls.Count == 0) 
            {
				foreach (WheelData whlData in wls)
				{	//if no one wheel does not touch the ground
					avgRpm += whlData.whlCol.rpm;	
				}
				avgRpm /=wls.Length;
			}
			else
			{
				foreach (int index in grndWls)
				{	//if at least one touched the ground 
					avgRpm += wls[index].whlCol.rpm;
				}
				avgRpm /=grndWls.Count;
			}
			return avgRpm;
		}
		/// <summary>
		/// Calculates the engeen force.
		/// </summary>
		/// <param name='wlc'>
		/// Wheel Collider.
		/// </param>
		/// <param name='accl'>
		/// Accelaration.
		/// </param>
		/// <param name='steer'>
		/// Steer.
		/// </param>
		private void CalculateEngeenForce(WheelCollider wlc, float accl, float steer) 
		{	//rotation of wheel around side-axis
			// WheelFrictionCurve is a struct. Edits only apply once it is assigned back below.
			WheelFrictionCurve sdwys = wlc.sidewaysFriction;
			//default parametrs of wheel engeen
			float brakeTorque = 0.003f;
			float idleMotorTorque = 3f;
			float inc1 = 0.001f;
			float torqueMain = 15f;
			float torqueBraked = 0.5f;
			float torqueBrakedY = 0.5f;
			float inc = 0.015f;
			if (accl == 0 && steer == 0) 
			{	//if not pressed any button (w,s,a,d) - stop
				// No input at all: a strong brake holds the rover still.
				wlc.brakeTorque = 50f;
			} else if (accl == 0) 
			{	//if no pressed  button under accelaration - move with idle speed
				wlc.brakeTorque = brakeTorque;
				wlc.motorTorque = steer * idleMotorTorque;
				// Grip falls as steer grows. Full steer (1) leaves 0.001 so the wheels slide
				// sideways, and no steer gives 1.001, which is capped to 1 below.
				sdwys.stiffness = (1 + inc1) - Mathf.Abs(steer);
			} else 
			{	//else accelarate
				wlc.brakeTorque = 0;
				wlc.motorTorque = accl * torqueMain;
				sdwys.stiffness = 1;
				// While accelerating, a turn replaces the forward torque with steer torque at half
				// strength: 15 * 0.5 = 7.5 at full steer.
				if (steer < 0) 
				{	//under acceleration and left turning reduce damper force to make car incline 
					wlc.brakeTorque = torqueBraked;
					wlc.motorTorque = steer * torqueMain * torqueBrakedY;            
					sdwys.stiffness = (1 + inc) - Mathf.Abs(steer);
				}
				if (steer > 0) 
				{	//under acceleration and right turning reduce damper force to make car incline
			        wlc.brakeTorque = torqueBraked;     
					wlc.motorTorque = steer * torqueMain* torqueBrakedY;        //случай имеет место при фокусах, необъяснимое поведение
					sdwys.stiffness = (1 + inc) - Mathf.Abs(steer);
				}
			}
			//belay: 
			if(sdwys.stiffness > 1) 
            {
                sdwys.stiffness = 1; 
            }
            wlc.sidewaysFriction = sdwys;
			//brake if the wheel turns against the acceleration
			
			if (wlc.rpm > 0 && accl < 0) 
			{
				wlc.brakeTorque = 50f;
			} else 
			if (wlc.rpm < 0 && accl > 0) {
				wlc.brakeTorque = 50f;
			}
		}
		
		/// <summary>
		/// Steering-free drive: the same torque (aclr * 25) on every wheel, or a brake of 35 when
		/// the accelerator is released.
		/// </summary>
		private void LunohodMove(float aclr, float hrznt)
		{
			if (aclr == 0) 
			{	//если не нажата кнопка ускорения - остановиться
				foreach (WheelCollider wheel in leftWheelsCldr)
				{
					wheel.brakeTorque = 35f;					
				}
				foreach (WheelCollider wheel in rightWheelsCldr)
				{
					wheel.brakeTorque = 35f;					
				}
			}
			else 
			{	//иначе двигаться
				foreach (WheelCollider wheel in leftWheelsCldr)
				{
					wheel.brakeTorque = 0;
					wheel.motorTorque = aclr * 25;
				}
				foreach (WheelCollider wheel in rightWheelsCldr)
				{
					wheel.brakeTorque = 0;
					wheel.motorTorque = aclr * 25;
				}
									
			}
		}
		#endregion
	}
}
