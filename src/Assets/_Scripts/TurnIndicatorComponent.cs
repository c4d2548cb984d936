/*
 * A spinning turn marker that glides toward a per-player target. After a real player index is set,
 * it raises OnTurnIndicatorArrival once when it comes within 5 units.
 */
using UnityEngine;

public class TurnIndicatorComponent : MonoBehaviour {

	public const int NOBODY = -1;
	Vector3 initialPosition;
	Vector3 targetPosition;

	float MOVEMENT_DURATION = .15f; // in second
	Vector3[] targetPositionsByPlayer = new Vector3[] {
		new Vector3(-2.7f, -1.77f, -1.5f),
		new Vector3(2.7f, -1.77f, -1.5f)
	};
	Vector3 currentSpeed = Vector3.zero;
	bool arrivalNotified = true;

	public delegate void TurnIndicatorArrivalDelegate();
	public static event TurnIndicatorArrivalDelegate OnTurnIndicatorArrival;

	void Start() {
		targetPosition = initialPosition = transform.position;
	}

	void Update() {

		transform.Rotate(.5f, -.3f, .2f);

		// do a smooth movement between target
		transform.position = Vector3.SmoothDamp(transform.position, targetPosition, ref currentSpeed, MOVEMENT_DURATION);

		// The two player targets are 5.4 apart, so this can fire almost as soon as the movement
		// begins.
		if (!arrivalNotified && Vector3.Distance(transform.position, targetPosition) < 5f) {
			arrivalNotified = true;
			if (OnTurnIndicatorArrival != null) OnTurnIndicatorArrival();
		}
	}

	public void SetActivePlayerIndex(int index) {
		
		// NOBODY sends the marker home without rearming the arrival event, so no arrival is
		// raised.
		if (index != NOBODY) {
			
			targetPosition = targetPositionsByPlayer[index];
			currentSpeed = Vector3.zero;
			arrivalNotified = false;
			
		} else {
			
			targetPosition = initialPosition;
			
		}
		
	}




}
