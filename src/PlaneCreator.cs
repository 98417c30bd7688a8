/*
 * Builds aircraft GameObjects from parsed JSON plane configs. CreatePlane instantiates the plane
 * prefab and calls CreateChildren, which walks the node's keys and dispatches on key substrings to
 * part builders. Each builder places a prefab through CreateCommon, registers it with the root
 * controller, sets its shape and recurses into its own node, so parts nest like the JSON does.
 * Afterwards CreatePlane builds the role lists, positions the plane, reads handling values and
 * spawns any attachments.
 */
using UnityEngine;
using SimpleJSON;
using System.Collections.Generic;

public class PlaneCreator : Singleton<PlaneCreator> {

    public GameObject planePrefab;
    public GameObject wingNoAileronPrefab;
    public GameObject wingAileronPrefab;
    public GameObject fuselagePrefab;
    public GameObject fuselagePlanePrefab;
    public GameObject powerplantPrefab;
    public GameObject landingGearPrefab;
    public GameObject trailPrefab;

    private Dictionary<string, JSONNode> partsDict = new Dictionary<string, JSONNode>();

    // Use this for initialization
    void Start () {

    }


    /// <summary>
    /// Fills keys missing from node with the template's values and leaves keys already present
    /// unchanged.
    /// </summary>
    void CopyTemplate(ref JSONNode node, JSONNode template) {

        int count = template.Count;
        for (int i = 0; i < count; i++) {

            string key = template.AsObject.Key(i);

            if (node[key] == null) {
                node[key] = template[key];
            }

        }

    }

    /// <summary>
    /// Returns the assembled plane. Parts are built while the plane is at the origin and then the
    /// whole plane is moved, so their local offsets from JSON stay intact.
    /// </summary>
    public GameObject CreatePlane(JSONNode rootNode, string planeName, Vector3 position, Vector3 euler) {

        GameObject plane = Instantiate(planePrefab, new Vector3(0, 0, 0), Quaternion.Euler(0, 0, 0)) as GameObject;
        plane.name = planeName;
        PlaneController controller = plane.GetComponent<PlaneController>();

        // create rest of children
        CreateChildren(plane, plane, rootNode);
        // Must follow CreateChildren, since it reads the names and parts that CreateChildren
        // created.
        controller.SetupComponents();

        plane.transform.position = position;
        plane.transform.rotation = Quaternion.Euler(euler);

        controller.throttleSpeed = rootNode["throttleSpeed"].AsFloat;
        controller.yawSpeed = rootNode["yawSpeed"].AsFloat;
        controller.rollSpeed = rootNode["rollSpeed"].AsFloat;
        controller.pitchSpeed = rootNode["pitchSpeed"].AsFloat;
        controller.maxYaw = rootNode["maxYaw"].AsFloat;
        controller.maxPitch = rootNode["maxPitch"].AsFloat;
        controller.maxRoll = rootNode["maxRoll"].AsFloat;

        // attachments
        if (rootNode["attachments"] != null) {

            GameObject[] attachments = new GameObject[rootNode["attachments"].Count];
            for (int i = 0; i < attachments.Length; i++) {

                Attachment attachment = new Attachment();
                // ToString yields the quoted JSON form, so the quotes are stripped to get the
                // config name that PlaneLoader uses as a key.
                attachment.planeConfig = rootNode["attachments"][i]["config"].ToString().Replace("\"", string.Empty);
                attachment.position = new Vector3(rootNode["attachments"][i]["localPos"][0].AsFloat, rootNode["attachments"][i]["localPos"][1].AsFloat, rootNode["attachments"][i]["localPos"][2].AsFloat);
                attachment.rotation = Quaternion.Euler(new Vector3(rootNode["attachments"][i]["localRot"][0].AsFloat, rootNode["attachments"][i]["localRot"][1].AsFloat, rootNode["attachments"][i]["localRot"][2].AsFloat));

                controller.AddAttachment(attachment);
                // Spawning calls CreatePlane again for the carried craft, so attachments can nest.
                controller.SpawnAttachment(attachment);

            }

        }

        // Leaves the new plane and every carried craft out of edit mode.
        plane.GetComponent<PlaneController>().OnEdit(false);

        return plane;

    }

    /// <summary>
    /// Shared setup for every part: instantiates the prefab under its parent, applies localPos and
    /// localRot (Euler degrees), and reads cog, breakable and mass. The part is registered with the
    /// root plane's controller, not with its parent part.
    /// </summary>
    GameObject CreateCommon(GameObject plane, GameObject parent, JSONNode node, GameObject prefab) {

        GameObject go = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
        go.transform.parent = parent.transform;
        go.transform.localPosition = new Vector3(node["localPos"][0].AsFloat, node["localPos"][1].AsFloat, node["localPos"][2].AsFloat);
        go.transform.localRotation = Quaternion.Euler(new Vector3(node["localRot"][0].AsFloat, node["localRot"][1].AsFloat, node["localRot"][2].AsFloat));

        PlaneComponent component = go.GetComponent<PlaneComponent>();
        PlaneController controller = plane.GetComponent<PlaneController>();

        controller.AddComponent(component);

        component.centerOfGravity.localPosition = new Vector3(node["cog"][0].AsFloat, node["cog"][1].AsFloat, node["cog"][2].AsFloat);
        component.isBreakable = node["breakable"].AsBool;
        component.mass = node["mass"].AsFloat;

        component.OnEdit(false);

        return go;

    }

