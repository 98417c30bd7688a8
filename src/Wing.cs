/*
 * Models one wing of the plane. RebuildMesh sizes the wing and aileron meshes and colliders and
 * places the leading edge, the trailing edge and the centre of lift. Calculate turns the airflow
 * over those edges into an angle of attack, then a wing-space lift vector, then drag. ApplyForces
 * pushes lift into the rigidbody, and DrawDebug draws it with the renderer that Start creates.
 */
using UnityEngine;

public class Wing : PlaneComponent {
	public Transform leadingEdge;
	public Transform trailingEdge;
	public Aileron aileron;

	public float angleOfAttack; // In degrees.

	public float inducedDragCoefficient;
	public float inducedDrag;
	public float parasiticDrag;
	public float speed;

	public GameObject liftRendererPrefab;
	private LineRenderer liftRenderer;

	public float width;
	public float height;
	public float depth;

	private bool log;

	public Vector3 centerOfLift = Vector3.zero;
	/// <summary>
	/// These are only defaults: each Calculate overwrites planformArea and wingAspectRatio, and
	/// CalculateLift overwrites liftCoefficient.
	/// </summary>
	public float planformArea = 100.0f;
	public float wingAspectRatio = 5.8f;
	public float oswaldEfficiency = 0.75f;
	public float liftCoefficient = 1.0f;
	public Vector3 lift = Vector3.zero;
	public bool debugLift = true;

	/// <summary>
	/// The wing's sizes and the aileron depth go into a new object, the base adds its own fields,
	/// and the object is stored under "wing " plus the object name.
	/// </summary>
	public override void ToJSON(ref SimpleJSON.JSONClass json) {
		SimpleJSON.JSONClass wingJSON = new SimpleJSON.JSONClass();
		wingJSON.Add("width", new SimpleJSON.JSONData(width));
		wingJSON.Add("height", new SimpleJSON.JSONData(height));
		wingJSON.Add("depth", new SimpleJSON.JSONData(depth));
		wingJSON.Add("aileronSize", new SimpleJSON.JSONData(aileron.depth));
		base.ToJSON(ref wingJSON);
		string wingName = "wing " + base.name;
		json.Add(wingName, wingJSON);
	}

	/// <summary>
	/// The lift renderer is instantiated without a parent, so it is not destroyed with the wing and
	/// must be removed here.
	/// </summary>
	public override void OnDestroy() {
		// Destroy objects.
		if (liftRenderer != null) {
			Destroy(liftRenderer.gameObject);
		}
		base.OnDestroy();
	}

	public override void Start() {
		base.Start();
		// Create objects.
		GameObject liftVec = Instantiate(liftRendererPrefab) as GameObject;
		liftRenderer = liftVec.GetComponent<LineRenderer>();
	}

	public override void RebuildMesh() {
		// Change properties and rebuild.
		ParametricCube cubeMesh = physicalObj.GetComponent<ParametricCube>();
		cubeMesh._width = height;
		cubeMesh._height = width;
		cubeMesh._depth = depth;
		cubeMesh.ShowMesh();

		var collider = (BoxCollider)physicalObj.collider;
		collider.size = new Vector3(width, height, depth);

		// Setting positions of the leading and trailing edge.
		leadingEdge.localPosition = new Vector3(0.0f, 0.0f, depth / 2.0f);

		if (aileron.depth > 0.0f) {
			aileron.gameObject.SetActive(true);
			cubeMesh = aileron.physicalObj.GetComponent<ParametricCube>();
			cubeMesh._width = height;
			cubeMesh._height = width;
			cubeMesh._depth = aileron.depth;
			cubeMesh.ShowMesh();

			collider = (BoxCollider)aileron.physicalObj.collider;
			collider.size = new Vector3(width, height, aileron.depth);
		} else {
			aileron.gameObject.SetActive(false);
		}
			
		// Setting positions of the leading and trailing edge.
		aileron.transform.localPosition = new Vector3(0.0f, 0.0f, -depth / 2.0f);
		aileron.physicalObj.transform.localPosition = new Vector3(0.0f, 0.0f, -aileron.depth / 2.0f);
		trailingEdge.localPosition = new Vector3(aileron.transform.localPosition.x, aileron.transform.localPosition.y, - aileron.depth);

		// Compute extents.
		extents = new Vector3(width, height, depth + aileron.depth);

		// This uses the world positions of the edges set above and goes a quarter of the way from
		// the leading edge to the trailing edge, stored in wing space. With the edges 4 units
		// apart, the centre of lift lies 1 unit behind the leading edge.
		centerOfLift = transform.InverseTransformPoint(leadingEdge.position + ((trailingEdge.position - leadingEdge.position) * 0.25f));
		base.RebuildMesh();
	}

