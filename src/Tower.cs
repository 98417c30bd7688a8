/*
 * Moves a beam up and down between two local heights at a fixed speed, reversing at each limit.
 */
using UnityEngine;

public class Tower : MonoBehaviour
{
    public GameObject movingBeam;
    public float movingBeamMaxY = 100.0f;
    public float movingBeamMinY = -100.0f;
    public float movingBeamSpeed = 10.0f;

    public int movingBeamDir = 1;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Update beam flipping up and down
        float limit = movingBeamDir == 1 ? movingBeamMaxY : movingBeamMinY;
        float absDiff = Mathf.Abs(limit - movingBeam.transform.localPosition.y);
        float speed = movingBeamSpeed * Time.deltaTime;
        // The step is capped at the remaining distance, so the beam lands exactly on the limit
        // rather than overshooting it.
        speed = speed > absDiff ? absDiff : speed;
        movingBeam.transform.localPosition += new Vector3(0.0f, movingBeamDir * speed, 0.0f);

        // The beam turns only once it reaches the limit, because of that cap.
        if (Mathf.Approximately(movingBeam.transform.localPosition.y, limit))
        {
            movingBeamDir = movingBeamDir == 1 ? -1 : 1;
        }
    }
}
