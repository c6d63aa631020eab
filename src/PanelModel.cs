/*
 * Clones a panel prefab, and gives null instead of failing when the prefab is null.
 */
using UnityEngine;

public class PanelModel : Singleton<PanelModel> {
	public GameObject CreatePanel(GameObject iPrefab) {
		return iPrefab == null ? null : Instantiate(iPrefab);
	}
}
