using UnityEngine;

/// <summary>
/// Base of every OG manager: Instance finds the live component, or creates a GameObject that holds it.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour {

	private static T m_instance;

	public static T Instance {
		get {
			if (m_instance == null) {
				m_instance = (T)FindObjectOfType(typeof(T));
				if (m_instance == null) {
					GameObject obj = new GameObject(typeof(T).Name);
					m_instance = obj.AddComponent<T>();
				}
			}
			return m_instance;
		}
	}
}
