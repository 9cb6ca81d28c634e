/*
 * A lazily created shared instance times real seconds from Register to StopRegistering; GetResult
 * reports that span in milliseconds.
 */
using UnityEngine;

public class TimeRegister {

	private static TimeRegister instance;
	float result;
	float timeStore;
	private TimeRegister () {

	}

	public static TimeRegister Instance {
		get {
			if (instance == null) {
				instance = new TimeRegister();
			}
			return instance;
		}
	}

	public void Register () {
		timeStore = Time.realtimeSinceStartup;
	}

	public float GetResult () {
		// Converts seconds to milliseconds, so 0.25 gives 250.
		return result * 1000;
	}

	public void StopRegistering () {
		result = Time.realtimeSinceStartup - timeStore;
	}
}
