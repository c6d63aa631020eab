// Stand-in for 2D Toolkit: sprites that keep their sprite name and size, and a clickable UI item.
using System;
using UnityEngine;

public class tk2dSprite : MonoBehaviour {
	public string spriteName { get; private set; }

	public void SetSprite(string newSpriteName) {
		spriteName = newSpriteName;
	}
}

public class tk2dSlicedSprite : MonoBehaviour {
	public Vector2 dimensions;
}

public class tk2dUIItem : MonoBehaviour {
	public event Action OnClick;

	// The host's tap: an inactive item takes no clicks.
	public void SimulateClick() {
		if (gameObject.activeSelf && OnClick != null) {
			OnClick();
		}
	}
}
