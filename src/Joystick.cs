/*
 * Turns touches inside a screen rectangle into a stick value in position, with a GUITexture as the
 * knob. Start converts the object's fractional screen position to pixels and caches the rest
 * rectangle, centre and knob bounds. Update latches a finger that lands in touchZone, drags the
 * knob within the bounds when move is set, then derives position from the knob's offset from
 * centre, applying deadZone and optional normalization. ResetJoystick restores the knob and
 * releases the latch when there are no touches or the latched one ends.
 */
using UnityEngine;

public class Joystick : MonoBehaviour {
	public bool					move;
	private Rect				touchZone;
	public bool					normalize;
	public Vector2 				position;
	[HideInInspector]public bool				isFingerUp;
	/// <summary>
	/// -1 means no finger is latched; IsFingerDown reads this.
	/// </summary>
	private int					lastFingerId	=	-1;
	private Vector2				fingerDownPos;
	private GUITexture			gui;
	private Rect				defaultRect;
	private Boundary			guiBoundary		=	new Boundary();
	private Vector2				guiTouchOffset;
	private Vector2				guiCenter;
	
	private void 	Start(){
		gui				=	GetComponent<GUITexture>();
		defaultRect		=	gui.pixelInset;
		// The transform position is read as a fraction of the screen and turned into pixels, then
		// zeroed so only pixelInset places the texture.
		defaultRect.x	+=	transform.position.x * Screen.width;
		defaultRect.y	+=	transform.position.y * Screen.height;
		transform.position = Vector3.zero;
		
		if(gui.texture)
			touchZone		=	defaultRect;
		
		if(move){
			guiTouchOffset.x		= defaultRect.width * 0.5f;
			guiTouchOffset.y		= defaultRect.height * 0.5f;
			
			guiCenter.x				= defaultRect.x + guiTouchOffset.x;
			guiCenter.y				= defaultRect.y + guiTouchOffset.y;
			
			// The knob may move half a width either side of rest but only half a height downward;
			// for x = 100 and width 80 it spans 60..140.
			guiBoundary.min.x		= defaultRect.x - guiTouchOffset.x;
			guiBoundary.max.x		= defaultRect.x + guiTouchOffset.x;
			guiBoundary.min.y		= defaultRect.y - guiTouchOffset.y;
			guiBoundary.max.y		= defaultRect.y;
		}
	}
	
	private void	ResetJoystick(){
		gui.pixelInset	=	defaultRect;
		lastFingerId	=	-1;
		position		=	Vector2.zero;
		fingerDownPos	=	Vector2.zero;
		Color color = gui.color;
		// Alpha is 0.3 when idle and 0.85 while a finger is held.
		color[3] = .3f;
		gui.color = color;
	}
	
	public Vector2 deadZone = Vector2.zero;
	
	void	SetNewPosition (Vector2 pos){
		
		// Centres touchZone on pos, then rebuilds rest geometry from transform.position, which
		// Start zeroed.
		defaultRect.x = pos.x - guiTouchOffset.x;
		defaultRect.y = pos.y - guiTouchOffset.y;
		
		touchZone = defaultRect;
		
		defaultRect.x	=	transform.position.x * Screen.width;
		defaultRect.y	=	transform.position.y * Screen.height;
		
		guiTouchOffset.x		= defaultRect.width * 0.5f;
		guiTouchOffset.y		= defaultRect.height * 0.5f;
		
		guiCenter.x				= defaultRect.x + guiTouchOffset.x;
		guiCenter.y				= defaultRect.y + guiTouchOffset.y;
		
		guiBoundary.min.x		= defaultRect.x - guiTouchOffset.x;
		guiBoundary.max.x		= defaultRect.x + guiTouchOffset.x;
		guiBoundary.min.y		= defaultRect.y - guiTouchOffset.y;
		guiBoundary.max.y		= defaultRect.y;
	}
	
	
	public bool IsFingerDown(){
		return (lastFingerId != -1);
	}
	
	void	LatchedFinger(int fingerId){
		if(lastFingerId == fingerId)
			ResetJoystick();
	}
	
	private void Update(){
		int		count		=	Input.touchCount;
		// True only during the frame a touch inside touchZone ends.
		isFingerUp = false;
		if(count == 0)
			ResetJoystick();
		else
		{
			for(int i = 0; i < count; i++)
			{
				Touch	touch	=	Input.GetTouch(i);
				Vector2	guiTouchPos	=	touch.position - guiTouchOffset;
				
				bool	shouldLatchFinger	=	false;
				if(touchZone.Contains(touch.position))
				{
					shouldLatchFinger	=	true;
					if (touch.phase == TouchPhase.Ended)
					{
						isFingerUp = true;
					}
				}
				
				// Latch the finger if this is a new touch
				if (shouldLatchFinger){
					// A different finger entering the zone takes over the latch.
					if (lastFingerId == -1 || lastFingerId != touch.fingerId)
					{
						
						Color color = gui.color;
						color[3] = .85f;
						gui.color = color;
						
						lastFingerId	=	touch.fingerId;
						fingerDownPos	=	touch.position;
					}
				}
				
				
				if(lastFingerId == touch.fingerId)
				{
					position.x	= Mathf.Clamp((touch.position.x - fingerDownPos.x) / (touchZone.width / 2), -1, 1);
					position.y	= Mathf.Clamp((touch.position.y - fingerDownPos.y) / (touchZone.height / 2), -1, 1);
					
					if(move)
						{							
							gui.pixelInset	=	new Rect(	Mathf.Clamp(guiTouchPos.x, guiBoundary.min.x, guiBoundary.max.x), 
														 Mathf.Clamp(guiTouchPos.y, guiBoundary.min.y, guiBoundary.max.y),										
															gui.pixelInset.width, gui.pixelInset.height);
						}
					
					
					if(touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
				   	{
						ResetJoystick();
					}
				}
				
			}
		}	
		
		// The knob's offset from centre in half-sizes: x runs -1..1, and y runs -1..0 because the
		// bounds stop at rest; after a reset both are 0.
		position.x	= (gui.pixelInset.x  + guiTouchOffset.x - guiCenter.x) / guiTouchOffset.x;
		position.y	= (gui.pixelInset.y + guiTouchOffset.y - guiCenter.y) / guiTouchOffset.y;
			
		float	absoluteX	=	Mathf.Abs(position.x);
		float	absoluteY	=	Mathf.Abs(position.y);
		
		// Example: deadZone.x 0.2 and x 0.6 with normalize give (0.6 − 0.2) / 0.8 = 0.5.
		if(absoluteX < deadZone.x)
		{
			position.x		=	0;
		}
		else
		if(normalize)
			position.x		=	Mathf.Sign(position.x) * (absoluteX - deadZone.x) / (1 - deadZone.x);
		
		
		if(absoluteY < deadZone.y)
			position.y		=	0;
		else
		if(normalize)
			position.y		= Mathf.Sign(position.y) * (absoluteY - deadZone.y) / (1 - deadZone.y);
	}
	
	/// <summary>
	/// Pixel limits for the knob's pixelInset corner.
	/// </summary>
	private class Boundary{
		public Vector2		min	=	Vector2.zero;
		public Vector2		max	=	Vector2.zero;
	}
}