	public override void ToggleDebug() {
		base.ToggleDebug();
		debugLift = !debugLift;
	}

	public override void DrawDebug() {
		base.DrawDebug();
		// Lift is drawn at a thousandth of its size, so 5000 units of lift draw a 5-unit line from
		// the centre of lift.
		float vectorScale = 0.001f;
		if (debugLift) {
			liftRenderer.gameObject.SetActive(true);
			liftRenderer.SetPosition(0, base.transform.position + (base.transform.rotation * centerOfLift));
			liftRenderer.SetPosition(1, base.transform.position + (base.transform.rotation * centerOfLift) + (base.transform.rotation * lift) * vectorScale);
		} else {
			liftRenderer.gameObject.SetActive(false);
		}
	}

	public override void Calculate(float timestep) {
		base.Calculate(timestep);
		// The wing dimensions update even when the wing is inactive; an inactive wing then returns
		// and keeps last step's lift and drag.
		CalculateWingProperties();
		if (!gameObject.activeSelf) {
			return;
		}
		speed = localVelocity.magnitude;
		CalculateAngleOfAttack();
		CalculateLift();
		CalculateDrag();
		drag = new Vector3(0.0f, 0.0f, parasiticDrag + inducedDrag);
		if (isBroken) {
			// A broken wing's drag is capped at 10000 and keeps its direction; 25000 becomes
			// 10000.
			float forceClamp = Mathf.Clamp(drag.magnitude, -10000.0f, 10000.0f);
			drag = drag.normalized * forceClamp;
		}
		if (log) {
			Debug.Log(string.Format("{0}: lift: {1}, drag: {2}, vel: {3}", name, lift, drag, localVelocity));
		}
	}

	public override void ApplyForces(Rigidbody rb) {
		ApplyLift(rb);
		base.ApplyForces(rb);
	}

	private void ApplyLift(Rigidbody rb) {
		// Lift is held in wing space, so it is rotated into world space and scaled by
		// Constants.physicsScale before it is applied.
		Vector3 forceDir = Constants.physicsScale * (base.transform.rotation * lift);
		ApplyForce(rb, forceDir);
	}

	private void CalculateWingProperties() {
		Vector3 wingDims = new Vector3(width, height, depth);
		// The aspect ratio is the longer of width and depth over the shorter, so it is at least 1:
		// a width of 10 and a depth of 2 give 5 and an area of 20.
		this.wingAspectRatio = wingDims.x > wingDims.z ? wingDims.x / wingDims.z : wingDims.z / wingDims.x;
		planformArea = wingDims.x * wingDims.z;
	}

	private void CalculateAngleOfAttack() {
		// This is the angle between the airflow (velocity minus wind) and the wing normal, taken
		// as the chord crossed with the right axis. Subtracting 90 gives 0 for air along the chord
		// and keeps the result within -90 to 90.
		angleOfAttack = Vector3.Angle(-Singleton<Environment>.Instance.windVelocity + localVelocity, Vector3.Cross(leadingEdge.position - trailingEdge.position, transform.right)) - 90.0f;
	}

