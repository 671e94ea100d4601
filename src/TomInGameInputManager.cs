/*
 * Turns touch swipes, pointer drags, arrow keys and listener events into commands for the
 * TomRunnerController on the same object, but only while a game is playing. Update picks one touch
 * and tracks its phase. Once the touch travels far enough, it is sorted into one of four
 * directions. A separate drag path converts pointer movement into a world offset for continuous
 * moving. Every command goes through ControlInput, which broadcasts player input, honours the
 * tutorial block and the pause timer, then calls the runner. Start must run first, since it sets
 * the swipe threshold and the runner reference.
 */
using UnityEngine;
using RennoTro;

public class TomInGameInputManager : MonoBehaviour, RennoTro.IListener
{
    public enum InputType
    {
        Left,
        Right,
        Up,
        Down,
        UseSkill,
        Move //길게 유지 - 이동하기 위한 동작
    }

    /// <summary>
    /// Swipe threshold in inches; Start converts it to pixels so the gesture has the same physical
    /// size on screens of different density.
    /// </summary>
    public float minSwipeInch = 0.1f;
    private float minSwipeDistancePixels;

    private TomRunnerController runner;

    #region ForAdjustmentByMoveDistance

    /// <summary>
    /// True from a touch's Began until a swipe fires or the touch is cancelled, so each touch
    /// produces at most one swipe.
    /// </summary>
    private bool m_touching;
    /// <summary>
    /// True while the drag path is following a held pointer; clearing it on release is what
    /// triggers a single StopMove.
    /// </summary>
    private bool m_dragging;
    
    private Vector2 touchStartPos;
    private Vector2 prevDragPos;
    private bool swiped;

    /// <summary>
    /// Index into Input.touches chosen each frame; -1 means no usable touch in buddy mode, which
    /// makes Update also skip the drag and keyboard handling below.
    /// </summary>
    private int m_touchIndex = 0;
    private int buddytouchIndex = -1;


    private void Update()
    {        
        if ( !InGameManager.Instance.isPlaying ) return;

        if ( Input.touchCount > 0 )
        {
            //버디일 때는 오른쪽 화면에서만 입력받는다.
            if ( StageInGame.IsBuddy() )
            {
                // Takes the first touch whose x exceeds 150 pixels; if none does, the rest of the
                // frame's input is ignored.
                m_touchIndex = -1;
                for ( int i = 0; i < Input.touchCount; i++ )
                {
                    if ( Input.touches[i].position.x > 150f )
                    {
                        m_touchIndex = i;
                        break;
                    }
                }

                if ( m_touchIndex == -1 )
                    return;
            }
            else
            {
                // With more than one touch, the second entry in the touch array is the one
                // followed.
                m_touchIndex = Input.touchCount > 1 ? 1 : 0;
            }

            ///터치 입력받음

            var touch = Input.touches[m_touchIndex];
            switch ( touch.phase )
            {
                case TouchPhase.Began :
                    m_touching = true;
                    touchStartPos = touch.position;
                    swiped = false;
                    break;
                
                case TouchPhase.Stationary :
                case TouchPhase.Moved :
                    if ( m_touching )
                    {
                        // Once a swipe fires, m_touching is cleared so holding or moving further
                        // does not repeat it.
                        if ( TestForSwipeGesture( touch ) )
                            m_touching = false;
                    }
                    break;
                
                case TouchPhase.Ended :
                    if ( m_touching )
                    {
                        // A quick flick may only pass the threshold in its final frame, so the
                        // swipe test runs once more on release.
                        TestForSwipeGesture( touch );
                    }

                    // Movement stops on every touch release, whether or not a swipe fired.
                    runner.StopMove();
                    break;

                case TouchPhase.Canceled :
                    m_touching = false;
                    break;
            }
        }

        bool singleInput = Input.touchCount == 1;

        if (Timer.IsPause()) return;
        
        if ( m_touchIndex == -1 ) return;

        // The mouse button index used is the chosen touch index; a press records the starting
        // point for the drag.
        if ( Input.GetMouseButtonDown( m_touchIndex ) )
        {
            m_dragging = true;
            prevDragPos = Input.mousePosition;
            swiped = false;
        }
        else if ( Input.GetMouseButton( m_touchIndex ) && singleInput )
        {
            // Offsets are applied only while exactly one touch is down, because of the singleInput
            // test above, so multi-finger input does not drag.
            if ( m_dragging )
            {
                //3차원 좌표로 바꾼뒤 이동 거리 계산
                Vector3 delta = GetPlatformPosFromScreenPos( Input.mousePosition ) - GetPlatformPosFromScreenPos(prevDragPos);

                float moveCoefficient = 2f;

                // Horizontal motion is amplified by the camera following factor: with a factor of
                // 0.5 and coefficient 2, x is multiplied by 1 + 0.5 × 2 = 2.
                delta.x *= 1f + ( TomInGameCamera.m_battleCameraFollowingFactor * moveCoefficient );

                ControlInput( InputType.Move, false, delta );

                // Storing the current position each frame makes every Move an incremental delta
                // rather than a total measured from the press.
                prevDragPos = Input.mousePosition;

            }
        }
        else
        {
            if ( m_dragging )
            {
                runner.StopMove();
            }

            m_dragging = false;
        }

        // Only one arrow key is handled per frame because of the else-if chain; Space calls
        // UseSkill directly, so it is neither broadcast nor stopped by the tutorial block.
        if ( Input.GetKeyDown( KeyCode.LeftArrow ) )            
        {
            ControlInput( InputType.Left );
        }
        else if ( Input.GetKeyDown( KeyCode.RightArrow ) )        
        {
            ControlInput( InputType.Right );
        }
        else if ( Input.GetKeyDown( KeyCode.UpArrow ) )        
        {
            ControlInput( InputType.Up );
        }
        else if ( Input.GetKeyDown( KeyCode.DownArrow ) )        
        {
            ControlInput( InputType.Down );
        }
        else if ( Input.GetKeyDown( KeyCode.Space ) )
        {
            UseSkill();
        }
    }


