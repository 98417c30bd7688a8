/*
 * Turns a throttle setting into a thrust vector each simulation step and pushes it onto the
 * aircraft's rigidbody. Calculate fills `power`, scaled by altitude and propeller efficiency, and
 * ApplyForces then rotates it into world space, so Calculate must run first in a step. Update
 * spins the prop from the speed Calculate stored. DrawDebug draws `power` with a line renderer
 * that Start creates. RebuildMesh and ToJSON share the cylinder's radius, length and prop size.
 */
using UnityEngine;

public class Powerplant : PlaneComponent
{
    public float propellerEfficiency = 0.8f;

    public GameObject prop;
    public float thrust;
    public float reverseThrust;
    public float altitudeEfficiency;
    public float propSpeed;
    public float throttle;

    public Vector3 power = Vector3.zero;

    public bool debugThrust = true;
    public GameObject thrustRendererPrefab;
    LineRenderer thrustRenderer;

    public float radius;
    public float length;
    public float propSize;

    public override void ToJSON(ref SimpleJSON.JSONClass json)
    {
        SimpleJSON.JSONClass data = new SimpleJSON.JSONClass();

        // Its a parametric cylinder
        data.Add("radius", new SimpleJSON.JSONData(radius));
        data.Add("length", new SimpleJSON.JSONData(length));
        data.Add("thrust", new SimpleJSON.JSONData(thrust));
        data.Add("propSize", new SimpleJSON.JSONData(propSize));

        // Get base stuff
        base.ToJSON(ref data);

        string key = "powerplant " + this.name;
        json.Add(key, data);
    }

    public override void OnDestroy()
    {
        if (thrustRenderer != null)
        {
            Destroy(thrustRenderer.gameObject);
        }

        base.OnDestroy();
    }

    public override void Start()
    {
        base.Start();

        // The debug line lives on its own instantiated object, so OnDestroy must remove it
        // separately, and DrawDebug needs Start to have run first.
        GameObject thrustRendererObj = Instantiate(thrustRendererPrefab) as GameObject;
        thrustRenderer = thrustRendererObj.GetComponent<LineRenderer>();
    }

    public override void RebuildMesh()
    {
        physicalObj.GetComponent<ParametricCylinder>()._radius = radius;
        physicalObj.GetComponent<ParametricCylinder>()._height = length;
        physicalObj.GetComponent<ParametricCylinder>().ShowMesh();

        // Resize the collider
        CapsuleCollider col = (CapsuleCollider)(physicalObj.collider);
        col.radius = radius;
        col.height = length;

        // The x and y extents use the radius and the z extent uses the full length, matching the
        // cylinder lying along local z.
        extents = new Vector3(radius, radius, length);

        prop.transform.localScale = new Vector3(propSize, 1f, propSize);
        // This places the prop 0.25 beyond the cylinder's front face, e.g. 2.25 in z for a length
        // of 4.
        prop.transform.localPosition = new Vector3(0, 0, length / 2 + 0.25f);

        base.RebuildMesh();
    }


    public override void ToggleDebug()
    {
        base.ToggleDebug();

        debugThrust = !debugThrust;
    }

    public override void DrawDebug()
    {
        base.DrawDebug();

        float debugLength = 0.001f;

        if (debugThrust)
        {
            thrustRenderer.gameObject.SetActive(true);
            thrustRenderer.SetPosition(0, this.transform.position);
            thrustRenderer.SetPosition(1, this.transform.position + this.transform.rotation * power * debugLength);
        }
        else
        {
            thrustRenderer.gameObject.SetActive(false);
        }
    }

    void Update()
    {
        if (prop != null)
        {
            // propSpeed is in degrees per second about the prop's local y axis.
            prop.transform.Rotate(0.0f, -propSpeed * Time.deltaTime, 0.0f);
        }
    }


    public override void Calculate(float timestep)
    {
        base.Calculate(timestep);

        if (isBroken)
        {
            // A broken engine winds down by one throttle unit per second of frame time, and the
            // clamp also ends any reverse throttle.
            throttle -= Time.deltaTime;
            throttle = Mathf.Clamp01(throttle);
        }

        CalculatePower();
        if (prop != null)
        {
            CalculatePropSpeed();
        }
    }

    public override void ApplyForces(Rigidbody rb)
    {
        base.ApplyForces(rb);

        // Apply thrust force
        Vector3 force = Constants.physicsScale * (transform.rotation * power);
        ApplyForce(rb, force);
    }

    private void CalculatePower()
    {
        float height = this.transform.position.y;
        // Efficiency falls linearly with height: at 16000 it is 1 − 0.5·0.55 = 0.725, and it
        // reaches 0 near 58182.
        altitudeEfficiency = Mathf.Max(1f - height / 32000f * 0.55f, 0f);

        // Negative throttle picks reverseThrust, and the throttle's own sign sets the force's
        // direction along z.
        float maxThrust = throttle >= 0f ? thrust : reverseThrust;

        power = new Vector3(
            0f,
            0f,
            throttle * maxThrust * altitudeEfficiency * propellerEfficiency
        );
    }

    private void CalculatePropSpeed()
    {
        propSpeed = throttle * 1000;
    }
}
