/*
 * Places a transform relative to the camera view or to another renderer. OGPositioningMgr holds
 * one serialized OGPositioningType, chosen through m_positioningTypeEnum. Its instance methods
 * cast that object to OGAnchor or OGPercentageSpread and pass its fields to static helpers. The
 * anchor helpers read world-space screen edges and renderer extents from OGResolutionMgr and write
 * x first, then y, each time keeping z. SetSpread rescales local x by the screen's aspect ratio.
 */
using UnityEngine;

public enum OGAnchorX
{
	Left=0,
	Right=1,
	Center=2,
}

public enum OGAnchorY
{
	Top,
	Bottom,
	Center
}

public enum OGPositioningTypeEnum
{
	PercentageSpread,
	Anchor
}

[System.Serializable]
public class OGPositioningType  {
	
	public OGPositioningType(){
	}
}

[System.Serializable]
public class OGAnchor : OGPositioningType{
	
	public OGAnchorX m_anchorX =  OGAnchorX.Center;
	public OGAnchorY m_anchorY =  OGAnchorY.Center;
	
	/// <summary>
	/// Added in world units after the edge and extent corrections.
	/// </summary>
	public Vector2 m_offset;
	
	/// <summary>
	/// Used only when the object has a Renderer; the reference needs one too.
	/// </summary>
	public Transform m_referenceTransform;
	
	public OGAnchor() : base(){
	}
}

[System.Serializable]
public class OGPercentageSpread : OGPositioningType{
	
	/// <summary>
	/// Fractions of the camera's pixel size: 0.5 and 0.5 mark the screen centre, and 0 and 0 the
	/// bottom-left corner.
	/// </summary>
	public float m_xPercentage = 0.5f;
	public float m_yPercentage = 0.5f;
	
	public OGPercentageSpread() : base(){
	}
}


[ExecuteInEditMode]
public class OGPositioningMgr : MonoBehaviour{
	
	/// <summary>
	/// The instance methods cast m_positioningType without checking this field, so the two must
	/// agree.
	/// </summary>
	public OGPositioningTypeEnum m_positioningTypeEnum;
	[HideInInspector]
	[SerializeReference]
	public OGPositioningType m_positioningType;
	
	public OGPositioningMgr (){
	}
	
	public void SetAnchor ()	{
		
		// Any subclass other than OGAnchor makes this cast throw InvalidCastException. Without a
		// Renderer there are no extents to measure, so the pivot itself is placed.
		OGAnchor anchorType = (OGAnchor)m_positioningType;
		
		if(gameObject.GetComponent<Renderer>() == null){
			SetAnchorNoSprite(transform,anchorType.m_anchorX,anchorType.m_anchorY,anchorType.m_offset.x,anchorType.m_offset.y);
		}else{
			
			if(anchorType.m_referenceTransform){
				SetAnchor(transform,anchorType.m_anchorX,anchorType.m_anchorY,anchorType.m_offset.x,anchorType.m_offset.y,anchorType.m_referenceTransform);
			}else{
				SetAnchor(transform,anchorType.m_anchorX,anchorType.m_anchorY,anchorType.m_offset.x,anchorType.m_offset.y);
			}
			
		}
	}
	
	/// <summary>
	/// Puts the pivot on a screen edge or the centre, plus the offset: with the left edge at world
	/// x -5 and xPos 0.2, x becomes -4.8.
	/// </summary>
	public static void SetAnchorNoSprite(Transform objectTransform,OGAnchorX anchorX, OGAnchorY anchorY, float xPos, float yPos)
	{
		if(anchorX == OGAnchorX.Center) {
			
			objectTransform.position = new Vector3(Singleton<OGResolutionMgr>.Instance.GetCenter().x + xPos , objectTransform.position.y , objectTransform.position.z);
			
		} else if (anchorX == OGAnchorX.Left) {
			
			objectTransform.position = new Vector3(Singleton<OGResolutionMgr>.Instance.GetLeft() + xPos , objectTransform.position.y , objectTransform.position.z);
			
			
		} else if (anchorX == OGAnchorX.Right) {
			
			objectTransform.position = new Vector3(Singleton<OGResolutionMgr>.Instance.GetRight() + xPos , objectTransform.position.y , objectTransform.position.z);
			
		}
		
		if(anchorY == OGAnchorY.Center) {
			
			objectTransform.position = new Vector3(objectTransform.position.x , Singleton<OGResolutionMgr>.Instance.GetCenter().y + yPos , objectTransform.position.z);
		} else if (anchorY == OGAnchorY.Top) {
			
			objectTransform.position = new Vector3(objectTransform.position.x , Singleton<OGResolutionMgr>.Instance.GetTop() + yPos , objectTransform.position.z);
			
		} else if (anchorY == OGAnchorY.Bottom) {
			
			objectTransform.position = new Vector3(objectTransform.position.x , Singleton<OGResolutionMgr>.Instance.GetBottom() + yPos , objectTransform.position.z);
			
		}
		
	}
	
