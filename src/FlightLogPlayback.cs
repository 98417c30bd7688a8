/*
 * Reads log.txt once on the first Update. Every logFrequency seconds it feeds the next logged
 * position to a LineRenderer, so the recorded path grows point by point.
 */
using UnityEngine;
using System.IO;

public class FlightLogPlayback : MonoBehaviour {
	public float logFrequency = 1f;
	private float updateTime;
	private StreamReader reader;
	public LineRenderer playbackLineRenderer;
	private int playbackCount;
	private int currentLine;
	private string[] playbackLines;

	private void Start () {

	}

	private void Update () {
		if (reader == null) {
			reader = new StreamReader("log.txt");
			playbackLines = reader.ReadToEnd().Split(';');
			reader.Close();
			// The trailing ';' leaves an empty last piece: "a;b;" splits into three pieces, giving
			// 2 entries.
			playbackCount = playbackLines.Length - 1;
			
			playbackLineRenderer.SetVertexCount (playbackCount);
		}
		
		updateTime += Time.deltaTime;
		if (updateTime >= logFrequency && currentLine < playbackCount) {
			var line = playbackLines[currentLine];
			var logParts = line.Split(',');
			var position = new Vector3(float.Parse(logParts[0]), float.Parse(logParts[1]), float.Parse(logParts[2]));
			var rotation = new Vector3(float.Parse(logParts[3]), float.Parse(logParts[4]), float.Parse(logParts[5]));
			
			// Unreached vertices are parked on the newest point, so the line ends there and not at
			// the origin.
			for (int i = currentLine; i < playbackCount; i++) {
				playbackLineRenderer.SetPosition (i, position);
			}
			
			updateTime = 0f;
			currentLine++;
		}
	}
}
