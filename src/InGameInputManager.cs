/*
 * Turns touches or device tilt into two control values, horizontalTilt and verticalTilt,
 * recomputed every frame. In touch mode the left half of the screen acts as a floating joystick
 * anchored where the touch began, and the right half acts as a fire area. The touched flags and
 * the clamped knob point are public, and GameManager reads them to draw the joystick. Tilt mode
 * reads the accelerometer instead and leaves the knob point at the start point.
 */
using UnityEngine;

public class InGameInputManager : MonoBehaviour
{
    public float horizontalTilt;
    public float verticalTilt;
    
    public bool screenJoystickTouched;
    public bool screenFireTouched;
    
    public Vector3 screenJoystickStartPoint = new Vector3 (0,0,0);
    public Vector3 screenJoystickLimitedPoint = new Vector3 (0,0,0);
    private float joystickSize = 0.1f;			// Determines the size of the box used to touch/release the joystick
    private float returnDamping =7.0f;				// How fast the joystick resets
    
    private float verticalAxis;
    private float horizontalAxis;

    private float screenWidth;
    private float screenHeight;
    private float xDiff;
    private float yDiff;

    /// <summary>
    /// When DPI is known, joystickSize becomes 0.3 inch as a fraction of screen height; e.g. 320
    /// dpi on a 1920-pixel-high screen gives 0.05, so full deflection needs a 96-pixel drag.
    /// </summary>
    private void Awake()
    {
        screenWidth = Screen.width;
        screenHeight = Screen.height;
        
        if (Screen.dpi > 0)
        {
            joystickSize = 0.3f * Screen.dpi / Screen.height;
        }
    }
    
    private void Update()
    {
        // These locals record whether any touch this frame is on each side, and the public flags
        // are cleared afterwards if not. Ended and Canceled phases are not handled, so lifting a
        // finger simply stops setting them.
        bool startedTouchingJoystick = false;
        bool startedTouchingFirePos = false;

        if (Input.touchCount > 0)
        {   
            foreach (Touch touch in Input.touches)
            {
                switch (touch.phase)
                {
                    case TouchPhase.Began:
                        bool joystickIsBeingTouched = IsPositionInJoystickSide(touch.position);
                        
                        if (joystickIsBeingTouched)
                        {    
                            // A second touch on the joystick side does not move the anchor,
                            // because this checks the flag left from the previous frame.
                            if (!screenJoystickTouched) // started
                            {
                                screenJoystickTouched = true;
                                startedTouchingJoystick = true;
                                screenJoystickStartPoint = touch.position;
                            }
                        }
                        else
                        {
                            startedTouchingFirePos = true;
                            screenFireTouched = true;
                        }
                       
                        break;
                    
                    case TouchPhase.Moved:
                        bool joystickIsBeingTouchedStill = IsPositionInJoystickSide(touch.position);
                        
                        if (joystickIsBeingTouchedStill)
                        {	
                            xDiff = touch.position.x - screenJoystickStartPoint.x;
                            yDiff = touch.position.y - screenJoystickStartPoint.y;
                            
                            // Both offsets are divided by screen height, so equal pixel drags give
                            // equal values on both axes.
                            verticalAxis = yDiff / screenHeight;
                            horizontalAxis = xDiff / screenHeight;

                            screenJoystickTouched = true;
                            startedTouchingJoystick = true;
                        }
                        else
                        {
                            startedTouchingFirePos = true;
                            screenFireTouched = true;
                        }
                        
                        break;
                    
                    case TouchPhase.Stationary:
                        bool joystickIsBeingTouchedStation = IsPositionInJoystickSide(touch.position);
                        
                        if (joystickIsBeingTouchedStation)
                        {			
                            screenJoystickTouched = true;
                            startedTouchingJoystick = true;
                            
                        }
                        else
                        {
                            startedTouchingFirePos = true;
                            screenFireTouched = true;
                        }
                        
                        break;
                }
            }
        }

        if (!startedTouchingJoystick)
        {
            screenJoystickTouched = false;
            // Without a joystick touch, the axes ease toward zero by a fraction of deltaTime times
            // 7 per frame instead of snapping.
            verticalAxis = Mathf.Lerp(verticalAxis, 0, Time.deltaTime * returnDamping);
            horizontalAxis = Mathf.Lerp(horizontalAxis, 0, Time.deltaTime * returnDamping);
        }

        if (!startedTouchingFirePos)
        {
            screenFireTouched = false;
        }
        
        // Tilt output is capped at plus or minus 3.2: acceleration is tripled, clamped to 3 and
        // scaled by 3.2/3; e.g. an x reading of 0.5 gives 1.5, then 1.6.
        float maxAngle = 3.0f;
        float maxAngleCoeff = 3.2f / maxAngle;
        float joystickSizeCoeff = 1.0f / joystickSize;
        
        screenJoystickLimitedPoint = screenJoystickStartPoint;
        screenJoystickLimitedPoint.z = -1;


        if (Globals.controlMode == Globals.ControlMode.TILT)
        {
            horizontalTilt = Mathf.Clamp(Input.acceleration.x * 3, -maxAngle, maxAngle) * maxAngleCoeff;
        }
        else
        {
            // Touch output is the axis clamped to joystickSize, then scaled by 1/joystickSize into
            // -1..1; the knob point is offset from the start point by the clamped value times
            // screen height in pixels.
            float horizontalJoystickValue = Mathf.Clamp(horizontalAxis, -joystickSize, joystickSize);
            horizontalTilt = joystickSizeCoeff * horizontalJoystickValue;
            
            screenJoystickLimitedPoint.x = screenJoystickStartPoint.x + horizontalJoystickValue*screenHeight;
        }
        
        if (Globals.controlMode == Globals.ControlMode.TILT)
        {
            // The offset makes a vertical reading of -0.47 map to zero.
            verticalTilt = Mathf.Clamp((Input.acceleration.y + 0.47f) * 3, -maxAngle, maxAngle) * maxAngleCoeff;			
        }
        else
        {
            float verticalJoystickValue = Mathf.Clamp(verticalAxis, -joystickSize, joystickSize);
            verticalTilt = joystickSizeCoeff * verticalJoystickValue;    
            
            screenJoystickLimitedPoint.y = screenJoystickStartPoint.y + verticalJoystickValue*screenHeight;
        }
    }
    
    /// <summary>
    /// Anything at or left of the horizontal middle counts as the joystick side.
    /// </summary>
    private bool IsPositionInJoystickSide(Vector2 pos)
    {
        return pos.x <= screenWidth / 2;
    }
}