    /// <summary>
    /// Projects a screen point onto a plane that faces the camera and passes through the game's
    /// centre, then returns it in camera-local space, so the difference of two calls is movement
    /// along the camera's own axes.
    /// </summary>
    private Vector3 GetPlatformPosFromScreenPos(Vector3 screenPos)
    {
        var camera = TomInGameCamera.Instance.m_camera;

        Ray cursorWorldRay = camera.ScreenPointToRay( screenPos );

        var inGameManager = InGameManager.Instance as TomInGameManager;

        m_characterPlatformPlane.SetNormalAndPosition(camera.transform.forward, inGameManager.GetInGameCenter());

        float rayDistance;
        m_characterPlatformPlane.Raycast( cursorWorldRay, out rayDistance );
        Vector3 worldPos = cursorWorldRay.GetPoint( rayDistance );
        return camera.transform.InverseTransformPoint( worldPos );
    }

    private Plane m_characterPlatformPlane = new Plane();

    private void ControlInput( InputType input, bool isFromListenerEvent = false, Vector3 vec = new Vector3() )
    {
        // Input from listener events skips both the broadcast and the tutorial block; only the
        // pause check below applies to it.
        if ( !isFromListenerEvent )
        {
            // The broadcast happens before the tutorial check, so listeners see the input even
            // when the tutorial then blocks it.
            MonoSingleton<ListenerManager>.instance.SendDirectEvent( "InGameInputEvent", input.ToString() );
            if ( MonoSingleton<TutorialMgr>.instance.GetCurTutorialInfo() != null && MonoSingleton<TutorialMgr>.instance.GetCurTutorialInfo().IsInGameInputBlocked )
            {
                return;
            }
        }

        if ( Timer.IsPause() ) return;

        switch ( input )
        {
            case InputType.Left :
                runner.HorMove( true );
                break;

            case InputType.Right :
                runner.HorMove( false );
                break;

            case InputType.Up :
                runner.Up();
                break;

            case InputType.Down :
                runner.Down();
                break;

            case InputType.UseSkill :
                UseSkill();
                break;

            case InputType.Move :
                runner.MoveOffset( vec );
                break;
        }
    }

    private void UseSkill()
    {
        SkillManager ai = runner.GetComponent<SkillManager>();
        if (ai)
            ai.Use();
    }

    //스와이프 제스쳐 판별 -> 이동을 위한 입력으로 활용
    private bool TestForSwipeGesture(Touch touch)
    {
        Vector2 swipeVec = touch.position;
        float distance = Vector2.Distance( swipeVec, touchStartPos );

        if ( distance > minSwipeDistancePixels )
        {
            float y = swipeVec.y - touchStartPos.y;
            float x = swipeVec.x - touchStartPos.x;
            float deg = 57.29578f * Mathf.Atan2( x, y );

            // Atan2(x, y) measures clockwise from straight up, and subtracting 45 centres each
            // 90-degree sector on an axis. Straight right gives 90, which becomes 45 (Right).
            // Straight up gives 0, which becomes 315 (Up). Straight down gives 180, which becomes
            // 135 (Down). Straight left gives -90, which becomes 225 (Left).
            deg = ( 360f + deg - 45f ) % 360f;

            if ( deg < 90f )
            {
                //Swipe right
                ControlInput( InputType.Right );
            }
            else if ( deg < 180f )
            {
                //Swipe Down
                ControlInput( InputType.Down );
            }
            else if ( deg < 270f )
            {
                //Swipe Left
                ControlInput( InputType.Left );
            }
            else
            {
                //Swipe Up
                ControlInput( InputType.Up );
            }

            swiped = true;
            return true;
        }
        return false;
    }

    #endregion

    void Start()
    {
        // Falls back to 200 DPI when the platform reports 0, so the default 0.1 inch becomes 20
        // pixels.
        var DPI = 200f;
        if ( Screen.dpi != 0 )
            DPI = Screen.dpi;

        minSwipeDistancePixels = minSwipeInch * DPI;

        runner = GetComponent<TomRunnerController>();

        MonoSingleton<ListenerManager>.instance.AddListener( this );
    }

    bool IListener.HandleEvent( string eventName, object data )
    {
        if ( eventName == "RunnerRight" )
        {
            ControlInput( InputType.Right, true );
        }
        else if ( eventName == "RunnerLeft" )
        {
            ControlInput( InputType.Left, true );
        }
        else if ( eventName == "RunnerUp" )
        {
            ControlInput( InputType.Up, true );
        }
        else if ( eventName == "RunnerDown" )
        {
            ControlInput( InputType.Down, true );
        }

        // Returns true for every event name, including the ones it ignores.
        return true;
    }
}
