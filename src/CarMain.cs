/*
	SMEC
	
	Game specific Car class to control the Car
	Movement contoller class
*/

using UnityEngine;

/// <summary>
/// Turns the touch steering, gas and brake values into CarControl inputs for the current vehicle
/// each frame while a game runs. Awake subscribes to the game events and disables the component,
/// and OnGameStart fetches the car and enables it, so Update only runs once a car is set. SendInput
/// chooses gear, throttle and brake in one of two modes, selected by reverseRequiresStop.
/// </summary>
public class CarMain : SingletonBehaviour<CarMain>
{
	private int m_currentCar;
	
	public bool reverseRequiresStop;
	
	private CarControl m_Car;
	
	private float GEARSPEEDMIN = 0.2f;
	
	private bool m_bBrakeRelease;
	
	public bool canReverse;
	
	public bool invokeReverse;

	void Awake()
	{
		GameManager.OnGameStart += OnGameStart;
		GameManager.OnGameEnd += OnGameEnd;

		enabled = false;
	}

	void OnGameStart()
	{
		m_Car = VehicleManager.instance.currentVehicle.GetComponent<CarControl>();
		enabled = true;
	}
	
	void OnGameEnd(bool win)
	{
		enabled = false;
	}

	void Update()
	{
		SendInput(m_Car);
	}
	
	private void SendInput(CarControl Car)
	{	
		float HandBrake = 0f;
		
		float Steering = Mathf.Clamp(TouchSteering.instance.steerValue, -1f, 1f);
		float vertical = Mathf.Clamp(TouchSteering.instance.gasValue, 0f, 1f);
		float feet = Mathf.Clamp(TouchSteering.instance.breakValue, 0f, 1f);
		
		float forwardvel = Vector3.Dot(Car.rigidbody.velocity, Car.transform.forward);
		float strafevel = Vector3.Dot(Car.rigidbody.velocity, Car.transform.right);
		float AngularVel = Car.rigidbody.angularVelocity.magnitude;
		
		float forwardvelSqr = forwardvel * forwardvel;
		strafevel *= strafevel;
		
		float throttle = 0;
		float brake = 0;
		
		if(reverseRequiresStop) // use reverse only when stopped
		{
				
			// Squared speed below 0.2 means forward speed under about 0.45. With both pedals
			// released, this arms gear changes and sets neutral.
			if(forwardvelSqr < GEARSPEEDMIN && vertical == 0 && feet == 0)
			{
				m_bBrakeRelease = true;
				Car.gearInput = 0;
			}
		
			if(m_bBrakeRelease)
			{		 
				if(forwardvelSqr < GEARSPEEDMIN) // gear up/ gear down
				{
					if( feet > 0)
                    {
						Car.gearInput = -1;
                    }
					if ( vertical > 0)
                    {
						Car.gearInput = 1;
                    }
				}
				else if(strafevel < GEARSPEEDMIN && AngularVel < GEARSPEEDMIN)
				{	
					if( forwardvel > 0 && Car.gearInput <= 0)
					{
						if( vertical > 0 || feet > 0)
							Car.gearInput = 1;
					}
					if( forwardvel < 0 && Car.gearInput >= 0)
					{
						if( vertical > 0 || feet > 0)
							Car.gearInput = -1;
					}
				}
			}
		
			// In reverse the pedals swap roles: the brake pedal drives and the gas pedal brakes.
			if(Car.gearInput < 0) // reverse
			{
				throttle = feet;
				brake = vertical;
			
			}
			else
			{
				throttle = vertical;
				brake = feet;
			}
		
			// Braking disarms gear changes until the car stops again with both pedals released.
			if( brake > 0f)
				m_bBrakeRelease = false;
		}
		else
		{		

			if(forwardvel > GEARSPEEDMIN)
			{
				invokeReverse = false;
				canReverse = false;
			}
			else if(!invokeReverse)
			{
				invokeReverse = true;
				Invoke("CanReverse",0.7f);
			}

			if( forwardvel > GEARSPEEDMIN ) // forward driving
			{
				Car.gearInput = 1;
				throttle = vertical;
				brake = feet;
			}
			else if( forwardvel<= GEARSPEEDMIN && feet > GEARSPEEDMIN && canReverse) // Reverse Driving
			{
				Car.gearInput = -1;
				throttle = feet;
				brake = 0f;
			}
			else if( vertical > GEARSPEEDMIN && feet <= 0f ) // Gas Only
			{
				Car.gearInput = 1;
				throttle = vertical;
				brake = 0f;
			}
			else if( vertical > GEARSPEEDMIN ) // Gas & Brake
			{
				Car.gearInput = 1;
			}
			else if( feet > GEARSPEEDMIN ) // Brake Only
			{
				Car.gearInput = -1;
			}			
			else 
			{
				Car.gearInput = 0;
			}



		}
		
		Car.steerInput = Steering;
		Car.motorInput = throttle;
		Car.brakeInput = brake;
		Car.handbrakeInput = HandBrake;
		
	}
	
	private void CanReverse()
	{
		canReverse = true;
	}

	public void OnDestroy()
	{
		// Unsubscribes from the static events so they no longer call this destroyed instance.
		GameManager.OnGameStart -= OnGameStart;
		GameManager.OnGameEnd -= OnGameEnd;
	}

}
