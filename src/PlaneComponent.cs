/*
 * Turns a part's mass, position and air conditions into weight and drag forces on a plane's shared
 * Rigidbody. Calculate runs first each step: it derives weight from gravity and mass, samples air
 * density, estimates velocity from the change in position, and computes drag. ApplyForces then
 * pushes those stored values into the Rigidbody at the center of gravity. A sharp velocity change
 * can randomly flag the part for breaking, and LateUpdate carries that out through the controller.
 * Start creates the debug line renderers that DrawDebug needs, and ToJSON writes this part and its
 * child parts into one JSON object.
 */
using SimpleJSON;
using System.Linq;
using UnityEngine;

//
// Base class for plane components, keeps track of mass and determines orientation/drag effects
//
// Only PlaneController should call ApplyForce
//
//
public class PlaneComponent : MonoBehaviour
{
    //
    //
    // Public Framework variables for all components
    //
    public PlaneController controller;
    public GameObject physicalObj;

    //internal
    public Vector3 weight = Vector3.zero;
    /// <summary>
    /// Filled by CalculateInertia and left unchanged when there is no physical object with a
    /// collider.
    /// </summary>
    public Vector3 inertia = Vector3.zero;
    public Vector3 drag = Vector3.zero;
    public float airDensity = 1.0f;
    /// <summary>
    /// World position from the previous Calculate call, used to estimate velocity by finite
    /// difference.
    /// </summary>
    public Vector3 prevPosition = Vector3.zero;
    /// <summary>
    /// Computed from the change in world position, so it is a world-space velocity.
    /// </summary>
    public Vector3 localVelocity = Vector3.zero;
    /// <summary>
    /// Taken as box side lengths by CalculateInertia; it is not assigned in this class.
    /// </summary>
    public Vector3 extents;

    //serialized
    [ComponentEditable]
    public Transform centerOfGravity;
    [ComponentEditable]
    public float mass;
    public float dragCoefficient;
    public float dragFrontalArea;

    // debug stuff
    public bool debugDrag = true;
    public bool debugWeight = true;
    public float breakSpeed;
    public float breakG = 5.0f;
    /// <summary>
    /// Velocity just before the jump that triggered a break, or the current velocity when
    /// StartBreak is called.
    /// </summary>
    public Vector3 breakVelocity = Vector3.zero;
    public bool isBreakable = true;
    /// <summary>
    /// Pending-break flag, set by Calculate or StartBreak and consumed in LateUpdate.
    /// </summary>
    public bool isBreakNowDo;
    public bool isBroken;   //Whether the component became broke
    /// <summary>
    /// Skips one velocity measurement and then clears itself; prevPosition is still updated, so the
    /// next step measures only one step of movement.
    /// </summary>
    public bool immuneToBreak;  //When set to true cancels all breaks for one frame

    public GameObject weightRendererPrefab;
    public GameObject dragRendererPrefab;
    public LineRenderer weightRenderer;
    LineRenderer dragRenderer;
    public bool inEditMode = false;

    public MeshRenderer cogRenderer;

    //cached componenets
    private Wing _wing;
    /// <summary>
    /// Lazily cached GetComponent lookup; when the component is absent the cache stays null and the
    /// lookup repeats on every access.
    /// </summary>
    public Wing wing
    {
        get
        {
            if (this._wing == null)
            {
                this._wing = GetComponent<Wing>();
            }
            return this._wing;
        }
    }

    private Fuselage _fuselage;
    public Fuselage fuselage
    {
        get
        {
            if (this._fuselage == null)
            {
                this._fuselage = GetComponent<Fuselage>();
            }
            return this._fuselage;
        }
    }

    private Powerplant _powerplant;
    public Powerplant powerplant
    {
        get
        {
            if (this._powerplant == null)
            {
                this._powerplant = GetComponent<Powerplant>();
            }
            return this._powerplant;
        }
    }

    private LandingGear _landingGear;
    public LandingGear landingGear
    {
        get
        {
            if (this._landingGear == null)
            {
                this._landingGear = GetComponent<LandingGear>();
            }
            return this._landingGear;
        }
    }

