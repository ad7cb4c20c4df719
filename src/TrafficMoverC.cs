/*
 * Moves one traffic vehicle along world z at the speed and direction given through its setters.
 * When it leaves the road range or is killed, it is parked, disabled and passed to the
 * RandomCarSpawnerC found on the TrafficManager object. Killing it also reports to the
 * GameManager.
 */
using UnityEngine;

public class TrafficMoverC : MonoBehaviour {

	public bool isAmbulance;
	public int score;
	
	public float frontLength;
	public float backLength;

	float speed;
	int laneNo;
	int direction; //-1 go back
	
	Quaternion initRot;
	
	RandomCarSpawnerC randomCarSpawner;
	GameManager gameManager;

	// Use this for initialization
	void Start () {
		direction = 1;
		initRot = transform.rotation;
		randomCarSpawner = GameObject.Find ("TrafficManager").GetComponent<RandomCarSpawnerC>();
		gameManager = GameObject.Find ("GameManager").GetComponent<GameManager>();
	}
	
	// Update is called once per frame
	void Update () {
		// Example: with direction -1, speed 20 and a 0.5 s frame, z drops by 10. Reset runs once z
		// passes 800 going forward or falls below 50 going back.
		transform.Translate(0, 0, direction*speed*Time.deltaTime, Space.World);
		if (direction == 1) {
			if (transform.position.z > 800) {
				reset();
			}
		} else {
			if (transform.position.z < 50) {
				reset ();
			}
		}
	}
	
	public void setPosZ(float z) {
		transform.position = new Vector3(transform.position.x, transform.position.y, z);
	}
	
	public float getPosZ() {
		return transform.position.z;
	}
	
	public void setInitSpeed(float newSpeed) {
		speed = newSpeed;
	}
	
	public void setLaneNo(int newLaneNo) {
		laneNo = newLaneNo;
	}
	
	public int getLaneNo() {
		return laneNo;
	}
	
	public void setPosX(float newX) {
		transform.position = new Vector3(newX, transform.position.y, transform.position.z);
	}
	
	public float getFrontLength() {
		return frontLength;
	}
	
	public float getBackLength() {
		return backLength;
	}
	
	public void killTraffic() {
		gameManager.addScore (isAmbulance);
		reset ();
	}
	
	public void reset() {
		transform.rotation = initRot;
		// Disabling stops Update; the enabled check keeps disableTraffic from running twice if
		// reset is called on a vehicle that is already parked.
		transform.position = new Vector3(transform.position.x, transform.position.y, -2000);
		if (enabled) {
			enabled = false;
			randomCarSpawner.disableTraffic(this);		
		}
	}
	
	public void setDirection(int dir) {
		if (direction != dir) {
			direction = dir;
			// The 180-degree turn faces the model the new way, and storing that rotation makes
			// reset restore the turned rotation.
			transform.Rotate(new Vector3(0, 180, 0));
			initRot = transform.rotation;
		}
	}
	
	public int getDirection() {
		return direction;
	}
}
