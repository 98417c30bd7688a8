/*
 * Shows the selected plane's speed and altitudes as whole numbers and its throttle on a slider,
 * and blanks the labels when no plane is selected.
 */
using UnityEngine;

public class FlightUI : MonoBehaviour {
	public UILabel speedLabel;
	public UILabel altSeaLabel;
	public UILabel altGroundLabel;
	public UISlider throttleSlider;
	public UISprite throttleSprite;
	
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		var controller = AirTrafficController.Instance.currentController;
		if (controller != null) {
			// FloorToInt rounds down: 12.9 shows as 12 and -0.4 as -1.
			speedLabel.text = string.Format (@"{0}", Mathf.FloorToInt(controller.velocity.magnitude));
			altSeaLabel.text = string.Format (@"{0}", Mathf.FloorToInt (controller.altitudeSea));
			altGroundLabel.text = string.Format (@"{0}", Mathf.FloorToInt (controller.altitudeGround));
			
			// The slider shows only the size of the throttle; the sprite turns red for reverse
			// thrust.
			throttleSlider.value = Mathf.Abs(controller.currentThrottle);
			throttleSprite.color = controller.currentThrottle >= 0f ? Color.white : Color.red;
		} else {
			speedLabel.text = string.Empty;
			altSeaLabel.text = string.Empty;
			altGroundLabel.text = string.Empty;
		}
	}
}