    /// <summary>
    /// The line renderers are instantiated as separate objects rather than children, so they have
    /// to be destroyed explicitly.
    /// </summary>
    public virtual void OnDestroy()
    {
        if (weightRenderer != null)
        {
            Destroy(weightRenderer.gameObject);
        }
        if (dragRenderer != null)
        {
            Destroy(dragRenderer.gameObject);
        }
    }

    //
    public virtual void Start()
    {
        // Both prefabs must be assigned, and this has to run before DrawDebug, which uses the
        // renderers without null checks.
        GameObject line = Instantiate(weightRendererPrefab) as GameObject;
        weightRenderer = line.GetComponent<LineRenderer>();

        line = Instantiate(dragRendererPrefab) as GameObject;
        dragRenderer = line.GetComponent<LineRenderer>();

        // Seeding this stops the first velocity estimate from being measured from the origin.
        prevPosition = transform.position;
    }

    // 
    // Inertia matrix doesn't see much use since we don't really do
    // rotational motion resulting from torque.
    //
    public virtual void CalculateInertia()
    {
        // Uses solid-box moments, I = m(b² + c²)/12. For example, mass 12 and extents (1, 2, 3)
        // give inertia.x = 12/12 × (4 + 9) = 13.
        if (physicalObj != null && physicalObj.collider)
        {
            inertia.x = 1.0f / 12.0f * mass * (Mathf.Pow(extents.y, 2) + Mathf.Pow(extents.z, 2));
            inertia.y = 1.0f / 12.0f * mass * (Mathf.Pow(extents.x, 2) + Mathf.Pow(extents.z, 2));
            inertia.z = 1.0f / 12.0f * mass * (Mathf.Pow(extents.x, 2) + Mathf.Pow(extents.y, 2));
        }
    }

    void FixedUpdate()
    {

    }

    //
    void LateUpdate()
    {
        DrawDebug();

        // The flag stays set and is retried each frame until there is a controller and this object
        // has no Rigidbody of its own.
        if (isBreakNowDo && controller != null && rigidbody == null)
        {
            Break();
            isBreakNowDo = false;
        }
    }

    //
    public virtual void AttachTo(PlaneController pc)
    {
        controller = pc;
    }

    public virtual void ToggleDebug()
    {
        debugWeight = !debugWeight;
        debugDrag = !debugDrag;
    }

    public virtual void DrawDebug()
    {
        //we draw these lines in local space
        //would have prefered to add these lines as child objects calculate orientation relative to other component
        //but we can't access a component's physical wings
        float weightScale = 0.001f;
        float dragScale = 0.001f;
        if (debugWeight == true)
        {
            weightRenderer.gameObject.SetActive(true);
            weightRenderer.SetPosition(
                0, transform.position + transform.rotation * centerOfGravity.localPosition
                );
            weightRenderer.SetPosition(
                1, transform.position + transform.rotation * centerOfGravity.localPosition + (weight * weightScale)
            );
        }
        else
        {
            weightRenderer.gameObject.SetActive(false);
        }

        if (debugDrag == true)
        {
            dragRenderer.gameObject.SetActive(true);
            // The drag line points against the velocity relative to the air (velocity minus wind),
            // the same direction ApplyDrag uses.
            dragRenderer.SetPosition(
                0, transform.position + transform.rotation * centerOfGravity.localPosition
                );
            dragRenderer.SetPosition(
                1, transform.position + transform.rotation * centerOfGravity.localPosition + ((-Singleton<Environment>.Instance.windVelocity + localVelocity).normalized * -drag.magnitude * dragScale)
            );
        }
        else
        {
            dragRenderer.gameObject.SetActive(false);
        }
    }

    //
    //
    public virtual void Calculate(float timestep)
    {
        // update weight
        weight = new Vector3(0.0f, Physics.gravity.y * mass, 0.0f);
        // Density depends on the current position and is read from the Environment singleton.
        airDensity = Singleton<Environment>.Instance.CalculateAirDensity(this.transform.position);

        // calculate local velocity
        if (!inEditMode)
        {
            if (immuneToBreak)
            {
                //do nothing
                immuneToBreak = false;
            }
            else
            {
                //calculate velocity change and break if it is too high
                Vector3 prevVel = localVelocity;
                // For example, moving 0.5 units in a 0.02 s step gives a speed of 25.
                localVelocity = (transform.position - prevPosition) / timestep;
                // This reads controller.inEditMode, so an attached controller is required here.
                if (isBreakable && !isBreakNowDo && !controller.inEditMode)
                {
                    float velDiff = (localVelocity - prevVel).magnitude;
                    // A change of at least 17 in one step triggers a break with chance
                    // velDiff/200. A jump of 34 gives a 17% chance, and a jump of 200 or more
                    // always breaks.
                    if (velDiff >= 17f)
                    {
                        float rand = Random.Range(0, 200.0f);
                        if (rand <= velDiff)
                        {
                            breakVelocity = prevVel;
                            isBreakNowDo = true;
                        }
                    }
                }
            }
            // Updated even on the immune step so that the next estimate starts from here.
            prevPosition = transform.position;
        }

        CalculateDrag(timestep);
    }

