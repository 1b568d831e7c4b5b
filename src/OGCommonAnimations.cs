/*
 * Shakes a GameObject for a set time by offsetting its x and y around its starting position each
 * frame, then puts it back.
 */
using System.Collections;
using UnityEngine;

public class OGCommonAnimations : Singleton<OGCommonAnimations>
{
	public void ShakeGameObject(GameObject gameObject, float magnitude, float duration)
	{
		StartCoroutine(Shake(gameObject, magnitude, duration));
	}

	private IEnumerator Shake(GameObject gameObject, float magnitude, float duration)
	{
		var elapsed = 0.0f;
		var originalObjPos = gameObject.transform.position;
		
		while (elapsed < duration)
		{
			elapsed += Time.deltaTime;
			var percentComplete = elapsed / duration;
			// Full strength for the first 75% of the time, then a linear fade: at 87.5% the damper
			// is 1 - 0.5 = 0.5, and at 100% it is 0.
			var damper = 1.0f - Mathf.Clamp(4.0f * percentComplete - 3.0f, 0.0f, 1.0f);
			
			// map value to [-1, 1]
			var x = Random.value * 2.0f - 1.0f;
			var y = Random.value * 2.0f - 1.0f;
			x *= magnitude * damper;
			y *= magnitude * damper;
			gameObject.transform.position = new Vector3(originalObjPos.x + x, originalObjPos.y + y, originalObjPos.z);
			
			yield return null;
		}
		
		gameObject.transform.position = originalObjPos;
	}
}
