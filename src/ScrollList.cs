using UnityEngine;

/// <summary>
/// Shows optionsText through a fixed set of option slots; scrollOffset picks which text fills the
/// first slot.
/// </summary>
public class ScrollList : MonoBehaviour {
	public UIPanel panel;
	public ScrollListOption[] options;
	public string[] optionsText;

	public GameObject highlightSprite;
	public GameObject selectionSprite;

	public int currentSelection;
	// Index of the first visible option in panel.
	public int scrollOffset;

	void Start() {
	}

	void Update() {
		// Display the options from top to bottom.
		for (int i = 0; i < options.Length; ++i) {
			int optionIndex = i + scrollOffset;
			if (optionIndex < optionsText.Length) {
				options[i].label.text = string.Format("{0}. {1}", optionIndex + 1, optionsText[optionIndex]);
			} else {
				options[i].label.text = string.Empty;
			}
		}

		// Display selection if currently selected option is visible.
		if (currentSelection >= scrollOffset && currentSelection < scrollOffset + options.Length) {
			selectionSprite.SetActive(true);
			selectionSprite.transform.position = options[currentSelection - scrollOffset].transform.position;
		} else {
			selectionSprite.SetActive(false);
		}
		panel.Refresh();
	}

	public void SetTexts(string[] texts) {
		// Copies the array, so later changes to the caller's array do not reach the list.
		optionsText = new string[texts.Length];
		texts.CopyTo(optionsText, 0);
	}

	public void OnHoverOption(ScrollListOption option, bool over) {
		// An empty label marks a slot past the end of the texts, so it takes no highlight.
		if (over && option.label.text != string.Empty) {
			highlightSprite.SetActive(true);
			highlightSprite.transform.position = option.transform.position;
		} else {
			highlightSprite.SetActive(false);
		}
	}

	public void OnClickOption(ScrollListOption option) {
		// Update 'selection' var.
		if (option.label.text != string.Empty) {
			// Slot index plus scroll offset gives the text index, e.g. slot 2 at offset 5 selects
			// text 7.
			currentSelection = scrollOffset + option.index;
		}
	}

	public void OnScroll(float delta) {
		// Scroll up and down by one at a time as the mouse wheel is scrolling.
		int increment = delta < 0.0f ? 1 : -1;
		// Offset stays between 0 and texts minus slots: 10 texts in 4 slots give 0 to 6; fewer
		// texts than slots pin it at 0.
		scrollOffset = Mathf.Clamp(scrollOffset + increment, 0,
			Mathf.Max(options.Length, optionsText.Length) - options.Length);
	}
}
