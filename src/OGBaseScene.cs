/*
 * Base for scene scripts: SetViewActive toggles the canvas object and then runs the matching
 * enable or disable hook.
 */
using UnityEngine;

public abstract class OGBaseScene : MonoBehaviour
{
	public GameObject m_canvas;
	
	public virtual void Init()
	{
	}
	
	public void SetViewActive(bool active)
	{
		m_canvas.SetActive(active);
		if (active)
		{
			OnViewEnable();
		}
		else
		{
			OnViewDisable();
		}
	}
	
	protected virtual void OnViewDisable()
	{
	}
	
	protected virtual void OnViewEnable()
	{
	}
}
