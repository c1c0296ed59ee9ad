/*
 * Static helpers for tapping 3D objects, to be called each frame. On a press in the current frame
 * they skip input over the UI and raycast from a camera looked up by name. They invoke the
 * callback when the hit matches the wanted collider. The two overloads differ only in whether the
 * callback receives the hit point and object.
 */
using UnityEngine;

public class TouchEventManager
{
	public delegate void OnTouched();

	public delegate void OnTouchedPosAndGameObject( Vector3 position, GameObject go );


	//Collider체크가 필요없을때 touchEvent
	public static void TouchObjectEvent( string CameraName, Collider collider, OnTouched touchEvent, LayerMask layerMask, LayerMask ignoreLayer )
	{
		if( UICamera.isOverUI )
		{
			return;
		}

		if( Input.GetMouseButtonDown( 0 ) || Input.GetButtonDown( "Fire1" ) )
		{
			// The ray starts from this fixed point unless a touch is active, in which case the
			// first touch's position is used.
			Vector3 screenPos = new Vector3( 9999f, 9999f, 9999f );

			if( Input.touchCount > 0 )
			{
				Touch touch = Input.touches[ 0 ];
				screenPos = touch.position;
			}
            if (UICamera.Raycast(screenPos)) return;
		
			GameObject camObject = GameObject.Find( CameraName );
			Camera cam = camObject != null ? camObject.camera : null;

			if( cam == null )
			{
				Constants.LogError( "CameraIndex Error" );
				return;
			}

			var ray = cam.ScreenPointToRay( screenPos );
			RaycastHit hit;

			// ignoreLayer is used as a layer number: its value is shifted into the mask so
			// colliders on that layer can block the ray, and a hit on that layer ends the call
			// without a callback. A null collider accepts any other hit.
			if( Physics.Raycast( ray, out hit, Mathf.Infinity, layerMask | ( 1 << (int)ignoreLayer ) ) )
			{
				if( hit.collider.gameObject.layer == (int)ignoreLayer )
					return;

				if( collider == null || hit.collider == collider )
				{
					touchEvent();
					return;
				}
			}
		}
	}

	//Collider체크가 필요없을때 touchEvent
	public static void TouchObjectEvent( string CameraName, Collider collider, OnTouchedPosAndGameObject touchEvent, LayerMask layerMask, LayerMask ignoreLayer )
	{
		if( UICamera.isOverUI )
		{
			return;
		}

		if( Input.GetMouseButtonDown( 0 ) || Input.GetButtonDown( "Fire1" ) )
		{
			Vector3 screenPos = new Vector3( 9999f, 9999f, 9999f );

			if( Input.touchCount > 0 )
			{
				Touch touch = Input.touches[ 0 ];
				screenPos = touch.position;
			}
            if (UICamera.Raycast(screenPos)) return;
		
			GameObject camObject = GameObject.Find( CameraName );
			Camera cam = camObject != null ? camObject.camera : null;

			if( cam == null )
			{
				Constants.LogError( "CameraIndex Error" );
				return;
			}

			var ray = cam.ScreenPointToRay( screenPos );
			RaycastHit hit;

			if( Physics.Raycast( ray, out hit, Mathf.Infinity, layerMask | ( 1 << (int)ignoreLayer ) ) )
			{
				if( hit.collider.gameObject.layer == (int)ignoreLayer )
					return;

				if( collider == null || hit.collider == collider )
				{
					touchEvent( hit.point, hit.collider.gameObject );
					return;
				}
			}
		}
	}
}
