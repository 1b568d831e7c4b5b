/*
 * Gives one touch API for devices and the editor. On a device it reads Input touches by index,
 * while in the editor mouse button 0 stands in for a single touch and the index is ignored. Screen
 * positions are turned into world positions through Camera.main. Sprite hit tests use a 2D
 * collider when one is present and the renderer bounds otherwise. Shake and orientation checks
 * read the accelerometer and the device orientation.
 */
using UnityEngine;

public class OGInputMgr : Singleton<OGInputMgr>
{
	public int GetTouchCount()
	{
		if(!Application.isEditor)
		{
			return Input.touchCount;
		}
		else
		{
			// Counts the mouse as one touch on the press frame, while it is held, and on the
			// release frame.
			if(Input.GetMouseButton(0) || Input.GetMouseButtonUp(0) || Input.GetMouseButtonDown(0))
			{
				return 1;
			}
			return 0;
		}
	}

	public bool IsTouch(int index = 0)
	{
		if(!Application.isEditor)
		{
			// Any phase except Canceled counts, including Ended on the lift frame.
			if(Input.touchCount > index)
			{
				if(Input.GetTouch(index).phase != TouchPhase.Canceled)
				{
					return true;
				}
			}
		}
		else
		{
			if(Input.GetMouseButton(0))
			{
				return true;
			}
		}
		return false;
	}

	public bool IsTouchDown(int index = 0)
	{
		if(!Application.isEditor)
		{
			if(Input.touchCount > index)
			{
				if(Input.touches[index].phase == TouchPhase.Began)
				{
					return true;
				}
			}
		}
		else
		{
			if(Input.GetMouseButtonDown(0))
			{
				return true;	
			}
		}
		return false;
	}

	public bool isTouchUp(int index = 0)
	{
		if(!Application.isEditor)
		{
			if(Input.touchCount > index)
			{
				if(Input.touches[index].phase == TouchPhase.Ended)
				{
					return true;	
				}
			}
		}
		else
		{
			if(Input.GetMouseButtonUp(0))
			{
				return true;
			}
		}
		return false;
	}


	public Vector3 GetTouchPos(int index = 0)
	{
		var pos = GetTouchScreenPos(index);
		// Passes 0 as the distance from the camera. When no matching touch exists, the screen
		// position is Vector2.zero, which maps to the world point of the screen's bottom-left
		// corner.
		return Camera.main.ScreenToWorldPoint(new Vector3(pos.x, pos.y, 0));
	}
	
	public Vector3 GetTouchDownPos(int index = 0)
	{
		var pos = GetTouchDownScreenPos(index);
		return Camera.main.ScreenToWorldPoint(new Vector3(pos.x, pos.y, 0));
	}
	
	public Vector3 GetTouchUpPos(int index = 0)
	{
		var pos = GetTouchUpScreenPos(index);
		return Camera.main.ScreenToWorldPoint(new Vector3(pos.x, pos.y, 0));
	}

	public Vector2 GetTouchScreenPos(int index = 0)
	{
		if(!Application.isEditor)
		{
			if(Input.touchCount > index)
			{
				return Input.GetTouch(index).position;
			}
		}
		else
		{
			if(Input.GetMouseButton(0) || Input.GetMouseButtonUp(0) || Input.GetMouseButtonDown(0))
			{
				return Input.mousePosition;
			}
		}
		return Vector2.zero;
	}

	public Vector2 GetTouchDownScreenPos(int index = 0)
	{
		if(!Application.isEditor)
		{
			if(Input.touchCount > index)
			{
				if(Input.GetTouch(index).phase == TouchPhase.Began)
				{
					return Input.GetTouch(index).position;
				}
			}
		}
		else
		{
			if(Input.GetMouseButtonDown(0))
			{
				return Input.mousePosition;
			}
		}
		return Vector2.zero;
	}

	public Vector2 GetTouchUpScreenPos(int index = 0)
	{
		if(!Application.isEditor)
		{
			if(Input.touchCount > index)
			{
				if(Input.GetTouch(index).phase == TouchPhase.Ended)
				{
					return Input.GetTouch(index).position;
				}
			}
		}
		else
		{
			if(Input.GetMouseButtonUp(0))
			{
				return Input.mousePosition;
			}
		}
		return Vector2.zero;
	}


	/// <summary>
	/// Inactive objects never count as touched; in the editor idx is dropped and the mouse position
	/// is used.
	/// </summary>
	public bool IsSpriteTouch(GameObject sprite, int idx = 0)
	{
		if(!sprite.activeInHierarchy)
		{
			return false;
		}

		if(!Application.isEditor)
		{
			if(IsSpriteHitAtPos(GetTouchPos(idx), sprite))
			{
				return true;
			}
		}
		else
		{
			if(IsSpriteHitAtPos(GetTouchPos(), sprite))
			{
				return true;	
			}
		}
		return false;
	}

	private bool IsSpriteHitAtPos(Vector3 pos, GameObject sprite)
	{
		if(sprite.GetComponent<Collider2D>() != null)
		{
			// A zero direction turns the ray into a point query that returns every collider under
			// the position; only a hit on the sprite's own object matches, not one on a child.
			var hitArray = Physics2D.RaycastAll(pos, Vector2.zero);
			foreach(var hitInfo in hitArray)
			{
				if(hitInfo && hitInfo.collider != null && hitInfo.collider.gameObject == sprite)
				{
					return true;
				}
			}
		}
		else
		{
			var bounds = sprite.GetComponent<Renderer>().bounds;
			// The point's z is replaced with the sprite's z so that camera depth cannot keep it
			// out of the bounds; an object without a Collider2D needs a Renderer.
			if(bounds.Contains(new Vector3(pos.x, pos.y, sprite.transform.position.z)))
			{
				return true;
			}
			return false;
		}
		return false;
	}

	public bool IsShaked()
	{
		var shakeValue = 5.0f;
		// Acceleration is in g, so a sqrMagnitude above 5 means more than about 2.24 g, well above
		// the roughly 1 g of a device at rest.
		if(Input.acceleration.sqrMagnitude > shakeValue)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// These compare the physical device orientation, not the screen orientation.
	/// </summary>
	public bool IsPortrait()
	{
		if(Input.deviceOrientation == DeviceOrientation.Portrait)
		{
			return true;
		}
		return false;
	}

	public bool IsPortraitUpsideDown()
	{
		if(Input.deviceOrientation == DeviceOrientation.PortraitUpsideDown)
		{
			return true;
		}
		return false;
	}

	public bool IsLandscapeLeft()
	{
		if(Input.deviceOrientation == DeviceOrientation.LandscapeLeft)
		{
			return true;
		}
		return false;
	}

	public bool IsLandscapeRight()
	{
		if(Input.deviceOrientation == DeviceOrientation.LandscapeRight)
		{
			return true;
		}
		return false;
	}

	public bool IsFaceUp()
	{
		if(Input.deviceOrientation == DeviceOrientation.FaceUp)
		{
			return true;
		}
		return false;
	}

	public bool IsFaceDown()
	{
		if(Input.deviceOrientation == DeviceOrientation.FaceDown)
		{
			return true;
		}
		return false;
	}
}
