/*
 * Flies one aircraft assembled from PlaneComponent parts, and can carry other aircraft as
 * attachments. Update turns player input into throttle, brake and control-surface angles.
 * FixedUpdate recomputes centre of gravity, mass and inertia, lets each part compute and apply its
 * forces to the root rigidbody, then sums lift, drag, weight and thrust. `components` holds only
 * this aircraft's own parts, while `combinedComponents` also holds the parts of carried craft, so
 * mass and totals include them. SetupComponents must run after parts are added to build the
 * surface, engine and gear lists, and OnBreak splits a broken part and its children into a new
 * aircraft.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PlaneController : MonoBehaviour {

    // if connected to another controller
    public PlaneController attachedTo;
    // the attachment it was spawned at
    public Attachment attachment;
    /// <summary>
    /// Craft carried by this one. Each has attachedTo pointing back here and, while carried, no
    /// rigidbody of its own.
    /// </summary>
    public List<PlaneController> attachedControllers = new List<PlaneController>();

    // containers for plane components
    public List<PlaneComponent> components;
    /// <summary>
    /// A superset of components that also holds every carried craft's parts; CalculateCOG and the
    /// totals read this list.
    /// </summary>
    public List<PlaneComponent> combinedComponents;

    // references to different parts
    public Transform centerOfGravity;
    /// <summary>
    /// Filled by SetupComponents from part names and emptied again by RemoveComponent;
    /// CalculateInputs drives them.
    /// </summary>
    public List<Aileron> tailElevator = new List<Aileron>();
    public List<Aileron> rudder = new List<Aileron>();
    public List<Aileron> leftAileron = new List<Aileron>();
    public List<Aileron> rightAileron = new List<Aileron>();
    public List<Powerplant> powerplants = new List<Powerplant>();
    public List<LandingGear> landingGear = new List<LandingGear>();

    // totals
    public Vector3 totalLift = Vector3.zero;
    public Vector3 totalDrag = Vector3.zero;
    public Vector3 totalThrust = Vector3.zero;
    public Vector3 totalWeight = Vector3.zero;
    /// <summary>
    /// Sum of mass-weighted offsets from the aircraft origin to each part's centre of gravity,
    /// rebuilt by every CalculateCOG call.
    /// </summary>
    public Vector3 totalMoments;
    public float totalMass;

    // misc values
    public float altitudeSea;
    /// <summary>
    /// Distance straight down from the centre of gravity to the Ground layer; it keeps its last
    /// value when the raycast finds nothing.
    /// </summary>
    public float altitudeGround;

    [NonSerialized]
    public float currentPitch;

    [NonSerialized]
    public float currentRoll;

    [NonSerialized]
    public float currentYaw;

    /// <summary>
    /// Ranges from -1 to 1; negative values mean reverse thrust and are passed unchanged to every
    /// powerplant.
    /// </summary>
    [NonSerialized]
    public float currentThrottle;

    /// <summary>
    /// Holds the previous frame's raw throttle input, not the throttle setting, so CalculateInputs
    /// can tell whether the key was released.
    /// </summary>
    [NonSerialized]
    public float prevThrottle;

    public bool processInput;

    // tweaks
    public float yawSpeed = 10.0f;
    public float pitchSpeed = 10.0f;
    public float rollSpeed = 10.0f;

    /// <summary>
    /// Deflection limits in degrees, applied directly as local Euler angles of the control
    /// surfaces.
    /// </summary>
    public float maxPitch = 30.0f;
    public float maxYaw = 30.0f;
    public float maxRoll = 30.0f;

    public float throttleSpeed = 10.0f;

    public float gForce = 0.0f;

    // debug
    public GameObject velocityRendererPrefab;
    private LineRenderer velocityRenderer;
    public bool debugVelocity = true;
    /// <summary>
    /// The rigidbody velocity that drives the debug line; carried craft copy it from their carrier.
    /// </summary>
    public Vector3 velocity = Vector3.zero;
    public Vector3 windyVel = Vector3.zero;

    // others
    public bool inEditMode;

    public List<Attachment> attachments = new List<Attachment>();

    /// <summary>
    /// The velocity line is instantiated unparented, so it must be destroyed here or it would
    /// outlive the aircraft.
    /// </summary>
    private void OnDestroy() {
        if (velocityRenderer != null) {
            Destroy(velocityRenderer.gameObject);
        }
    }

    void Start() {

        GameObject go = Instantiate(velocityRendererPrefab) as GameObject;
        velocityRenderer = go.GetComponent<LineRenderer>();

        CalculateCOG();

    }

    /// <summary>
    /// Computes the mass-weighted centre of gravity, then an inertia tensor about it, and pushes
    /// both to the rigidbody. It runs on Start and every FixedUpdate, so added or removed parts
    /// take effect on the next physics step.
    /// </summary>
    private void CalculateCOG() {

        // Carried craft have no rigidbody; their parts are counted in the carrier's
        // combinedComponents instead.
        if (attachedTo != null) {
            return;
        }

        // reset stats
        Vector3 pos = transform.position;
        totalMoments = Vector3.zero;
        totalMass = 0.0f;

        foreach (PlaneComponent component in combinedComponents) {

            if (component != null) {
                // Each part's centre of gravity in world space is its position plus its rotated
                // local COG offset.
                totalMoments += (pos - (component.transform.position + (component.transform.rotation * component.centerOfGravity.localPosition))) * component.mass;
                totalMass += component.mass;
            }

        }

        // calculate COG
        if (totalMass > 0.0f) {

            // Example: with the origin at x=0 and two 1 kg parts at x=0 and x=2, moments are -2
            // and mass is 2, so CG = 0 - (-1) = x=1.
            Vector3 CG = pos - (totalMoments / totalMass);

            centerOfGravity.position = CG;
            rigidbody.mass = totalMass;
            // The rigidbody takes its centre of mass in local space, so the local position of the
            // marker is used rather than the world CG.
            rigidbody.centerOfMass = centerOfGravity.localPosition;

            Quaternion newRotation = Quaternion.identity;
            Vector3 newInertia = Vector3.zero;

            // calculate inertia
            foreach (PlaneComponent component in combinedComponents) {

                if (component != null) {

                    Vector3 i = component.inertia;
                    float dst = ((component.transform.position + (component.transform.rotation * component.centerOfGravity.localPosition)) - centerOfGravity.position).magnitude;
                    // Adds the part's point-mass term m·d² equally to all three axes on top of its
                    // own inertia, so the tensor grows with distance from the CG.
                    float m = component.mass * Mathf.Pow(dst, 2);

                    i.x += m;
                    i.y += m;
                    i.z += m;

                    newInertia += i;

                }

            }

            // Leaves Unity's own tensor in place when no part contributes inertia.
            if (newInertia.magnitude > 0.0f) {

                rigidbody.inertiaTensor = newInertia;
                rigidbody.inertiaTensorRotation = newRotation;

            }

        }

    }

    /// <summary>
    /// Rebuilds the control-surface, engine and gear lists from the current components. Surfaces
    /// are matched by substrings of the part name, which PlaneCreator takes from the JSON key, so
    /// "wing left aileron" becomes "left aileron". Each item is added once, even when several parts
    /// share it.
    /// </summary>
    public void SetupComponents() {

        // clear old
        leftAileron.Clear();
        rightAileron.Clear();
        tailElevator.Clear();
        rudder.Clear();
        powerplants.Clear();
        landingGear.Clear();

        // construct containers
        foreach (PlaneComponent component in components) {

            if (component.name.Contains("left aileron") && !leftAileron.Contains(component.wing.aileron)) {
                leftAileron.Add(component.wing.aileron);
            }

            if (component.name.Contains("right aileron") && !rightAileron.Contains(component.wing.aileron)) {
                rightAileron.Add(component.wing.aileron);
            }

            if (component.name.Contains("elevator") && !tailElevator.Contains(component.wing.aileron)) {
                tailElevator.Add(component.wing.aileron);
            }

            if (component.name.Contains("rudder") && !rudder.Contains(component.wing.aileron)) {
                rudder.Add(component.wing.aileron);
            }

            if (component.powerplant != null && !powerplants.Contains(component.powerplant)) {
                powerplants.Add(component.powerplant);
            }

            if (component.landingGear != null && !landingGear.Contains(component.landingGear)) {
                landingGear.Add(component.landingGear);
            }
        }

    }

    private void CalculateInputs() {

        // throttle
        float throttleDir = InputController.Instance.GetThrottle();
        // Positive throttle can only fall to zero. Example with throttleSpeed 10 and dt 0.02: at
        // 0.05 with input -1 it becomes -0.15, clamped to 0. While the key stays held,
        // prevThrottle is -1, so neither branch runs and the throttle rests at 0. Reverse is
        // entered only after the key is released and pressed again.
        if (currentThrottle > 0.0f) {

            currentThrottle += throttleDir * throttleSpeed * Time.deltaTime;
            currentThrottle = Mathf.Clamp(currentThrottle, 0.0f, 1.0f);

        } else if (currentThrottle < 0.0f || (currentThrottle == 0.0f && prevThrottle == 0.0f)) {

            currentThrottle += throttleDir * throttleSpeed * Time.deltaTime;
            currentThrottle = Mathf.Clamp(currentThrottle, -1.0f, 1.0f);

        }
        prevThrottle = throttleDir;

        // adjust throttle
        foreach (Powerplant powerplant in powerplants) {

            if (powerplant != null) {
                powerplant.throttle = currentThrottle;
            }

        }

        // adjust brake
        float brakeDir = InputController.Instance.GetBrakes();
        // brakeFactor already contains brakeDir, so torque grows with the square of the input: 0.5
        // gives 0.5 × 1000 = 500.
        float brakeFactor = brakeDir * 2000.0f;
        foreach (LandingGear gear in landingGear) {

            if (gear != null) {
                gear.wheel.brakeTorque = brakeDir * brakeFactor;
            }

        }

        // adjust yaw
        float yawDir = InputController.Instance.GetYaw();
        float deltaYaw = 0.0f;
        if (yawDir != 0.0f) {
            deltaYaw = (yawDir * yawSpeed * Time.deltaTime);
        } else {

            // With no yaw input the rudder returns toward centre at twice yawSpeed. Example: yaw
            // 0.3, speed 10, dt 0.02 gives a step of -0.4, which is cut to -0.3 so it lands on 0.
            // The cut also cancels Mathf.Sign(0) = 1 once yaw is already 0.
            float recentreStep = -Mathf.Sign(currentYaw) * yawSpeed * 2.0f * Time.deltaTime;

            if (Mathf.Abs(recentreStep) > Mathf.Abs(currentYaw))
                recentreStep = -currentYaw;

            deltaYaw = recentreStep;

        }
        currentYaw = Mathf.Clamp(currentYaw + deltaYaw, -maxYaw, maxYaw);

        // The rudder is still written on the frame it returns to zero, because deltaYaw is then
        // nonzero.
        if (currentYaw != 0.0f || deltaYaw != 0.0f) {
            for (int i = 0; i < rudder.Count; i++) {

                if (rudder[i] != null) {
                    // Only the local X angle is replaced; Y and Z keep the surface's mounted
                    // orientation.
                    rudder[i].transform.localEulerAngles = new Vector3(currentYaw, rudder[i].transform.localEulerAngles.y, rudder[i].transform.localEulerAngles.z);
                }

            }
        }
        // adjust pitch
        float pitchDirection = InputController.Instance.GetPitch();
        float currentPitchDelta = 0.0f;
        // Pitch has no recentring, so the elevator keeps its last deflection when input stops.
        if (pitchDirection != 0.0f) {
            currentPitchDelta = (pitchDirection * pitchSpeed * Time.deltaTime);
        }
        currentPitch = Mathf.Clamp(currentPitch + currentPitchDelta, -maxPitch, maxPitch);

        // When pitch is exactly 0 the elevators are not rewritten.
        if (currentPitch != 0.0f) {
            for (int i = 0; i < tailElevator.Count; i++) {

                if (tailElevator[i] != null) {
                    tailElevator[i].transform.localEulerAngles = new Vector3(-currentPitch, tailElevator[i].transform.localEulerAngles.y, tailElevator[i].transform.localEulerAngles.z);
                }

            }
        }

        // adjust roll
        float rollDir = InputController.Instance.GetRoll();
        float deltaRoll = 0.0f;
        if (rollDir != 0.0f) {
            deltaRoll = (rollDir * rollSpeed * Time.deltaTime);
        } else {

            float recentreStep = -Mathf.Sign(currentRoll) * rollSpeed * 2.0f * Time.deltaTime;

            if (Mathf.Abs(recentreStep) > Mathf.Abs(currentRoll))
                recentreStep = -currentRoll;

            deltaRoll = recentreStep;

        }
        currentRoll = Mathf.Clamp(currentRoll + deltaRoll, -maxRoll, maxRoll);

        if (currentRoll != 0.0f || deltaRoll != 0.0f) {
            for (int i = 0; i < leftAileron.Count; i++) {

                if (leftAileron[i] != null) {
                    // Left and right ailerons take opposite angles to produce a roll.
                    leftAileron[i].transform.localEulerAngles = new Vector3(currentRoll, leftAileron[i].transform.localEulerAngles.y, leftAileron[i].transform.localEulerAngles.z);
                }

            }

            for (int i = 0; i < rightAileron.Count; i++) {

                if (rightAileron[i] != null) {
                    rightAileron[i].transform.localEulerAngles = new Vector3(-currentRoll, rightAileron[i].transform.localEulerAngles.y, rightAileron[i].transform.localEulerAngles.z);
                }

            }
        }

    }

    // Update is called once per frame
    void Update() {

        // The centre-of-gravity marker is visible only while editing, and input is read only
        // outside edit mode when processInput is set.
        if (inEditMode) {
            centerOfGravity.gameObject.SetActive(true);
        } else {
            centerOfGravity.gameObject.SetActive(false);
            if (processInput) {
                CalculateInputs();
            }
        }

    }

    void FixedUpdate() {

        float dt = Time.fixedDeltaTime;

        // Carried craft report their carrier's velocity, since their own rigidbody was removed
        // when they were spawned.
        if (attachedTo == null)
            velocity = rigidbody.velocity;
        else
            velocity = attachedTo.rigidbody.velocity;

        // motionalize the parts
        for (int i = 0; i < attachedControllers.Count; i++) {
            // Carried craft are re-pinned to their attachment pose every physics step.
            attachedControllers[i].transform.localPosition = attachedControllers[i].attachment.position;
            attachedControllers[i].transform.localRotation = attachedControllers[i].attachment.rotation;
        }

        // Recomputed each step, so attachment releases and broken parts immediately change mass
        // and CG.
        CalculateCOG();

        // calculate forces
        foreach (PlaneComponent component in components) {

            // Only this craft's own parts run here. A carried craft's controller runs its own
            // FixedUpdate and applies its forces to the carrier's body through the branch below.
            if (component != null) {
                component.Calculate(dt);
            }

        }

        if (!inEditMode) {

            foreach (PlaneComponent component in components) {

                if (component != null) {
                    // In edit mode forces are still computed for the totals but are never applied.
                    component.ApplyForces(attachedTo == null ? rigidbody : attachedTo.rigidbody);
                }

            }

        }

        // totals
        totalLift = Vector3.zero;
        totalDrag = Vector3.zero;
        totalWeight = Vector3.zero;
        totalThrust = Vector3.zero;
        foreach (PlaneComponent component in combinedComponents) {

            if (component != null) {

                totalWeight += component.weight;
                totalDrag += component.drag;

                if (component.wing != null) {
                    totalLift += component.wing.lift;
                }

                if (component.powerplant != null) {
                    totalThrust += component.powerplant.power;
                }

            }

        }

        // The ratio of lift to weight magnitudes, made negative when lift points downward in world
        // Y.
        gForce = (totalLift.magnitude / totalWeight.magnitude) * Mathf.Sign(totalLift.y);

        altitudeSea = centerOfGravity.transform.position.y;
        Ray r = new Ray(centerOfGravity.transform.position, -Vector3.up);
        RaycastHit hit;
        // The layer mask selects only the layer named "Ground", so other colliders below the
        // aircraft are ignored.
        if (Physics.Raycast(r, out hit, float.PositiveInfinity, (1 << LayerMask.NameToLayer("Ground")))) {
            altitudeGround = hit.distance;
        }

    }

    /// <summary>
    /// Runs after physics so the line uses this frame's COG. One metre of line stands for one unit
    /// of velocity.
    /// </summary>
    void LateUpdate() {

        if (debugVelocity) {

            velocityRenderer.gameObject.SetActive(true);
            velocityRenderer.SetPosition(0, centerOfGravity.position);
            velocityRenderer.SetPosition(1, centerOfGravity.position + velocity);

        } else {

            velocityRenderer.gameObject.SetActive(false);

        }

    }

    /// <summary>
    /// Removes the part from both part lists and from any role list its wing surface, engine or
    /// gear was in.
    /// </summary>
    public void RemoveComponent(PlaneComponent component) {

        components.Remove(component);
        combinedComponents.Remove(component);

        // remove wing references

        if (component.wing != null && component.wing.aileron != null) {

            tailElevator.Remove(component.wing.aileron);
            leftAileron.Remove(component.wing.aileron);
            rightAileron.Remove(component.wing.aileron);
            rudder.Remove(component.wing.aileron);

        }

        // remove powerplant references
        if (component.powerplant != null) {
            powerplants.Remove(component.powerplant);
        }

        // remove landing gear references
        if (component.landingGear != null) {
            landingGear.Remove(component.landingGear);
        }

    }

    /// <summary>
    /// Splits a broken part and everything under it into a new aircraft. A carried craft detaches
    /// from its carrier instead of splitting.
    /// </summary>
    public void OnBreak(PlaneComponent component) {

        if (inEditMode) {
            return;
        }

        // If we are attached to an aircraft, release the attachment
        if (attachedTo != null) {
            // releases up
            attachedTo.ReleaseAttachment(this);
            return;
        }

        // release all attachments
        int count = attachedControllers.Count;
        // Always index 0, because each release shifts the remaining carried craft down the list.
        for (int i = 0; i < count; i++) {
            // releases down
            ReleaseAttachment(0);
        }

        // Remove the broken component from the list of components
        RemoveComponent(component);

        // instantiate new plane from remains
        GameObject go = Instantiate(PlaneCreator.Instance.planePrefab, component.transform.position, component.transform.rotation) as GameObject;

        // parent broken component under new plane
        component.transform.parent = go.transform;

        // add remaining components to the new plane
        PlaneComponent[] newComponents = component.GetComponentsInChildren<PlaneComponent>();
        for (int i = 0; i < newComponents.Length; i++) {

            // GetComponentsInChildren includes the broken part itself, and each part leaves this
            // aircraft before being added to the new one, so none is counted twice.
            components.Remove(newComponents[i]);
            combinedComponents.Remove(newComponents[i]);
            go.GetComponent<PlaneController>().AddComponent(newComponents[i]);

        }

        // make connections

        go.GetComponent<PlaneController>().SetupComponents();

        // calc cog
        go.GetComponent<PlaneController>().CalculateCOG();

        // apply a push so the parts move away from the original plane
        go.rigidbody.AddForce(component.breakVelocity, ForceMode.Impulse);

        // add plane controller to ATC
        AirTrafficController.Instance.AddDumbController(go.GetComponent<PlaneController>());

        // remake our connections
        SetupComponents();

        // if we are completely empty, remove ourselves
        if (components.Count == 0) {
            // An aircraft left with no parts unregisters itself from the traffic controller.
            AirTrafficController.Instance.Remove(this);
        }

    }

    /// <summary>
    /// Recurses into carried craft so the whole stack switches debug together.
    /// </summary>
    public void ToggleDebug() {

        debugVelocity = !debugVelocity;

        foreach (PlaneComponent component in components) {
            component.ToggleDebug();
        }

        foreach (PlaneController controller in attachedControllers) {
            controller.ToggleDebug();
        }

    }

    public void ToggleInput(bool process) {
        processInput = process;
    }

    /// <summary>
    /// Detaches the carried craft at an index and returns whether one was released. The !ret
    /// condition means at most one is released per call, and an index past the end returns false.
    /// </summary>
    public bool ReleaseAttachment(int index) {

        bool ret = false;

        int count = attachedControllers.Count;
        for (int i = 0; i < count && !ret; i++) {

            if (attachedControllers.Count > index) {

                PlaneController controller = attachedControllers[index];
                attachedControllers.Remove(controller);
                controller.attachedTo = null;

                controller.gameObject.transform.parent = null;

                // The released craft gets a fresh rigidbody with no gravity or drag and inherits
                // the carrier's velocity. Its own CalculateCOG sets the real mass on the next
                // physics step, now that attachedTo is null.
                Rigidbody r = controller.gameObject.AddComponent<Rigidbody>();
                r.useGravity = false;
                r.angularDrag = 0.0f;
                r.drag = 0.0f;
                r.velocity = velocity;

                // Removing these parts makes the carrier's mass, CG and totals drop the released
                // craft.
                foreach (PlaneComponent component in controller.components) {
                    combinedComponents.Remove(component);
                }

                controller.SetupComponents();
                ret = true;

            }

        }

        return ret;

    }

    /// <summary>
    /// Releases only the first matching entry; a controller not in the list is ignored.
    /// </summary>
    public void ReleaseAttachment(PlaneController controller) {

        for (int i = 0; i < attachedControllers.Count; i++) {

            if (attachedControllers[i] == controller) {
                ReleaseAttachment(i);
                break;
            }

        }

    }

    public void ReleaseSelf() {

        if (attachedTo != null) {

            attachedTo.ReleaseAttachment(this);

        }
    }

    public void AddAttachment(Attachment attachment) {
        attachments.Add(attachment);
    }

    /// <summary>
    /// Builds a carried aircraft from the named config. An unknown name makes GetConfig return
    /// empty, and nothing is spawned.
    /// </summary>
    public void SpawnAttachment(Attachment attachment) {

        string config = PlaneLoader.Instance.GetConfig(attachment.planeConfig);
        if (config != string.Empty) {

            GameObject newPlane = PlaneCreator.Instance.CreatePlane(SimpleJSON.JSON.Parse(config)["plane"], attachment.planeConfig, Vector3.zero, Vector3.zero);

            if (newPlane != null) {

                // The carried craft's rigidbody is removed so it moves rigidly with this parent
                // transform.
                Destroy(newPlane.rigidbody);
                newPlane.transform.parent = transform;
                newPlane.transform.localPosition = attachment.position;
                newPlane.transform.localRotation = attachment.rotation;

                PlaneController controller = newPlane.GetComponent<PlaneController>();

                attachedControllers.Add(controller);
                // Carried parts cannot break, and start with the carrier's velocity and current
                // position.
                foreach (PlaneComponent component in controller.components) {
                    component.immuneToBreak = true;
                    component.localVelocity = velocity;
                    component.prevPosition = component.transform.position;
                }
                // Added here so the carrier's CalculateCOG includes the carried craft's mass.
                combinedComponents.AddRange(controller.components);

                controller.attachedTo = this;
                controller.attachment = attachment;

            }

        }

    }

    /// <summary>
    /// An index past the end of attachments is ignored.
    /// </summary>
    public void SpawnAttachment(int index) {

        if (index < attachments.Count) {

            SpawnAttachment(attachments[index]);

        }

    }

    /// <summary>
    /// Also points the part back at this controller, which OnBreak relies on to reassign parts.
    /// </summary>
    public void AddComponent(PlaneComponent component) {
        components.Add(component);
        combinedComponents.Add(component);
        component.controller = this;
    }

    /// <summary>
    /// Propagates down through every carried craft.
    /// </summary>
    public void OnEdit(bool edit) {

        inEditMode = edit;

        for (int i = 0; i < attachedControllers.Count; i++) {
            attachedControllers[i].OnEdit(edit);
        }

    }

}
