// The start plays Unity's part: these are the scenes and prefabs, built in code as a Unity scene would hold them.
using System.IO;
using UnityEngine;

/// <summary>
/// Builds three scenes as object trees: BuildMain for flight with its prefab templates, BuildLoader
/// for the plane picker, which BuildMain registers as the "Loader" level, and BuildPlayback for
/// replaying a log.
/// </summary>
public static class Scenes
{
    /// <summary>The repository's root, where data/ lies: found upward from the program's folder.</summary>
    public static string Root
    {
        get
        {
            // Walks up from the program's folder one parent at a time until data/planes is found.
            // The trailing separator is trimmed because GetDirectoryName("/r/bin/") returns
            // "/r/bin" itself, while "/r/bin" gives "/r". If no ancestor has the folder,
            // GetDirectoryName finally returns null and Path.Combine throws.
            string dir = System.AppContext.BaseDirectory;
            while (!Directory.Exists(Path.Combine(dir, "data", "planes")))
            {
                dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
            }
            return dir;
        }
    }

    /// <summary>
    /// A null parent leaves the object at the scene root. The position is set after parenting, so
    /// x, y and z are offsets from the parent, e.g. each loader option's y of -30 times its index.
    /// </summary>
    private static GameObject Child(string name, GameObject parent, float x = 0f, float y = 0f, float z = 0f)
    {
        var go = new GameObject(name);
        if (parent != null)
        {
            go.transform.parent = parent.transform;
        }
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    /// <summary>
    /// Debug-line templates are plain objects with a LineRenderer under the prefab root; the parts
    /// and the plane receive them as their renderer prefabs.
    /// </summary>
    private static GameObject Line(string name, GameObject prefabs)
    {
        var go = Child(name, prefabs);
        go.AddComponent<LineRenderer>();
        return go;
    }

    /// <summary>
    /// Puts the hit object on the "Plane" layer with a renderer and records the given part in its
    /// ComponentMesh. That part need not be the object's own parent, as with the aileron.
    /// </summary>
    private static GameObject Clickable(string name, GameObject parent, PlaneComponent component)
    {
        var go = Child(name, parent);
        go.layer = LayerMask.NameToLayer("Plane");
        go.AddComponent<MeshRenderer>();
        go.AddComponent<ComponentMesh>().component = component;
        return go;
    }

    /// <summary>A part's prefab: its centre of gravity, the physical object a click can hit, its debug lines and drag values.</summary>
    private static T Part<T>(string name, GameObject prefabs, GameObject weightLine, GameObject dragLine, float dragCoefficient, float dragFrontalArea) where T : PlaneComponent
    {
        // Each part template gets two children, CenterOfGravity and Physical. The drag values are
        // stored as given, e.g. 0.3 and 1 for the round fuselage.
        var go = Child(name, prefabs);
        var part = go.AddComponent<T>();
        var cog = Child("CenterOfGravity", go);
        part.centerOfGravity = cog.transform;
        part.cogRenderer = cog.AddComponent<MeshRenderer>();
        part.weightRendererPrefab = weightLine;
        part.dragRendererPrefab = dragLine;
        part.dragCoefficient = dragCoefficient;
        part.dragFrontalArea = dragFrontalArea;
        part.physicalObj = Clickable("Physical", go, part);
        return part;
    }

    /// <summary>A cylinder along the part's z axis, as the capsule collider lies along its own y.</summary>
    private static void Cylinder(GameObject physical)
    {
        physical.transform.localRotation = Quaternion.Euler(90f, 0f, 0f);
        physical.AddComponent<ParametricCylinder>();
        physical.AddComponent<CapsuleCollider>();
    }

    public static void BuildMain()
    {
        // Set before anything reads data, so paths built from Application.dataPath resolve under
        // the repository's src folder.
        Application.dataPath = Path.Combine(Root, "src");
        // Must be registered before the first frame, because LoadLevel throws for a name not in
        // Engine's table.
        Engine.RegisterLevel("Loader", BuildLoader);

        var prefabs = Child("Prefabs", null);
        // Deactivated at once, so every template below it is inactive in the hierarchy and
        // Engine's frame loop never starts or updates it.
        prefabs.SetActive(false);
        var weightLine = Line("WeightLine", prefabs);
        var dragLine = Line("DragLine", prefabs);
        var liftLine = Line("LiftLine", prefabs);
        var thrustLine = Line("ThrustLine", prefabs);
        var velocityLine = Line("VelocityLine", prefabs);

        // The plane template carries no part components of its own; PlaneCreator receives it
        // together with each part template below.
        var plane = Child("Plane", prefabs);
        var planeController = plane.AddComponent<PlaneController>();
        var planeCog = Child("CenterOfGravity", plane);
        planeCog.AddComponent<MeshRenderer>();
        planeController.centerOfGravity = planeCog.transform;
        planeController.velocityRendererPrefab = velocityLine;
        // The parts apply their own weight.
        plane.AddComponent<Rigidbody>().useGravity = false;
        plane.AddComponent<OrbitCameraSubject>().orbitNode = planeCog.transform;

        var wing = Part<Wing>("Wing", prefabs, weightLine, dragLine, 0f, 0f);
        wing.physicalObj.AddComponent<ParametricCube>();
        wing.physicalObj.AddComponent<BoxCollider>();
        wing.liftRendererPrefab = liftLine;
        wing.leadingEdge = Child("LeadingEdge", wing.gameObject).transform;
        // The aileron is a child of the wing with its own clickable box, but its ComponentMesh
        // names the wing as its part. The trailing edge hangs under the aileron, so it moves with
        // it.
        var aileron = Child("Aileron", wing.gameObject).AddComponent<Aileron>();
        aileron.physicalObj = Clickable("Physical", aileron.gameObject, wing);
        aileron.physicalObj.AddComponent<ParametricCube>();
        aileron.physicalObj.AddComponent<BoxCollider>();
        wing.aileron = aileron;
        wing.trailingEdge = Child("TrailingEdge", aileron.gameObject).transform;

        // Two templates share Fuselage: the default one is a cylinder with drag coefficient 0.3,
        // and FuselagePlane is a box of FuselageType.Box with 0.5.
        var fuselage = Part<Fuselage>("Fuselage", prefabs, weightLine, dragLine, 0.3f, 1f);
        Cylinder(fuselage.physicalObj);
        var boxFuselage = Part<Fuselage>("FuselagePlane", prefabs, weightLine, dragLine, 0.5f, 1f);
        boxFuselage.type = Fuselage.FuselageType.Box;
        boxFuselage.physicalObj.AddComponent<ParametricCube>();
        boxFuselage.physicalObj.AddComponent<BoxCollider>();

        var powerplant = Part<Powerplant>("Powerplant", prefabs, weightLine, dragLine, 0.3f, 0.5f);
        Cylinder(powerplant.physicalObj);
        powerplant.prop = Child("Prop", powerplant.gameObject);
        powerplant.prop.AddComponent<MeshRenderer>();
        powerplant.thrustRendererPrefab = thrustLine;

        // The landing gear has its own Rigidbody besides the plane's, with the wheel collider and
        // support as children; Host's Print reads wheel.brakeTorque from it.
        var gear = Part<LandingGear>("LandingGear", prefabs, weightLine, dragLine, 0.5f, 0.1f);
        gear.physicalObj.AddComponent<CapsuleCollider>();
        gear.gameObject.AddComponent<Rigidbody>();
        gear.wheel = Child("Wheel", gear.gameObject).AddComponent<WheelCollider>();
        gear.supportRoot = Child("Support", gear.gameObject);

        var trailPrefab = Child("Trail Prefab", prefabs);
        trailPrefab.AddComponent<Trail>();

        // Both cameras start at (0, 5, -20). The fly camera's look target is a separate root
        // object, not a child of the camera.
        var mainCamera = Child("Main Camera", null, 0f, 5f, -20f);
        mainCamera.AddComponent<Camera>();
        var flyCamera = mainCamera.AddComponent<FlyCamera>();
        flyCamera.lookTransform = Child("Fly Camera Look", null).transform;
        mainCamera.AddComponent<FloatingOrigin>();
        var orbitCameraObj = Child("Orbit Camera", null, 0f, 5f, -20f);
        orbitCameraObj.AddComponent<Camera>();
        var orbitCamera = orbitCameraObj.AddComponent<OrbitCamera>();
        // The orbit camera starts inactive, so at first only the fly camera's scripts run.
        orbitCameraObj.SetActive(false);

        // One root object carries the controllers. AirTrafficController also gets both cameras and
        // a flight log that lives on its own root object.
        var game = Child("Game", null);
        var atc = game.AddComponent<AirTrafficController>();
        atc.flyCamera = flyCamera;
        atc.orbitCamera = orbitCamera;
        atc.flightLog = Child("Flight Log", null).AddComponent<FlightLog>();
        game.AddComponent<InputController>();
        var creator = game.AddComponent<PlaneCreator>();
        creator.planePrefab = plane;
        creator.wingAileronPrefab = wing.gameObject;
        creator.fuselagePrefab = fuselage.gameObject;
        creator.fuselagePlanePrefab = boxFuselage.gameObject;
        creator.powerplantPrefab = powerplant.gameObject;
        creator.landingGearPrefab = gear.gameObject;
        creator.trailPrefab = trailPrefab;
        var environment = game.AddComponent<Environment>();
        // The wind direction has two children turned -30 and +30 degrees about y.
        environment.windDirection = Child("Wind Direction", game).transform;
        environment.windMinDirection = Child("Wind Min", environment.windDirection.gameObject).transform;
        environment.windMinDirection.localEulerAngles = new Vector3(0f, -30f, 0f);
        environment.windMaxDirection = Child("Wind Max", environment.windDirection.gameObject).transform;
        environment.windMaxDirection.localEulerAngles = new Vector3(0f, 30f, 0f);
        // Each wind setting is a min and max pair, e.g. update time 2 to 5, gust 5 to 15 and gust
        // chance 0 to 20.
        environment.isWindy = true;
        environment.windMinUpdateTime = 2f;
        environment.windMaxUpdateTime = 5f;
        environment.windMinSpeedRate = 0.5f;
        environment.windMaxSpeedRate = 1f;
        environment.windMinGust = 5f;
        environment.windMaxGust = 15f;
        environment.windMinGustDuration = 1f;
        environment.windMaxGustDuration = 3f;
        environment.windMinGustChance = 0f;
        environment.windMaxGustChance = 20f;
        environment.windMinGustSpeedRate = 1f;
        environment.windMaxGustSpeedRate = 2f;

        // With the collider centred on the object, centred at y = -5 and 10 tall, the ground's top
        // face lies at y = 0; it spans 100000 in x and z.
        var ground = Child("Ground", null, 0f, -5f, 0f);
        ground.layer = LayerMask.NameToLayer("Ground");
        ground.AddComponent<BoxCollider>().size = new Vector3(100000f, 10f, 100000f);

        // These are the HUD widgets Host's Print reads: speed, sea and ground altitude labels, the
        // throttle slider, and the sprite whose colour is printed.
        var hud = Child("HUD", null);
        var ui = hud.AddComponent<FlightUI>();
        ui.speedLabel = Child("Speed", hud).AddComponent<UILabel>();
        ui.altSeaLabel = Child("AltSea", hud).AddComponent<UILabel>();
        ui.altGroundLabel = Child("AltGround", hud).AddComponent<UILabel>();
        ui.throttleSlider = Child("Throttle", hud).AddComponent<UISlider>();
        ui.throttleSprite = Child("ThrottleSprite", hud).AddComponent<UISprite>();

        // The tower stands at (50, 0, 200). Print reports its Beam child's local y, and the root
        // Trail built last follows that beam.
        var tower = Child("Tower", null, 50f, 0f, 200f).AddComponent<Tower>();
        tower.movingBeam = Child("Beam", tower.gameObject);
        var cube = Child("DynaCube", null, -50f, 1f, 100f);
        // Nothing collides in the engine stand-in, so the cube would fall through the ground.
        cube.AddComponent<Rigidbody>().useGravity = false;
        cube.AddComponent<MeshRenderer>();
        // Three masses and three materials in the same order: 1, 5 and 20 against Light, Medium
        // and Heavy.
        var dynaCube = cube.AddComponent<DynaCube>();
        dynaCube.masses = new[] { 1f, 5f, 20f };
        dynaCube.materials = new[] { new Material("Light"), new Material("Medium"), new Material("Heavy") };
        Child("Trail", null).AddComponent<Trail>().followNode = tower.movingBeam.transform;
    }

    /// <summary>The "Loader" level, built when AirTrafficController.Start loads it.</summary>
    public static void BuildLoader()
    {
        var loaderObj = Child("Loader", null);
        var loader = loaderObj.AddComponent<PlaneLoader>();
        var panel = Child("Panel", loaderObj);
        loader.rootPanel = panel.AddComponent<UIPanel>();

        var listObj = Child("List", panel);
        var list = listObj.AddComponent<ScrollList>();
        list.panel = loader.rootPanel;
        // Four options are stacked downward at local y 0, -30, -60 and -90 under the list, and
        // each is given its list and index.
        list.options = new ScrollListOption[4];
        for (int i = 0; i < list.options.Length; i++)
        {
            var option = Child("Option" + (i + 1), listObj, 0f, -30f * i).AddComponent<ScrollListOption>();
            option.list = list;
            option.index = i;
            option.label = option.gameObject.AddComponent<UILabel>();
            list.options[i] = option;
        }
        list.highlightSprite = Child("Highlight", listObj);
        list.highlightSprite.AddComponent<UISprite>();
        // Both sprites start at the list's origin, which is also Option1's place. Only the
        // selection sprite is active, so Print marks Option1 as selected until something moves it.
        list.highlightSprite.SetActive(false);
        list.selectionSprite = Child("Selection", listObj);
        list.selectionSprite.AddComponent<UISprite>();
        loader.list = list;

        loader.windSlider = Child("WindSlider", panel).AddComponent<UISlider>();
        loader.windLabel = Child("WindLabel", panel).AddComponent<UILabel>();
        loader.spawnpointList = Child("Spawnpoints", panel).AddComponent<UIPopupList>();
        // Spawn points are read from data/spawnpoints.json when the level is built, so a missing
        // file throws during LoadLevel.
        loader.spawnText = new TextAsset(File.ReadAllText(Path.Combine(Root, "data", "spawnpoints.json")));
        foreach (string button in new[] { "Start", "Clear" })
        {
            // Each button targets the loader object, with the function name OnStartClicked or
            // OnClearClicked.
            var message = Child(button, panel).AddComponent<UIButtonMessage>();
            message.target = loaderObj;
            message.functionName = "On" + button + "Clicked";
        }
    }

    /// <summary>The playback scene: FlightLogPlayback replays log.txt into its line.</summary>
    public static void BuildPlayback()
    {
        var go = Child("Playback", null);
        // The line renderer sits on the same object as the playback script.
        go.AddComponent<FlightLogPlayback>().playbackLineRenderer = go.AddComponent<LineRenderer>();
    }
}
