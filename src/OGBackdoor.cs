using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The debug menu: each manager registers its section (a title and its buttons); the engine draws it every frame.
/// </summary>
public class OGBackdoor : Singleton<OGBackdoor> {

	private class Item {
		public string label;
		public Action action;
		public bool isTitle;
	}

	private List<Item> m_items = new List<Item>();

	public string Status { get; set; }

	public void AddTitle(string title) {
		m_items.Add(new Item { label = title, isTitle = true });
	}

	public void AddButton(string label, Action action) {
		m_items.Add(new Item { label = label, action = action });
	}

	public void AddSpacing() {
		m_items.Add(new Item());
	}

	void OnGUI() {
		GUILayout.Label("Status: " + Status);
		foreach (Item item in m_items.ToArray()) {
			if (item.isTitle) {
				GUILayout.Label(item.label);
			} else if (item.label == null) {
				GUILayout.Space(10);
			} else if (GUILayout.Button(item.label)) {
				item.action();
			}
		}
	}
}