    /// <summary>
    /// Only keys containing a part word create children. Other keys such as "mass" or "localPos"
    /// are skipped, which lets one node hold both its own values and nested parts. The checks run
    /// in order, so a key matching several words goes to the first. The word and its trailing space
    /// are removed to form the name: "wing left aileron" gives "left aileron".
    /// </summary>
    void CreateChildren(GameObject plane, GameObject parent, JSONNode node) {

        int count = node.Count;
        for (int i = 0; i < count; i++) {

            if (node.AsObject.Key(i).Contains("fuselage")) {
                CreateFuselage(plane, parent, node[i], node.AsObject.Key(i).Replace("fuselage ", string.Empty));
            } else if (node.AsObject.Key(i).Contains("powerplant")) {
                CreatePowerplants(plane, parent, node[i], node.AsObject.Key(i).Replace("powerplant ", string.Empty));
            } else if (node.AsObject.Key(i).Contains("wing")) {
                CreateWings(plane, parent, node[i], node.AsObject.Key(i).Replace("wing ", string.Empty));
            } else if (node.AsObject.Key(i).Contains("landingGear")) {
                CreateLandingGear(plane, parent, node[i], node.AsObject.Key(i).Replace("landingGear ", string.Empty));
            }

        }

    }

    void CreateFuselage(GameObject plane, GameObject parent, JSONNode node, string name) {

        GameObject go = null;

        // "box" uses the flat-sided prefab with width, height and length; "cylinder" uses radius
        // and length.
        if (node["type"].ToString().Replace("\"", string.Empty) == "box") {

            go = CreateCommon(plane, parent, node, fuselagePlanePrefab);
            Fuselage fuselage = go.GetComponent<Fuselage>();
            fuselage.type = Fuselage.FuselageType.Box;
            fuselage.width = node["width"].AsFloat;
            fuselage.height = node["height"].AsFloat;
            fuselage.length = node["length"].AsFloat;
            fuselage.RebuildMesh();

        } else if (node["type"].ToString().Replace("\"", string.Empty) == "cylinder") {

            go = CreateCommon(plane, parent, node, fuselagePrefab);
            Fuselage fuselage = go.GetComponent<Fuselage>();
            fuselage.type = Fuselage.FuselageType.Cylinder;
            fuselage.radius = node["radius"].AsFloat;
            fuselage.length = node["length"].AsFloat;
            fuselage.RebuildMesh();

        }

        go.name = name;

        CreateChildren(plane, go, node);

    }

    void CreatePowerplants(GameObject plane, GameObject parent, JSONNode node, string name) {

        GameObject go = CreateCommon(plane, parent, node, powerplantPrefab);
        go.name = name;
        Powerplant powerplant = go.GetComponent<Powerplant>();
        powerplant.radius = node["radius"].AsFloat;
        powerplant.length = node["length"].AsFloat;
        powerplant.thrust = node["thrust"].AsInt;
        // Reverse thrust defaults to the forward thrust when the key is absent.
        powerplant.reverseThrust = node["reverseThrust"] != null ? node["reverseThrust"].AsInt : powerplant.thrust;
        powerplant.propSize = node["propSize"].AsFloat;
        powerplant.RebuildMesh();

        CreateChildren(plane, go, node);

    }

    void CreateWings(GameObject plane, GameObject parent, JSONNode node, string name) {

        // Every wing uses the aileron prefab; aileronSize sets the aileron's depth.
        GameObject go = CreateCommon(plane, parent, node, wingAileronPrefab);
        go.name = name;
        Wing wing = go.GetComponent<Wing>();
        wing.width = node["width"].AsFloat;
        wing.height = node["height"].AsFloat;
        wing.depth = node["depth"].AsFloat;
        wing.aileron.depth = node["aileronSize"].AsFloat;
        wing.RebuildMesh();

        CreateChildren(plane, go, node);

    }

    void CreateLandingGear(GameObject plane, GameObject parent, JSONNode node, string name) {

        GameObject go = CreateCommon(plane, parent, node, landingGearPrefab);
        go.name = name;
        LandingGear gear = go.GetComponent<LandingGear>();
        gear.height = node["height"].AsFloat;
        // The gear's own rigidbody is removed so the plane keeps a single body.
        Destroy(gear.rigidbody);
        gear.RebuildMesh();

        CreateChildren(plane, go, node);

    }

    /// <summary>
    /// Creates a trail object under parent for each entry in root. An entry with a "template" key
    /// first gets missing values copied from the named entry in partsDict.
    /// </summary>
    void CreateTrails(GameObject plane, GameObject parent, JSONNode root) {

        int count = root.Count;
        for (int i = 0; i < count; i++) {

            JSONNode node = root[i];

            if (root[i]["template"] != null) {

                JSONNode part = partsDict[root[i]["template"].Value.Replace("\"", string.Empty)];
                CopyTemplate(ref node, part);

            }

            GameObject go = Instantiate(trailPrefab) as GameObject;
            go.transform.parent = parent.transform;
            go.transform.localPosition = new Vector3(node["localPos"][0].AsFloat, node["localPos"][1].AsFloat, node["localPos"][2].AsFloat);
            go.transform.localRotation = Quaternion.Euler(new Vector3(node["localRot"][0].AsFloat, node["localRot"][1].AsFloat, node["localRot"][2].AsFloat));

        }

    }

}
