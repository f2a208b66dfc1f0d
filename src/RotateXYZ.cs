/*
 * Turns the object's local rotation by speed degrees per frame on each axis, either forever or
 * until it reaches targetPosition. Start normalizes both sets of angles and shifts the running
 * angles by 360 so each axis heads to its target in the direction of its speed. Update waits out
 * delay, steps and clamps those angles, and applies them as a local Euler rotation.
 */
using UnityEngine;

public class RotateXYZ : MonoBehaviour {
	public Vector3 startingPosition;
	public Vector3 targetPosition = Vector3.zero;
	public Vector3 speed;
	
	float curanglex; // current angle
	float curangley; // current angle
	float curanglez; // current angle
	
	float modx;
	float mody;
	float modz;
	
	float purex;
	float purey;
	float purez;
	
	public bool enabledAtStartUp;
	public float delay;
	public bool ignoreTimescale;
	
	float start;
	float end;
	public float tolerance;
        
	void Start () {		
        // When enabledAtStartUp is false, Update stays off until HandleOnComplete or other code
        // enables the component.
        enabled = enabledAtStartUp;
		curanglex = curangley = curanglez = 0;
		modx = mody = modz = 0;
		
		purex = startingPosition.x;
		purey = startingPosition.y;
		purez = startingPosition.z;
		
		Vector3 temp = Normalize(new Vector3(purex,purey,purez));
		purex = temp.x;
		purey = temp.y;
		purez = temp.z;
		
		targetPosition = Normalize(targetPosition);
		
		start = end = Time.realtimeSinceStartup;
				
		// Shifting by 360 makes the running angle move toward the target in the direction of
		// speed: start 300, target 30 and speed +1 give -60, which then climbs to 30.
		if (startingPosition.x < 0) {purex += 360;}
		if (   MakeItPositive(startingPosition.x) < 
		    	 MakeItPositive(targetPosition.x) && speed.x <0) 
		{purex += 360;}
		else if (   MakeItPositive(startingPosition.x) > 
		    	 MakeItPositive(targetPosition.x) && speed.x > 0) 
		{purex -= 360;}
		
		if (startingPosition.y < 0) {purey += 360;}
		if (   MakeItPositive(startingPosition.y) < 
		    	 MakeItPositive(targetPosition.y) && speed.y <0) 
		{purey += 360;}
		else if (   MakeItPositive(startingPosition.y) > 
		    	 MakeItPositive(targetPosition.y) && speed.y > 0) 
		{purey -= 360;}
		
		if (startingPosition.z < 0) {purez += 360;}
		if (   MakeItPositive(startingPosition.z) < 
		    	 MakeItPositive(targetPosition.z) && speed.z <0) 
		{purez += 360;}
		else if (   MakeItPositive(startingPosition.z) > 
		    	 MakeItPositive(targetPosition.z) && speed.z > 0) 
		{purez -= 360;}
	}
	
	void HandleOnComplete ()
	{
		enabled = true;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// While the game is paused the spin stops, unless ignoreTimescale is set; in that case the
		// helper's real-time delta is used instead.
		if (!ignoreTimescale && Time.timeScale == 0f)
			return;
		
		if (ignoreTimescale)
			end += GameObjectHelper.Instance.deltaRealTime;
		else
			end += Time.deltaTime;
		
		if (end - start < delay)
			return;
		
		// A zero target, which Normalize keeps at zero, means the object spins without end.
		if(targetPosition == Vector3.zero)
		{
			purex += speed.x;
			purey += speed.y;
			purez += speed.z;
		}
		else
		{
			// Each axis steps toward its target and clamps on arrival, so the angle holds there. A
			// speed of 0 takes the else branch and snaps straight to the target if the angle is
			// not already above it.
			if(speed.x > 0)
				purex = ((purex + speed.x) < MakeItPositive(targetPosition.x)) ? (purex + speed.x) : MakeItPositive(targetPosition.x);
			else
				purex = ((purex + speed.x) > MakeItPositive(targetPosition.x)) ? (purex + speed.x) : MakeItPositive(targetPosition.x);
			
			if(speed.y > 0)
				purey = ((purey + speed.y) < MakeItPositive(targetPosition.y)) ? (purey + speed.y) : MakeItPositive(targetPosition.y);
			else
				purey = ((purey + speed.y) > MakeItPositive(targetPosition.y)) ? (purey + speed.y) : MakeItPositive(targetPosition.y);
			
			if(speed.z > 0)
				purez = ((purez + speed.z) < MakeItPositive(targetPosition.z)) ? (purez + speed.z) : MakeItPositive(targetPosition.z);
			else
				purez = ((purez + speed.z) > MakeItPositive(targetPosition.z)) ? (purez + speed.z) : MakeItPositive(targetPosition.z);
		}
		
		Vector3 temp = Normalize(new Vector3(purex, purey, purez));
		transform.localRotation = Quaternion.Euler(temp);
	}
	
	float MakeItPositive(float v)
	{
		v = (v < 0) ? v + 360f : v;
		return v;
	}
	
	Vector3 Normalize(Vector3 source)
	{
		// The % operator keeps the sign, so -30 stays -30. A pitch in (90, 270] is folded to 180
		// minus pitch, with 180 added to yaw and roll, which gives the same orientation: (120, 10,
		// 0) becomes (60, 190, 180).
		Vector3 temp = new Vector3(source.x % 360, source.y % 360, source.z % 360);
		Vector3 destination = new Vector3();
		if(temp.x > 0 && temp.x <= 90) 
		{
			destination.x = temp.x;
			destination.y = temp.y;
			destination.z = temp.z;
		} 
		else if(temp.x > 90 && temp.x <= 180)
		{
			mody = 180; modz = 180; 
			destination.x = 180 - temp.x; 
			destination.y = temp.y + mody;
			destination.z = temp.z + modz;
		}
		else if(temp.x > 180 && temp.x <= 270) 
		{
			mody = 180; modz = 180;
			destination.x = 360 - (temp.x - 180); 
			destination.y = temp.y + mody;
			destination.z = temp.z + modz;
		}
		else 
		{
			destination.x = temp.x;
			destination.y = temp.y;
			destination.z = temp.z;
		}
		return destination;
	}
}
