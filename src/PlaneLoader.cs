/*
 * Loads plane configs and spawn points and drives the spawn menu. Plane JSON files are read from
 * disk into configDict, keyed by file name without extension, and GetConfig serves them to
 * spawning code. Menu callbacks pass the selected config text and spawn point to the traffic
 * controller and map the wind slider onto the environment's wind speeds.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SimpleJSON;

public class PlaneLoader : Singleton<PlaneLoader> {

    public UIPanel rootPanel;
    public ScrollList list;
    public string[] planes;
    public UISlider windSlider;
    public UILabel windLabel;

    private bool isVisible = false;

    public SpawnPoint[] spawnPoints;
    public UIPopupList spawnpointList;
    public int selectedSpawnPoint = 0;

    public TextAsset spawnText;

    public TextAsset[] planeText;
    public Dictionary<string, string> configDict = new Dictionary<string, string>();

    public SpawnPoint SelectedSpawnPoint { get { return spawnPoints[selectedSpawnPoint]; } }

    // Use this for initialization
    void Start () {

        LoadPlanes();
        LoadSpawnPoints();
        // Showing before hiding lets the panel refresh once while it is active.
        Show();
        Hide();

        AirTrafficController.Instance.CreateLast();
        windSlider.value = 0.0f;

    }

    void LoadPlanes() {

        // Reads every file in the data/planes folder beside the application's data folder.
        string[] files = System.IO.Directory.GetFiles(Application.dataPath + "/../data/planes/");
        planes = new string[files.Length];

        for (int i = 0; i < files.Length; i++) {

            string s = System.IO.Path.GetFileName(files[i]);
            // The name is the file name without its extension, so "glider.json" becomes "glider".
            planes[i] = s.Substring(0, s.LastIndexOf('.'));

            System.IO.StreamReader sr = new System.IO.StreamReader(files[i]);
            string json = sr.ReadToEnd();
            configDict[planes[i]] = json;
            sr.Close();

        }

        list.SetTexts(planes);

    }

    void LoadSpawnPoints() {

        string jsonString = spawnText.text;
        JSONNode root = JSONNode.Parse(jsonString);

        int count = root.Count;
        spawnPoints = new SpawnPoint[count];
        for (int i = 0; i < count; i++) {

            SpawnPoint p = new SpawnPoint();
            p.position = new Vector3(root[i]["pos"][0].AsFloat, root[i]["pos"][1].AsFloat, root[i]["pos"][2].AsFloat);
            p.euler = new Vector3(root[i]["rot"][0].AsFloat, root[i]["rot"][1].AsFloat, root[i]["rot"][2].AsFloat);

            // Each top-level key is a spawn point's display name, and item order matches
            // spawnPoints indices.
            spawnpointList.items.Add(root.AsObject.Key(i));
            spawnPoints[i] = p;

        }

        spawnpointList.value = root.AsObject.Key(0);
        selectedSpawnPoint = 0;

    }

    public void Show() {

        rootPanel.gameObject.SetActive(true);
        rootPanel.Refresh();
        isVisible = true;

    }

    public void Hide() {

        rootPanel.gameObject.SetActive(false);
        isVisible = false;

    }

    public void ToggleVisibility() {

        if (isVisible) {
            Hide();
        } else {
            Show();
        }

    }

    public string GetSelection() {

        return planes[list.currentSelection];

    }

    void OnStartClicked() {

        SpawnPoint sp = SelectedSpawnPoint;
        string plane = GetSelection();
        // Passes the raw JSON text; parsing happens inside the traffic controller.
        AirTrafficController.Instance.Create(configDict[plane], plane, sp.position, sp.euler);
        Hide();

    }

    void OnClearClicked() {

        AirTrafficController.Instance.ClearExisting();

    }

    public void OnSpawnpointChanged() {

        selectedSpawnPoint = spawnpointList.items.FindIndex(s => s.Equals(spawnpointList.value));

    }

    public string GetConfig(string name) {

        if (configDict.ContainsKey(name)) {
            return configDict[name];
        }

        // An empty result is what SpawnAttachment checks for an unknown name.
        return string.Empty;

    }

    public void OnWindSliderChanged() {

        // Example: slider 0.5 gives min 20 and max 25, and the label shows the max rounded to a
        // whole number, "25".
        Environment.Instance.windMinSpeed = windSlider.value * 40.0f;
        Environment.Instance.windMaxSpeed = windSlider.value * 50.0f;
        windLabel.text = string.Format("{0:0}", Environment.Instance.windMaxSpeed);

    }

}