    //
    public virtual void CalculateDrag(float timestep)
    {
        float dragC = dragCoefficient;
        float rho = airDensity;
        float v = (-Singleton<Environment>.Instance.windVelocity + localVelocity).magnitude;
        float S = dragFrontalArea;

        // Drag equation ½ρv²SCd. With ρ 1.2, v 10, S 2 and Cd 0.5, the magnitude is 0.5 × 1.2 ×
        // 100 × 2 × 0.5 = 60.
        float dragMagnitude = 0.5f * rho * Mathf.Pow(v, 2) * S * dragC;

        // Only the magnitude matters here; ApplyDrag and DrawDebug choose the direction.
        drag = new Vector3(0, 0, dragMagnitude);
    }

    //
    public virtual void ApplyForces(Rigidbody rb)
    {
        ApplyWeight(rb);
        ApplyDrag(rb);
    }

    //
    private void ApplyWeight(Rigidbody rb)
    {
        ApplyForce(rb, weight);
    }

    //
    private void ApplyDrag(Rigidbody rb)
    {
        // Skipped when zero, which also avoids acting on a zero-length direction.
        if (drag.magnitude > 0.0f)
        {
            // Scaled by Constants.physicsScale and aimed against the velocity relative to the air.
            Vector3 force = Constants.physicsScale * ((-Singleton<Environment>.Instance.windVelocity + localVelocity).normalized * -drag.magnitude);
            ApplyForce(rb, force);
        }
    }

    //
    //
    public virtual void ApplyForce(Rigidbody rb, Vector3 force)
    {
        // Applied at the center of gravity's world position, so an offset from the Rigidbody's own
        // center also produces torque.
        rb.AddForceAtPosition(
            force,
            transform.position + transform.rotation * centerOfGravity.localPosition
        );
    }
    //does breaking much
    protected virtual void Break()
    {
        // The isBroken guard makes OnBreak fire at most once per part.
        if (!isBroken)
        {
            controller.OnBreak(this);
            isBroken = true;
        }
    }
    /// <summary>
    /// Forces a break without the random check; LateUpdate carries it out.
    /// </summary>
    public virtual void StartBreak()
    {
        breakVelocity = localVelocity;
        isBreakNowDo = true;
    }

    /// <summary>
    /// The base version only recomputes inertia.
    /// </summary>
    public virtual void RebuildMesh()
    {
        CalculateInertia();
    }


    public virtual void OnEdit(bool edit)
    {
        inEditMode = edit;
    }

    public virtual void ToJSON(ref JSONClass json)
    {
        //there wasn't a float builtin constructor, huh
        json.Add("mass", new JSONData(mass));

        //could have done this https://docs.unity3d.com/ScriptReference/Vector3-this%5Bint%5D.html, though I'd have to type more
        json.Add("cog", JSON.ToArray(centerOfGravity.localPosition));
        // Local transform values are stored, so parts are placed relative to their parent when
        // read back.
        json.Add("localPos", JSON.ToArray(transform.localPosition));
        json.Add("localRot", JSON.ToArray(transform.localEulerAngles));
        json.Add("breakable", new JSONData(isBreakable));

        // Child parts write into the same JSON object that was passed by reference.
        int childCount = this.transform.childCount;
        for(var i = 0; i < childCount; i++) {
            PlaneComponent childPlaneComponent = this.transform.GetChild(i).GetComponent<PlaneComponent>();
            if (childPlaneComponent != null) {
                childPlaneComponent.ToJSON(ref json);
            }
        }
    }
}
