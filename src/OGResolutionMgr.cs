/*
 * Converts the corners and centre of a camera's pixel view into world coordinates, and reads
 * renderer bounds for the positioning helpers. The parameterless methods use m_mainCamera, which
 * is taken from Camera.main in Awake and, in the editor outside play mode, on every Update. The
 * overloads use the camera passed in.
 */
using UnityEngine;

[ExecuteInEditMode]
public class OGResolutionMgr : Singleton<OGResolutionMgr> {
	
	[HideInInspector]
	public Camera m_mainCamera;
	
	public OGResolutionMgr (){
	}

	public void Awake(){
		Init ();
	}
	
	public void Init(){
		m_mainCamera = Camera.main;
	}
	
	public void SetResolutionCamera(Camera mainCamera){
		m_mainCamera = mainCamera;
	}
	
	public float GetScreenWidth(){
		return m_mainCamera.pixelWidth;
	}
	
	public float GetScreenWidth(Camera camera){
		return camera.pixelWidth;
	}
	
	public float GetScreenHeight(){
		return m_mainCamera.pixelHeight;
	}
	
	public float GetScreenHeight(Camera camera){
		return camera.pixelHeight;
	}
	
	/// <summary>
	/// Pixel (0, 0) is the bottom-left corner. With z = 0, these values are the view's world edges
	/// for an orthographic camera, while a perspective camera maps such points to its own position.
	/// </summary>
	public float GetLeft(){
		return m_mainCamera.ScreenToWorldPoint(new Vector3(0,0,0)).x;
	}
	
	public float GetLeft(Camera camera){
		return camera.ScreenToWorldPoint(new Vector3(0,0,0)).x;
	}
	
	public float GetRight(){
		return m_mainCamera.ScreenToWorldPoint(new Vector3(m_mainCamera.pixelWidth,0,0)).x;
	}
	
	public float GetRight(Camera camera){
		return camera.ScreenToWorldPoint(new Vector3(camera.pixelWidth,0,0)).x;
	}
	
	public float GetBottom(){
		return m_mainCamera.ScreenToWorldPoint(new Vector3(0,0,0)).y;
	}

	public float GetBottom(Camera camera){
		return camera.ScreenToWorldPoint(new Vector3(0,0,0)).y;
	}
	
	public float GetTop(){
		return m_mainCamera.ScreenToWorldPoint(new Vector3(0,m_mainCamera.pixelHeight,0)).y;
	}
	
	public float GetTop(Camera camera){
		return camera.ScreenToWorldPoint(new Vector3(0,camera.pixelHeight,0)).y;
	}
	
	public Vector2 GetCenter(){
		// pixelWidth is an integer, so halving truncates: a width of 1081 gives 540.
		return m_mainCamera.ScreenToWorldPoint(new Vector3(m_mainCamera.pixelWidth / 2,m_mainCamera.pixelHeight / 2,0));
	}
	
	public Vector2 GetCenter(Camera camera){
		return camera.ScreenToWorldPoint(new Vector3(camera.pixelWidth / 2,camera.pixelHeight / 2,0));
	}
	
	public Vector2 GetSize(){
		return m_mainCamera.ScreenToWorldPoint(new Vector3(m_mainCamera.pixelWidth,m_mainCamera.pixelHeight,0)) - m_mainCamera.ScreenToWorldPoint(new Vector3(0,0,0));
	}
	
	public Vector2 GetSize(Camera camera){
		return camera.ScreenToWorldPoint(new Vector3(camera.pixelWidth,camera.pixelHeight,0)) - camera.ScreenToWorldPoint(new Vector3(0,0,0));
	}
	
	/// <summary>
	/// Renderer bounds are a world-space, axis-aligned box, so the extents include rotation and
	/// scale. The transform must have a Renderer.
	/// </summary>
	public Vector2 GetSpriteExtents(Transform sprite){
		return sprite.GetComponent<Renderer>().bounds.extents;
	}
	
	public Vector2 GetSpriteCenter(Transform sprite){
		return sprite.GetComponent<Renderer>().bounds.center;
	}
	
	public Vector2 GetSpriteSize(Transform sprite){
		return sprite.GetComponent<Renderer>().bounds.size;
	}
	
	public void Update(){
	
		// Re-reading Camera.main every frame replaces any camera set through SetResolutionCamera.
		if(Application.isEditor && !Application.isPlaying){
			Init();
		}
	}
	

}
