/*
 * Simulates wind and air density for the scene. While isWindy is true, Update counts time. When
 * the current interval ends, it picks a new target direction between windMinDirection and
 * windMaxDirection, a new target speed and easing rate, and possibly a gust that replaces the
 * speed, rate and interval. Each frame, currentWindDirection and currentWindSpeed ease toward
 * their targets and together give windVelocity. Setting isWindy to false zeroes windVelocity at
 * once. CalculateAirDensity does not use the wind state and depends only on height and gravity.
 */
using UnityEngine;

public class Environment : Singleton<Environment> {
	public bool _isWindy;
	public bool isWindy {
		get {
			return _isWindy;
		}
		set {
			_isWindy = value;
			if(!_isWindy)
				windVelocity = Vector3.zero;
		}
	}
	public Transform windDirection;
	public Transform windMinDirection;
	public Transform windMaxDirection;
	public float windMinSpeed;
	public float windMaxSpeed;
	public float windMinGust;
	public float windMaxGust;
	public float windMinGustDuration;
	public float windMaxGustDuration;
	public float windMinGustChance;
	public float windMaxGustChance;
	public float windMinGustSpeedRate;
	public float windMaxGustSpeedRate;
	public float windMinUpdateTime;
	public float windMaxUpdateTime;
	public float windMinSpeedRate;
	public float windMaxSpeedRate;
	public float currentWindSpeed;
	public float desiredWindSpeed;
	private float windSpeedRate;
	public float windUpdateTime;
	public float desiredWindUpdateTime;
	private float windGustDuration;
	public Vector3 windVelocity = Vector3.zero;
	public bool isGusting;
	private Vector3 desiredWindDirection = Vector3.zero;
	private Vector3 currentWindDirection = Vector3.zero;
	
	void Start () {
		currentWindDirection = windMinDirection.forward;
		windDirection.localEulerAngles = new Vector3(0f, Random.Range(0, 360), 0f);
	}

	void Update () {
		if (isWindy) {
			windUpdateTime += Time.deltaTime;

			// A gust lasts windGustDuration; otherwise the interval is desiredWindUpdateTime,
			// which each Blow draws again.
			if (windUpdateTime >= (isGusting ? windGustDuration : desiredWindUpdateTime)) {
				this.Direction ();
				this.Blow ();
				// Gust runs after Blow, so a gust's speed and rate overwrite the ones just drawn.
				this.Gust ();
				windUpdateTime = 0f;
			}
			
			float desiredTime = isGusting ? windGustDuration : desiredWindUpdateTime;
			// The turn allowed per frame grows with the elapsed share of the interval. E.g. 40° still
			// apart at half time allows up to 20° this frame.
			currentWindDirection = Vector3.RotateTowards(currentWindDirection, desiredWindDirection, Vector3.Angle (currentWindDirection, desiredWindDirection) * Mathf.Deg2Rad * (windUpdateTime / desiredTime), 1f);
			// Closes a fixed share of the speed gap each frame: rate 0.5 at 0.02 s per frame
			// closes 1% of it.
			currentWindSpeed += (desiredWindSpeed - currentWindSpeed) * windSpeedRate * Time.deltaTime;
			windVelocity =  currentWindDirection.normalized * currentWindSpeed;
		}
	}
	
	void LateUpdate () {
		Debug.DrawRay(transform.position, windMinDirection.forward, Color.cyan);
		Debug.DrawRay(transform.position, windMaxDirection.forward, Color.cyan);
		Debug.DrawRay(transform.position, currentWindDirection * 2f, Color.yellow);
		Debug.DrawRay(transform.position, desiredWindDirection, Color.blue);
		Debug.DrawRay (transform.position, windVelocity, Color.yellow);
	}
	
	private void Direction () {
		// A random angle, from zero up to the full angle between the two bounds, turned from the
		// minimum toward the maximum keeps the target on the arc between them.
		desiredWindDirection = Vector3.RotateTowards(windMinDirection.forward, windMaxDirection.forward, Random.Range(0f, Vector3.Angle(windMinDirection.forward, windMaxDirection.forward) * Mathf.Deg2Rad), 1f);
	}

	private void Blow () {
		desiredWindSpeed = Random.Range (windMinSpeed, windMaxSpeed);
		windUpdateTime = Random.Range (windMinUpdateTime, windMaxUpdateTime);
		windSpeedRate = Random.Range (windMinSpeedRate, windMaxSpeedRate);
		desiredWindUpdateTime = Random.Range (windMinUpdateTime, windMaxUpdateTime);
	}
	
	private void Gust () {
		isGusting = false;
		float probability = Random.Range (windMinGustChance, windMaxGustChance);
		// probability is read as a percent: a draw of 20 gives a gust when chance falls below 20,
		// about one interval in five.
		float chance = Random.Range(0f, 100f);
		if ( chance < probability) {
			desiredWindSpeed = Random.Range (windMinGust, windMaxGust);
			windGustDuration = Random.Range (windMinGustDuration, windMaxGustDuration);		
			windSpeedRate = Random.Range (windMinGustSpeedRate, windMaxGustSpeedRate);

			isGusting = true;
		}
	}
	
	public float CalculateAirDensity(Vector3 position) {
		var h = position.y;
		// Outside the range 0 to 12000 m, including sea level and below, density stays 1.
		var calculatedDensity = 1f;

		// Equations and AtmosphereModel taken from http://www.grc.nasa.gov/WWW/K-12/airplane/atmosmet.html
		// Theoretically applicable up to 11000m, we assume 12000m for safety
		if (h > 0f && h < 12000f) {
			var P_0 = 101.325f;
			var T_0 = 288.15f;
			var g = -Physics.gravity.y;
			var L = 0.0065f;
			var R = 8.31447f;
			var M = 0.0289644f;
			
			var T = T_0 - L * h;
			var P = P_0 * Mathf.Pow(1f - L * h / T_0, (g * M) / (R * L));
			
			var density = P * M / (R * T);
			
			// Multiplying by 1000 turns kPa into Pa, giving kg/m³; at a height near 0 this is
			// about 1.225.
			calculatedDensity = T != 0f ? density * 1000f : 0f;
		}
		
		return calculatedDensity;
	}
}