	private void CalculateLift() {
		float effectiveAngleOfAttack = Mathf.Abs(angleOfAttack);
		// This is a rough stall model on the magnitude: 18 to 25 degrees mirrors back down, so 20
		// gives 16, and anything beyond 25 is divided by 5, so 30 gives 6. The sign is restored
		// afterwards.
		if (effectiveAngleOfAttack > 18.0f && effectiveAngleOfAttack < 25.0f) {
			effectiveAngleOfAttack = 18.0f - (effectiveAngleOfAttack - 18.0f);
		} else if (effectiveAngleOfAttack > 25.0f) {
			effectiveAngleOfAttack /= 5.0f;
		}
		effectiveAngleOfAttack *= Mathf.Sign(angleOfAttack);
		// About 18 degrees is where a Cl-alpha graph's slope dramatically decreases with stall.
		liftCoefficient = 0.10966227f * effectiveAngleOfAttack;
		float liftMag = 0.5f * airDensity * Mathf.Pow((-Singleton<Environment>.Instance.windVelocity + localVelocity).magnitude, 2.0f) * planformArea * liftCoefficient;
		lift = (new Vector3(0.0f, liftMag, 0.0f));
		if (isBroken) {
			float forceClamp = Mathf.Clamp(lift.magnitude, -10000.0f, 10000.0f);
			lift = lift.normalized * forceClamp;
		}
	}

	/// <summary>
	/// The induced parts come first, because the parasitic part is found by subtracting the induced
	/// coefficient from the total.
	/// </summary>
	public void CalculateDrag() {
		CalculateInducedDragCoefficient();
		CalculateInducedDrag();
		CalculateDragCoefficient();
		CalculateParasiticDrag();
		drag = new Vector3(0.0f, 0.0f, parasiticDrag + inducedDrag);
	}

	private void CalculateDragCoefficient() {
		float skinFrictionDrag = 0.02f;
		float Cl = liftCoefficient;
		float pi = Mathf.PI;
		float e = oswaldEfficiency;
		float AR = wingAspectRatio;
		// With Cl 1, e 0.75 and AR 5.8, the induced term is 1 / 13.67 ≈ 0.073, giving a total of
		// about 0.093.
		dragCoefficient = skinFrictionDrag + (Mathf.Pow(Cl, 2.0f) / (pi * e * AR));
	}

	private void CalculateInducedDragCoefficient() {
		float AR = wingAspectRatio;
		float Cl = liftCoefficient;
		float e = oswaldEfficiency;
		float pi = Mathf.PI;
		inducedDragCoefficient = Mathf.Pow(Cl, 2.0f) / (pi * e * AR);
	}

	private void CalculateParasiticDrag() {
		// dragCoefficient already holds the induced part, which inducedDrag counts.
		float Cd = dragCoefficient - inducedDragCoefficient;
		float rho = airDensity;
		float V = (-Singleton<Environment>.Instance.windVelocity + localVelocity).magnitude;
		float S = planformArea;
		parasiticDrag= 0.5f * rho * Mathf.Pow(V, 2.0f) * S * Cd;
	}

	private void CalculateInducedDrag() {
		float AR = wingAspectRatio;
		float e = oswaldEfficiency;
		float liftForce = lift.magnitude;
		float S = planformArea;
		float V = (-Singleton<Environment>.Instance.windVelocity + localVelocity).magnitude;
		float density0 = 1.225f; // kg/m^3
		float nu_hat = V * Mathf.Sqrt(airDensity / density0);
		float pi = Mathf.PI;
		// nu_hat makes 0.5 · density0 · nu_hat² equal 0.5 · airDensity · V², so the result is L² /
		// (q S π e AR). Zero airspeed gives zero instead of dividing by zero.
		inducedDrag = V > 0.0f ? (Mathf.Pow(liftForce, 2.0f)) / (0.5f * density0 * Mathf.Pow(nu_hat, 2.0f) * S * pi * e * AR) : 0.0f;
	}
}