	/// <summary>
	/// Adds or subtracts the renderer's half size so the sprite's edge, not its pivot, meets the
	/// screen edge. With the left edge at -5, extents.x 0.5 and xPos 0.2, x is -4.3; with the right
	/// edge at 5, x is 4.7. Centre anchors ignore extents.
	/// </summary>
	public static void SetAnchor(Transform objectTransform,OGAnchorX anchorX, OGAnchorY anchorY, float xPos, float yPos)
	{
		if(anchorX == OGAnchorX.Center) {
			
			objectTransform.position = new Vector3(Singleton<OGResolutionMgr>.Instance.GetCenter().x + xPos , objectTransform.position.y , objectTransform.position.z);
			
		} else if (anchorX == OGAnchorX.Left) {
		
			objectTransform.position = new Vector3(Singleton<OGResolutionMgr>.Instance.GetLeft() + xPos + Singleton<OGResolutionMgr>.Instance.GetSpriteExtents(objectTransform).x, objectTransform.position.y , objectTransform.position.z);
			
			
		} else if (anchorX == OGAnchorX.Right) {
			
			objectTransform.position = new Vector3(Singleton<OGResolutionMgr>.Instance.GetRight() + xPos - Singleton<OGResolutionMgr>.Instance.GetSpriteExtents(objectTransform).x, objectTransform.position.y , objectTransform.position.z);
			
		}
		
		if(anchorY == OGAnchorY.Center) {
			
			objectTransform.position = new Vector3(objectTransform.position.x , Singleton<OGResolutionMgr>.Instance.GetCenter().y + yPos , objectTransform.position.z);
		} else if (anchorY == OGAnchorY.Top) {
			
			objectTransform.position = new Vector3(objectTransform.position.x , Singleton<OGResolutionMgr>.Instance.GetTop() + yPos - Singleton<OGResolutionMgr>.Instance.GetSpriteExtents(objectTransform).y, objectTransform.position.z);
			
		} else if (anchorY == OGAnchorY.Bottom) {
			
			objectTransform.position = new Vector3(objectTransform.position.x , Singleton<OGResolutionMgr>.Instance.GetBottom() + yPos + Singleton<OGResolutionMgr>.Instance.GetSpriteExtents(objectTransform).y , objectTransform.position.z);
			
		}
		
	}
	
