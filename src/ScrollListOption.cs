using UnityEngine;

public class ScrollListOption : MonoBehaviour {
	// Prefab variables to be set in editor.
	public ScrollList list;
	/// <summary>
	/// Slot position from the top of the list, counted from 0.
	/// </summary>
	public int index;
	public UILabel label;

	// Component event handlers.
	void OnHover(bool over) {
		list.OnHoverOption(this, over);
	}

	void OnScroll(float delta) {
		list.OnScroll(delta);
	}

	void OnClick() {
		list.OnClickOption(this);
	}
}
