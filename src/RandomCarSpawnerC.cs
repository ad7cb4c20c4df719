/*
 * Keeps a pool of traffic vehicles and feeds them onto four lanes. A coroutine instantiates
 * prefabs in timed waves and parks each one at z -2000 in the passive list. Every 0.2 seconds
 * FixedUpdate picks a random passive vehicle and lane, and if isAreaEmpty finds that stretch free,
 * SpawnCar places the vehicle and moves it to the active list. disableTraffic moves a vehicle back
 * to the passive list for reuse.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RandomCarSpawnerC : MonoBehaviour {
	public Transform[] tanks;
	public Transform ambulance;
	public Transform[] traffics;
	
	public float[] lanes;

	
	private float spawnInterval = 0.2f;
	private float nextSpawnTime;
	private List<TrafficMoverC> activeTrafficList;
	private List<TrafficMoverC> passiveTrafficList;
	

	void Awake(){
		activeTrafficList = new List<TrafficMoverC>();
		passiveTrafficList = new List<TrafficMoverC>();
		nextSpawnTime = Time.time + spawnInterval;
	}
	
	void Start() {
		StartCoroutine("waitAndInit");
	}
	
	/// <summary>
	/// Fills the pool in three waves 9 seconds apart: tanks if any plus one of each traffic prefab,
	/// then the ambulance and a second set, then the first five prefabs. The last wave means
	/// traffics needs at least five entries.
	/// </summary>
	IEnumerator waitAndInit(){
		if (tanks != null && tanks.Length > 0) {
			initTanks();
		}
		
		initTraffic(traffics.Length);

		yield return new WaitForSeconds(9.0f);
		
		initAmbulance();
		initTraffic(traffics.Length);

	    yield return new WaitForSeconds(9.0f);

		initTraffic(5);
  	}
	
	void initTraffic(int kacTane){
		for (int i = 0; i < kacTane; i++) {
			Transform trafficItem = (Transform)Instantiate(traffics[i]);
			TrafficMoverC tm = trafficItem.gameObject.GetComponent<TrafficMoverC>();
			tm.setPosZ(-2000);
			passiveTrafficList.Add(tm);
		}
	}

	void initTanks(){
		for (int i = 0; i < tanks.Length; i++) {
			Transform trafficItem = (Transform)Instantiate(tanks[i]);
			TrafficMoverC tm = trafficItem.gameObject.GetComponent<TrafficMoverC>();
			tm.setPosZ(-2000);
			passiveTrafficList.Add(tm);
		}
	}	
	
	void initAmbulance(){
		Transform trafficItem = (Transform)Instantiate(ambulance);
		TrafficMoverC tm = trafficItem.gameObject.GetComponent<TrafficMoverC>();
		tm.setPosZ(-2000);
		passiveTrafficList.Add(tm);
	}
	
	void FixedUpdate() {
		// The next attempt time advances even when the spot is taken, so a blocked try simply
		// repeats 0.2 seconds later.
		if (passiveTrafficList.Count > 0 && Time.time > nextSpawnTime) {
			nextSpawnTime = Time.time + spawnInterval;
			int laneNo = Random.Range(0, 4);
			int traffic_no = Random.Range(0, passiveTrafficList.Count);
			TrafficMoverC tm = passiveTrafficList[traffic_no];
			float randomWidth = Random.Range(-50, 30); 
			// Integer Random.Range excludes its maximum, so lanes 0 and 1 start at z 750 to 829
			// and lanes 2 and 3 at z -50 to 29.
			float spawnPosZ = laneNo < 2 ? 800 + randomWidth : randomWidth;
			if (isAreaEmpty(laneNo, spawnPosZ, tm)) {
				// Speed drops by 5 per lane, from 30 on lane 0 down to 15 on lane 3.
				SpawnCar(tm, laneNo, 35 - 5 * (laneNo + 1), spawnPosZ);
			}
		}
	}
	
	void SpawnCar(TrafficMoverC traffic, int laneNo, float speed, float spawnPosZ) {
		traffic.setInitSpeed (speed);
		traffic.setLaneNo (laneNo);
		traffic.setPosX(lanes[laneNo]);
		traffic.setPosZ(spawnPosZ);
		
		traffic.enabled=true;
		
		activeTrafficList.Add(traffic);
		passiveTrafficList.Remove(traffic);
		
		if (laneNo < 2) {
			traffic.setDirection (-1); // foward
		} else {
			traffic.setDirection (1); // reverse
		}
	}
	
	/// <summary>
	/// A vehicle occupies from posZ minus its back length to posZ plus its front length. The spot
	/// is refused if that span, widened by 5 on each side, overlaps an active vehicle in the same
	/// lane. Example: ours at 800 with lengths 10 spans 790 to 810, and an active one at 820 spans
	/// 810 to 830; since 790 &lt;= 835 and 810 &gt;= 805, the result is false.
	/// </summary>
	bool isAreaEmpty(int laneNo, float checkPosZ, TrafficMoverC ourTrafficMoverC) {
		
		float ourPosZMin = checkPosZ + ourTrafficMoverC.getFrontLength();
		float ourPosZMax = checkPosZ - ourTrafficMoverC.getBackLength();
		
		for ( int i = 0; i < activeTrafficList.Count; i++) {
			if (activeTrafficList[i].getLaneNo() == laneNo) {
				
				float activePosZ = activeTrafficList[i].getPosZ();
				
				float activePosZMin = activePosZ + activeTrafficList[i].getFrontLength();
				float activePosZMax = activePosZ - activeTrafficList[i].getBackLength();
			
				if ((ourPosZMax <= activePosZMin + 5 && ourPosZMin >= activePosZMax - 5) ) {
					return false;
				}
				
			}
		}
		return true;
	}
	
	public float[] getLanes() {
		return lanes;
	}
	
	public void disableTraffic(TrafficMoverC tm) {
		activeTrafficList.Remove(tm);
		passiveTrafficList.Add(tm);
	}

	//For Debug - asagisi debug icin
	public int getActiveTrListSize(){
		return activeTrafficList.Count;
	}
	
	public int getPassiveTrListSize(){
		return passiveTrafficList.Count;
	}
	//Debug - yukarisi debug icin 
}