	/// <summary>
	/// Aligns inner edges using the reference's pivot plus its extents, so the result matches the
	/// reference's bounds only when those are centred on its pivot. For Right, a reference at x 2
	/// with extents 1, an object with extents 0.5 and xPos 0 give 2 + 1 - 0.5 = 2.5, which puts
	/// both right edges at 3.
	/// </summary>
	public static void SetAnchor(Transform objectTransform,OGAnchorX anchorX, OGAnchorY anchorY, float xPos, float yPos, Transform referenceTransform)
	{
		if(anchorX == OGAnchorX.Center) {
			
			objectTransform.position = new Vector3(referenceTransform.position.x + xPos , objectTransform.position.y , objectTransform.position.z);
			
		} else if (anchorX == OGAnchorX.Left) {
		
			objectTransform.position = new Vector3(referenceTransform.position.x - Singleton<OGResolutionMgr>.Instance.GetSpriteExtents(referenceTransform).x + xPos + Singleton<OGResolutionMgr>.Instance.GetSpriteExtents(objectTransform).x, objectTransform.position.y , objectTransform.position.z);
			
			
		} else if (anchorX == OGAnchorX.Right) {
			
			objectTransform.position = new Vector3(referenceTransform.position.x + Singleton<OGResolutionMgr>.Instance.GetSpriteExtents(referenceTransform).x + xPos - Singleton<OGResolutionMgr>.Instance.GetSpriteExtents(objectTransform).x, objectTransform.position.y , objectTransform.position.z);
			
		}
		
		if(anchorY == OGAnchorY.Center) {
			
			objectTransform.position = new Vector3(objectTransform.position.x , referenceTransform.position.y + yPos , objectTransform.position.z);
		} else if (anchorY == OGAnchorY.Top) {
			
			// The reference's top edge minus the object's half height lines the two tops up.
			objectTransform.position = new Vector3(objectTransform.position.x , referenceTransform.position.y + Singleton<OGResolutionMgr>.Instance.GetSpriteExtents(referenceTransform).y + yPos  - Singleton<OGResolutionMgr>.Instance.GetSpriteExtents(objectTransform).y, objectTransform.position.z);
			
		} else if (anchorY == OGAnchorY.Bottom) {
			
			objectTransform.position = new Vector3(objectTransform.position.x , referenceTransform.position.y - Singleton<OGResolutionMgr>.Instance.GetSpriteExtents(referenceTransform).y + yPos + Singleton<OGResolutionMgr>.Instance.GetSpriteExtents(objectTransform).y , objectTransform.position.z);
			
		}
		
	}
	

	
	public void SetPercentageSpread ()
	{
		
		// The cast throws unless m_positioningType holds an OGPercentageSpread.
		OGPercentageSpread percentSpreadType = (OGPercentageSpread) m_positioningType;
		SetPercentageSpread(transform,percentSpreadType.m_xPercentage,percentSpreadType.m_yPercentage);
		
	}
	
	public static void SetPercentageSpread (Transform objectTransform,float xPercentage,float yPercentage)
	{
		// On a 1080x1920 view, fractions of 0.5 and 0.5 give pixel (540, 960). The conversion uses
		// Camera.main, and the result's z is replaced with 0.
		Vector3 temp = Camera.main.ScreenToWorldPoint(new Vector3(Singleton<OGResolutionMgr>.Instance.GetScreenWidth() * xPercentage,Singleton<OGResolutionMgr>.Instance.GetScreenHeight() * yPercentage , 0));
		
		objectTransform.position = new Vector3(temp.x,temp.y,0);
	}
	
	/// <summary>
	/// Any orientation other than the two portrait values takes the landscape branch. Each call
	/// multiplies the current local x again, so the scaling compounds across calls.
	/// </summary>
	public static void SetSpread (Transform objectTransform)
	{
		
		if(Screen.orientation == ScreenOrientation.Portrait || Screen.orientation == ScreenOrientation.PortraitUpsideDown){
			//Portrait
			float ratioHeightWidth =  Singleton<OGResolutionMgr>.Instance.GetScreenHeight() /  Singleton<OGResolutionMgr>.Instance.GetScreenWidth();
			
			// A 1080x1920 portrait view gives 1.78, which leaves x alone. A 640x960 view gives
			// 1.5, which scales x by 1.18, and a 768x1024 view gives 1.33, which scales x by 1.33.
			if(ratioHeightWidth >= 1.7f){
				//Do Nothing
			}else if(ratioHeightWidth >= 1.5f){
				objectTransform.localPosition = new Vector3(objectTransform.localPosition.x * 1.18f,objectTransform.localPosition.y,objectTransform.localPosition.z);
			}else{
				objectTransform.localPosition = new Vector3(objectTransform.localPosition.x * 1.33f,objectTransform.localPosition.y,objectTransform.localPosition.z);
			}
			
		}else{
			//Landscape
			float ratioHeightWidth =  Singleton<OGResolutionMgr>.Instance.GetScreenWidth() /  Singleton<OGResolutionMgr>.Instance.GetScreenHeight();
			
			// Here the ratio is width over height, and x shrinks by 0.84 or 0.75 in the same
			// bands; two calls in the 1.5 band give 0.84 × 0.84 ≈ 0.71.
			if(ratioHeightWidth >= 1.7f){
				//Do Nothing
			}else if(ratioHeightWidth >= 1.5f){
				objectTransform.localPosition = new Vector3(objectTransform.localPosition.x * 0.84f,objectTransform.localPosition.y,objectTransform.localPosition.z);
			}else{
				
				objectTransform.localPosition = new Vector3(objectTransform.localPosition.x * 0.75f,objectTransform.localPosition.y,objectTransform.localPosition.z);
			}
			
		}
		
	}
	
	
	
}
