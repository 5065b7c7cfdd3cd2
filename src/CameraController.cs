/*
 * Third-person follow camera run from FixedUpdate. A state machine poses a helper transform each
 * physics step, and MoveCamera then eases the real camera toward that helper. Static events from
 * input, character and game controllers set the state, the offset vector offsetTotal and the
 * flags, while mouse or swipe input changes yaw X and pitch Y. CameraObstruction casts a ray from
 * the hips toward the wanted position and pulls the helper in front of any hit. An InvokeRepeating
 * countdown switches an idle camera into Wait. SetStartValues must have run, in Start or
 * ActiveNormal, before the per-step code can use the found player and helpers.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
   

    /// <summary>
    /// If the obstruction ray hits an object with one of these tags, CameraObstruction returns
    /// early and the helper keeps its unobstructed position.
    /// </summary>
    [Header("Указываем тэги которые нужно игнорить")]
    public string[] ignorTags;
    /// <summary>
    /// These values are compared with hit.transform.gameObject.layer, so they must be layer
    /// indices, not layer masks.
    /// </summary>
    [Header("Указываем слои которые нужно игнорить (указать номер слоя из испектора)")]
    public int[] ignorLayers;
    /// <summary>
    /// rotateCorrectionTotal is the set of Euler angles that NormalizeCamera writes onto Helper_1,
    /// and rotateCorrectionNormal is its value captured at start; a slide zeroes the x of the
    /// total.
    /// </summary>
    public Vector3 rotateCorrectionNormal;
    public Vector3 rotateCorrectionDive;
    public Vector3 rotateCorrectionTotal;
    private Animator m_Animator;
    [Header("Расстояние от камеры до препятствия")]
    public float distanceToTheObstacle;
    /// <summary>
    /// Holds the Helper_2 scene object, the target pose the view methods write and MoveCamera
    /// follows.
    /// </summary>
    private Transform cameraCorrection;
    private Transform hips;
    /// <summary>
    /// Holds the player child Helper_1, the reference pose the helper is snapped or eased back to.
    /// </summary>
    private Transform cameraEqualizer;
    public static Transform positionCorrection;
    private Transform thisTransform;
    private Transform target;
    private CapsuleCollider targetCollider;
    private bool isSlide;
    private bool isMoving;
    private bool isCrouch;
    private bool isRotate;
    private bool isDeathCameraMove;
    /// <summary>
    /// Set when the obstruction ray hits and cleared when it is free or on any action event; while
    /// it is set, MoveCamera eases three times faster.
    /// </summary>
    private bool isRoundingOutTheRaycast;
    private bool isFall;
    private bool isTurn;
    private bool isClimb;
    /// <summary>
    /// The ray origin height is hips.y + r*(r - |collider center y|). For example, r=1 and
    /// center.y=0.9 give hips.y + 0.1.
    /// </summary>
    public float raycastCorrectionVector;
    private float timeTurn;
    public CameraState state;
    private float tempDistance;
    private Vector3 tempPosition;
    /// <summary>
    /// The ray origin recorded at the first hit; it is reused as the origin while in Wait with the
    /// obstruction active.
    /// </summary>
    private Vector3 startRayCastObstacle;
    private Vector3 startRayCast;

    [Header("Настройки камеры при бездействии")]
    public float speedRotationIdle;
    /// <summary>
    /// Countdown adds 1 per second until the count reaches waitIdle-1. With waitIdle=5, ticks raise
    /// the count to 4 and the fifth tick, about 4 s in, switches to Wait.
    /// </summary>
    public float waitIdle;
    private float currentTimeIdle;
    /// <summary>
    /// Set by the first Countdown tick and cleared only by CountdownReset, so it stays true after a
    /// finished countdown.
    /// </summary>
    private bool isCountdown;

    [Header("Настройки камеры в положении сидя")]
    public Vector3 offsetCrouch;
    [Header("Координаты при вращении")]
    public Vector3 offsetRotation;
    [Header("Настройка камеры при прыжках")]
    public Vector3 offsetJump;
    [Header("Настройка камеры при подкате")]
    public Vector3 offsetSlide;
    [Header("Настройка камеры нырянии")]
    public Vector3 offsetDive;

    //обычные значения
    public Vector3 offsetNormal;

    //Значения ожиданий
    public Vector3 offsetWait;

    public Vector3 offsetLookAt;

    /// <summary>
    /// SwipeControl tests the absolute touch coordinates against this value before it applies
    /// rotation.
    /// </summary>
    public float minSwipe;
    public float swipeSpeedRotateX;
    public float swipeSpeedRotateY;
    /// <summary>
    /// Loaded from the PlayerPrefs key "ControlOption", with a default of 0.
    /// </summary>
    private int controlType;

    private ActionEvents.Actions action;

    public Vector3 pointLookeAt;
    /// <summary>
    /// Time the helper and camera forward vectors last differed; LookAt ends once they have agreed
    /// for 0.5 s.
    /// </summary>
    private float timerLookAt;

    /// <summary>
    /// SelectState drives each value; MoveOnPoints and ShowItem do no per-step work, so the camera
    /// stays where other code placed it.
    /// </summary>
    public enum CameraState
    {
       Normal,
       Rotation,
       Wait,
       Death,
       MoveOnPoints,
       LookAt,
       ShowItem
    }
    


    #region SubscribeAndAwake
    //_________________________________________________
    private void Awake()
    {
        thisTransform = transform;
        state = CameraState.Normal;
    }
    //__________________________________________________
    private void OnEnable()
    {
        Subscribe();
    }
    //__________________________________________________
    private void OnDisable()
    {

        UnSubscribe();
    }
    //__________________________________________________
    private void Subscribe()
    {
        // All handlers are on static events, so OnDisable must remove them or the events would
        // keep calling a disabled component.
        ActionEvents.CorrectionCameraChecking += ActivateAction;
        ThirdPersonUserControl.PlayerMove += ActivateCamera_NormalMode;
        ThirdPersonUserControl.PlayerStop += ActivateStopMove;
        ThirdPersonUserControl.MoveV += MoveToNormalPosition;
        ThirdPersonCharacter.DeadOrAlive += ActivateCamera_DeathMode;
        StateEvent.FallChanged += ActivateFall;
        MoveOnPoints.NormalChanged += ActiveNormal;
        GlobalControllerFR.CheckControlType += ChangeControlType;
        FREERUN_GAME.ResurrectCheck += ActiveNormal;
        FREERUN_GAME.NormalCameraCheck += ActiveNormal2;
        FREERUN_TUTOR.NormalCameraCheck += ActiveNormal;
        BotGameControl.CameraLookAtCheck += LookAtPoint;
        BotGameControl.ViewBotCheck += ActiveShowItem;
    }
    //__________________________________________________
    private void UnSubscribe()
    {
        ActionEvents.CorrectionCameraChecking -= ActivateAction;
        ThirdPersonUserControl.PlayerMove -= ActivateCamera_NormalMode;
        ThirdPersonUserControl.PlayerStop -= ActivateStopMove; 
        ThirdPersonUserControl.MoveV -= MoveToNormalPosition;
        ThirdPersonCharacter.DeadOrAlive -= ActivateCamera_DeathMode;
        StateEvent.FallChanged -= ActivateFall;
        MoveOnPoints.NormalChanged -= ActiveNormal;
        GlobalControllerFR.CheckControlType -= ChangeControlType;
        FREERUN_GAME.ResurrectCheck -= ActiveNormal;
        FREERUN_GAME.NormalCameraCheck -= ActiveNormal2;
        FREERUN_TUTOR.NormalCameraCheck -= ActiveNormal;
        BotGameControl.CameraLookAtCheck -= LookAtPoint;
        BotGameControl.ViewBotCheck -= ActiveShowItem;

    }
    #endregion

    /// <summary>
    /// The lerp factor per step is fixedDeltaTime*smooth. At 0.02*5 = 0.1 the camera closes 10% of
    /// the remaining gap each step.
    /// </summary>
    public float smoothPosition = 5f;
    public float smoothRotation = 5f;

    private bool isStart=true;
   
    //___________________________________________
    private void Start()
    {
        SetStartValues();
    }
    //_____________________________________________
    private void ActiveNormal()
    {
        // Re-runs the full setup, finding the player and helpers again, then clears the death flag
        // and the idle countdown.
        SetStartValues();
        CountdownReset();
        isDeathCameraMove = false;
        state = CameraState.Normal;
    }

    private bool isUserSetCamera = true;
    private float deathTime = 0.8f;
    /// <summary>
    /// Snaps Helper_2 to Helper_1's world pose without searching the scene again, and resyncs X and
    /// Y so that rotation continues from the snapped pose.
    /// </summary>
    private void ActiveNormal2()
    {
        cameraCorrection.position = cameraEqualizer.position;
        cameraCorrection.forward = cameraEqualizer.forward;
        X = cameraCorrection.localEulerAngles.y;
        // localEulerAngles.x lies in 0..360, and DeltaAngle maps it to -180..180. The result is
        // negated because the helper is posed with -Y. For example, x=350 gives DeltaAngle -10 and
        // Y=10.
        Y = -Mathf.DeltaAngle(0f, cameraCorrection.localEulerAngles.x);
        offsetTotal = offsetNormal;
        isMoving = true;
        isRotate = false;
        CountdownReset();
        state = CameraState.Normal;
    }

    
    private void SetStartValues()
    {


        // This keeps the pitch limit in 0..90 so the clamp range -limitY..limitY stays within
        // vertical.
        limitY = Mathf.Abs(limitY);
        if (limitY > 90f)
        {
            limitY = 90f;
        }

        // The scene needs a "Player"-tagged object with an Animator, a CapsuleCollider, a
        // ThirdPersonCharacter and a child Helper_1, plus an object named Helper_2; FindWithTag
        // returning null throws here.
        target = GameObject.FindWithTag("Player").transform;
        m_Animator = target.GetComponent<Animator>();
        targetCollider = target.GetComponent<CapsuleCollider>();
        // The hips are taken as the first child of the character rig.
        hips = target.GetComponent<ThirdPersonCharacter>().m_Rig.transform.GetChild(0);

        cameraEqualizer = target.Find("Helper_1");
        cameraCorrection = GameObject.Find("Helper_2").transform;


        // Only z comes from Helper_1's local position, so the normal follow distance matches it
        // while x and y keep their inspector values.
        offsetTotal.z = cameraEqualizer.localPosition.z;
        offsetNormal = offsetTotal;
        offsetRotation = offsetNormal;
        offsetWait = cameraEqualizer.localPosition;
        // At startup isRotate and isMoving are false, so this call starts the idle countdown.
        ActivateCameraMode();
        rotateCorrectionTotal = cameraEqualizer.localEulerAngles;
        rotateCorrectionNormal = cameraEqualizer.localEulerAngles;

        cameraCorrection.localPosition = cameraEqualizer.localPosition;
        cameraCorrection.forward = cameraEqualizer.forward;
        X = cameraCorrection.localEulerAngles.y;
        Y = -Mathf.DeltaAngle(0f, cameraCorrection.localEulerAngles.x);
        // Reloads the stored control option.
        ChangeControlType();
    }


    #region Settings

    [Header("Настройки поворотов камеры")]
    public float sensitivity = 3f;
    public float limitY = 80f;
    public float zoom = 0.25f;
    public float zoomMax = 10f;
    public float zoomMin = 3f;
    /// <summary>
    /// X is yaw and Y is pitch in degrees, applied to the helper as Euler (-Y, X, 0).
    /// </summary>
    private float X = 0.01f;
    private float Y = 0.01f;
    [Header("ВЕКТОРА ДЛЯ КОРРЕКТИРОВКИ КАМЕРЫ ПРИ РАЗЛИЧНЫХ УСЛОВИЯХ")]
    public Vector3 offsetTotal = Vector3.zero; //Обычный

    #endregion

    #region Variables



    //___________________________________________
    private void ChangeControlType()
    {
        controlType = PlayerPrefsHelper.GetInt("ControlOption", 0);
    }
    #endregion

    #region Unity
    //_______________________________________
    private void FixedUpdate()
    {
        // Runs at the physics rate, which is why the lerps use fixedDeltaTime.
        SelectState();
    }

    //Используется для того, чтобы выровнять камеру во время роспуска
    //Т.е. приравниваются helper_1 с helper_2
    private void CameraAlignmentDuringSpread()
    {
        //Позиция
        cameraCorrection.position = Vector3.Lerp(cameraCorrection.position, cameraEqualizer.position + Vector3.left*3, Time.fixedDeltaTime * 10f);
        //Вращение
        cameraCorrection.forward = Vector3.Lerp(cameraCorrection.forward, cameraEqualizer.forward, Time.fixedDeltaTime * 10f);

        // Aims the real camera straight at the player, then syncs yaw from the helper.
        thisTransform.LookAt(target);
        X = cameraCorrection.localEulerAngles.y;
    }

    private void Update()
    {
        ForTestOnUnity();
    }


    //Функция для описания поворота влево и вправо по оси Y
    private void NewRotate()
    {
        // Input and the switch to rotate mode are skipped while the global controller is outside
        // its Normal state.
        if (GlobalControllerFR.Instance.State != GlobalControllerFR.GlobalControllerFRState.Normal)
        {
            return;
        }
        // The first step in Normal or Wait sets isRotate and moves the state to Rotation whether
        // or not the mouse moved.
        if (!isRotate)
        {
            ActivateCamera_RotateMode(true);
        }
        // Yaw is read back from the helper each step and offset by the mouse delta, while pitch
        // accumulates and is clamped. For example, sensitivity 3 and Mouse X 0.5 add 1.5°.
        X = cameraCorrection.localEulerAngles.y + Input.GetAxis("Mouse X") * sensitivity;
        Y += Input.GetAxis("Mouse Y") * sensitivity;
        Y = Mathf.Clamp(Y, -limitY, limitY);
    }
    //____________________________________
    private void SelectState()
    {
        switch (state)
        {
            
            case CameraState.Normal:
                
                // The order matters: input first, then the view poses the helper and checks
                // obstruction, then the camera eases toward the result.
                NewRotate();
                NormalView();
                MoveCamera();
                
                break;
            case CameraState.Rotation:
                NewRotate();
                RotationView();
                MoveCamera();
                break;
            case CameraState.Wait:
                NewRotate();
                IdleView();
                MoveCamera();
                break;
            case CameraState.Death:
                // Easing runs before DeathView, so the camera follows the look direction set in
                // the previous step.
                MoveCamera();
                DeathView();
                break;
            case CameraState.LookAt:
                // The helper faces the point, and CameraObstruction then places it at the offset
                // along that facing.
                cameraCorrection.LookAt(pointLookeAt);
                CameraObstruction();
                // For unit vectors, |a-b|² = 2-2cosθ, so < 0.1 means the camera is within about
                // 18° of the helper's facing.
                if ((cameraCorrection.forward - thisTransform.forward).sqrMagnitude < 0.1f)
                {
                    // Alignment must hold for 0.5 s before control returns; the helper is then
                    // snapped to Helper_1 and the state becomes Rotation.
                    if (timerLookAt + 0.5f < Time.timeSinceLevelLoad)
                    {
                        
                        cameraCorrection.position = cameraEqualizer.position;
                        cameraCorrection.forward = cameraEqualizer.forward;
                        X = cameraCorrection.localEulerAngles.y;
                        Y = -Mathf.DeltaAngle(0f, cameraCorrection.localEulerAngles.x);
                        state = CameraState.Rotation;
                        isRotate = true;
                        isMoving = false;
                    }
                }
                else
                {
                    // Restarts the hold timer while the directions still differ.
                    timerLookAt = Time.timeSinceLevelLoad;
                }
                MoveCamera();
                break;
            case CameraState.MoveOnPoints:
                break;
            case CameraState.ShowItem:
                break;
        }
    }
    
    private void MoveCamera()
    {
        // While falling, the helper aims one unit ahead of and one below the player; the rotation
        // is blended here and again below, so it converges faster.
        if (isFall && state!=CameraState.Death)
        {
            cameraCorrection.LookAt(target.position+target.forward+Vector3.down);
            thisTransform.forward = Vector3.Lerp(thisTransform.forward, cameraCorrection.forward, Time.fixedDeltaTime * smoothRotation);
        }
        // With an obstruction or a fall, the factor triples, for example to 0.02*15 = 0.3 per
        // step.
        if (isRoundingOutTheRaycast || isFall)
        {
            thisTransform.position = Vector3.Lerp(thisTransform.position, cameraCorrection.position, Time.fixedDeltaTime * (smoothPosition*3f));
            thisTransform.forward = Vector3.Lerp(thisTransform.forward, cameraCorrection.forward, Time.fixedDeltaTime * (smoothRotation*3f));
        }
        else
        {
            thisTransform.position = Vector3.Lerp(thisTransform.position, cameraCorrection.position, Time.fixedDeltaTime * smoothPosition);
            thisTransform.forward = Vector3.Lerp(thisTransform.forward, cameraCorrection.forward, Time.fixedDeltaTime * smoothRotation);
        }
    }
    //___________________________________________________
    
    //___________________________________________________
    private void ForTestOnUnity()
    {
    }

    //---------------------------------С В А Й П  Д Л Я  К А М Е Р Ы---------------------

    //Для поворота камеры по горизонтали (справа-налево) изменяется переменная
    //X. Вращение по вертикали (параметры Y угла)
    //определяются начальным значением параметров позиции камеры.
    //________________________________
    public void SwipeControl()
    {
        // Only touches on the right two-thirds of the screen, or the left two-thirds for
        // left-handed players, rotate. Screen.width/3 is integer division, so a width of 1080
        // gives 360 and 720.
        if (Input.touchCount > 0)
        {
            Touch touch = Input.touches[0];
            //Проверка на нажатие в середине выполняем проверку и смену параметров X и Y камеры
            if ((!PlayerPrefsHelper.GetBool("isLeftHanded") && touch.position.x > Screen.width / 3) || (PlayerPrefsHelper.GetBool("isLeftHanded") && touch.position.x < Screen.width / 3 * 2))
            {
                switch (touch.phase)
                {
                    case TouchPhase.Began:                
                        swipeStartPos0 = touch.position;
                        CountdownReset();
                        break;
                    case TouchPhase.Moved:
                        // The first finger rotates only while the player is not moving.
                        if (!isMoving)
                        {
                            if (Mathf.Abs(touch.position.x) >= minSwipe)
                            {
                                ActivateCamera_RotateMode(true);
                                // Each move event adds the delta since the previous event, because
                                // the start position is updated after each move.
                                X = cameraCorrection.localEulerAngles.y + (touch.position.x - swipeStartPos0.x) * swipeSpeedRotateX;
                            }
                            if (Mathf.Abs(touch.position.y) >= minSwipe)
                            {
                                ActivateCamera_RotateMode(true);
                                Y += (touch.position.y - swipeStartPos0.y) * swipeSpeedRotateY;
                                Y = Mathf.Clamp(Y, -limitY, limitY);
                            }
                            swipeStartPos0 = touch.position;
                        }
                        break;
                    case TouchPhase.Ended:
                       
                        // Lifting the finger clears isRotate and re-evaluates the state.
                        ActivateCamera_RotateMode(false);
                        break;
                }
            }

            // With two touches, the second finger rotates too. The first finger is then handled
            // again without the movement check: when not moving, its start was already updated
            // above, so this pass adds a zero delta; while moving, this pass does the rotating.
            if (Input.touchCount == 2)
            {
                Touch touch2 = Input.touches[1];
                //Проверка на нажатие в середине выполняем проверку и смену параметров X и Y  касания камеры
                if ((!PlayerPrefsHelper.GetBool("isLeftHanded") && touch2.position.x > Screen.width / 3) || (PlayerPrefsHelper.GetBool("isLeftHanded") && touch2.position.x < Screen.width / 3 * 2))
                {
                    switch (touch2.phase)
                    {
                        case TouchPhase.Began:
                            swipeStartPos1 = touch2.position;
                            swipeStartPosZoom = touch2.position;
                            CountdownReset();
                            break;
                        case TouchPhase.Moved:
                            if (Mathf.Abs(touch2.position.x) >= minSwipe)
                            {
                                X = cameraCorrection.localEulerAngles.y + (touch2.position.x - swipeStartPos1.x) * swipeSpeedRotateX;
                                ActivateCamera_RotateMode(true);
                            }
                            if (Mathf.Abs(touch2.position.y) >= minSwipe)
                            {
                                Y += (touch2.position.y - swipeStartPos1.y) * swipeSpeedRotateY;
                                Y = Mathf.Clamp(Y, -limitY, limitY);
                                ActivateCamera_RotateMode(true);
                            }
                            swipeStartPos1 = touch2.position;
                            break;
                        case TouchPhase.Ended:
                            ActivateCamera_RotateMode(false);
                            break;
                    }
                }   

                //Проверка на направление и обработка свайпа
                if ((!PlayerPrefsHelper.GetBool("isLeftHanded") && touch.position.x > Screen.width / 3) || (PlayerPrefsHelper.GetBool("isLeftHanded") && touch.position.x < Screen.width / 3 * 2))
                {
                    switch (touch.phase)
                    {
                        case TouchPhase.Began:   
                            swipeStartPos0 = touch.position;
                            swipeStartPosZoom = touch.position;
                            CountdownReset();
                            break;
                        case TouchPhase.Moved:
                            if (Mathf.Abs(touch.position.x) >= minSwipe)
                            {
                                X = cameraCorrection.localEulerAngles.y + (touch.position.x - swipeStartPos0.x) * swipeSpeedRotateX;
                                ActivateCamera_RotateMode(true);
                            }
                            if (Mathf.Abs(touch.position.y) >= minSwipe)
                            {
                                Y += (touch.position.y - swipeStartPos0.y) * swipeSpeedRotateY;
                                Y = Mathf.Clamp(Y, -limitY, limitY);
                                ActivateCamera_RotateMode(true);
                            }
                            swipeStartPos0 = touch.position;
                            break;
                        case TouchPhase.Ended:
                            ActivateCamera_RotateMode(false);
                            break;
                    }
                }
            }
        }
    }

    //Вектор расстояния для управления камерой
    private Vector2 swipeVect = Vector2.zero;
    //Начальное положение свайпа для первого пальца 
    private Vector2 swipeStartPos0 = Vector2.zero;//если нажали или появилось новое нажатие 
    //Начальное положение свайпа для второго пальца, если он появился
    private Vector2 swipeStartPos1 = Vector2.zero;
    //Мертвая зона 
    [Header("Настройка swipe")]
    public float deadZone = 0.2f;
    //Положение позиции свайпа для зума камеры
    private Vector2 swipeStartPosZoom = Vector2.zero;
    private Vector2 oldPosSwipe = Vector2.zero;

    //_______________________________
    private void NormalView()
    {
        // Poses the helper from X and Y, then corrects for obstruction.
        NewCorrectionPosition();
        CameraObstruction();
    }
    private void CameraObstruction()
    {
        
            RaycastHit hit;//сама точка попадания
            Vector3 dir;
            // The ray starts at the hips horizontally, at the corrected height.
            tempPosition.x = hips.position.x;
            tempPosition.y = hips.position.y + raycastCorrectionVector * (raycastCorrectionVector - Mathf.Abs(targetCollider.center.y));
            
            

            tempPosition.z = hips.position.z;
            // While idling with an obstruction, the origin is held at the point where the
            // obstruction began, so the orbit does not jump.
            if (isRoundingOutTheRaycast && state == CameraState.Wait)
            {
                tempPosition = startRayCastObstacle;
            }
            // While falling, the origin is one unit above the player pivot.
            if (isFall)
            {
                tempPosition = target.position + Vector3.up;
            }
            startRayCast = tempPosition;
            // The wanted position is the origin plus offsetTotal rotated by the helper's
            // parent-relative rotation. For example, offset (0,1,-4) with no rotation is 1 up and
            // 4 back.
            cameraCorrection.position = cameraCorrection.localRotation * offsetTotal + startRayCast;


            dir = cameraCorrection.position - startRayCast;

            //По луче проверяем на столелновения с точкой pos2 хелп2 до pos 3 за основу берем стартовый раскоржеванный pos2  
            if (Physics.Raycast(startRayCast, dir, out hit, Mathf.Abs(offsetTotal.z) + 0.01f, -1, QueryTriggerInteraction.Ignore))
            {
                // An ignored tag or layer returns early, leaving the helper unobstructed and the
                // rounding flag unchanged.
                for (int i = 0; i < ignorTags.Length; i++)
                {
                    if (hit.transform.tag == ignorTags[i])
                    {
                        return;
                    }
                }
                for (int i = 0; i < ignorLayers.Length; i++)
                {
                    if (hit.transform.gameObject.layer == ignorLayers[i])
                    {
                        return;
                    }
                }
                // Puts the helper just in front of the hit surface.
                cameraCorrection.position = (hit.point + hit.normal.normalized * distanceToTheObstacle);
                // The origin is recorded only on the first hit of an obstruction.
                if (!isRoundingOutTheRaycast)
                {
                    isRoundingOutTheRaycast = true;
                    startRayCastObstacle = startRayCast;
                }

            }
            else if (isRoundingOutTheRaycast)
            {
                isRoundingOutTheRaycast = false;
            }
        
    }


   // Камера для поворота головы влево и вправо
    private void RotationView()
    {
        // Rotation uses offsetRotation, the vector Zoom changes.
        offsetTotal = offsetRotation;
        RotationCamera();
        CameraObstruction();
    }
    // Функция для вращения камеры
    private void RotationCamera()
    {
        // Pitch is negated so that a positive Y looks up.
        cameraCorrection.localEulerAngles = new Vector3(-Y, X, 0);
    }

    private void Zoom()
    {
        // Scrolling moves offsetRotation.z by zoom, clamped between -|zoomMax| and -|zoomMin|. For
        // example, zoom 0.25, min 3 and max 10: -3 scrolled up becomes -2.75 and is clamped back
        // to -3.
        if (Input.GetAxis("Mouse ScrollWheel") > 0)
        {
            offsetRotation.z += zoom;
        }
        else if (Input.GetAxis("Mouse ScrollWheel") < 0)
        {
            offsetRotation.z -= zoom;
        }
        offsetRotation.z = Mathf.Clamp(offsetRotation.z, -Mathf.Abs(zoomMax), -Mathf.Abs(zoomMin));
        // The zoomed distance is copied to the normal offset.
        offsetNormal.z = offsetRotation.z;
    }
    //________________________________

    //______________________
    private void IdleView()
    {
        // Inside FixedUpdate, Time.deltaTime returns the fixed step. For example, speed 10,
        // sensitivity 3 and a 0.02 s step give 0.6° per step, or 30°/s.
        X = cameraCorrection.localEulerAngles.y + Time.deltaTime * speedRotationIdle*sensitivity;
        cameraCorrection.localEulerAngles = new Vector3(-Y, X, 0);
        CameraObstruction();
        
    }

    //_______________________
    private void ShowItem()
    {
        // Orbits the helper like IdleView, but without an obstruction check.
        X = cameraCorrection.localEulerAngles.y + Time.deltaTime * speedRotationIdle * sensitivity;
        cameraCorrection.localEulerAngles = new Vector3(-Y, X, 0);       
    }

    //_______________________
    private void NewCorrectionPosition()
    {

        cameraCorrection.localEulerAngles = new Vector3(-Y, X, 0);
        
    }


    //________________________
    
    private void DeathView()
    {
        // Keeps the helper looking at the cached hips while dead.
        cameraCorrection.LookAt(hips);
        
    }
    #endregion

    #region AboutStates
    //-----------------------Установка состояний----------------
    //Камера при смерти
    private void ActivateCamera_DeathMode(Character.Identification ident, bool death, Transform rig)
    {
        // Events for characters other than the player are ignored.
        if (ident != Character.Identification.Player)
        {
            return;
        }
        state = CameraState.Death;
        // This flag blocks MoveToNormalPosition until ActiveNormal clears it.
        isDeathCameraMove = true;

        // The look target is the rig passed in with the event, not the cached hips field.
        cameraCorrection.LookAt(rig.position);
    }
    //Установка состояний для камеры
    private void ActivateCameraMode()
    {
        // These states are left only by direct assignment, in ActiveNormal, ActiveNormal2,
        // LookAtPoint or the LookAt completion.
        if (state == CameraState.Death || state == CameraState.MoveOnPoints || state==CameraState.LookAt)
        {
            return;
        }
        // Priority order: rotating, then moving, then idle.
        if (isRotate)
        {
            state = CameraState.Rotation;
            CountdownReset();
        }
        else if (isMoving)
        {
            state = CameraState.Normal;
            offsetTotal = offsetNormal;
            
            CountdownReset();
        }
        else if (!isRotate && !isMoving)
        {
            // Starts the once-per-second countdown; the first tick sets isCountdown.
            if (!isCountdown)
            {
                InvokeRepeating("Countdown", 0f, 1.0f);
            }

            // Switches to Wait only once the count has reached its threshold; Countdown calls this
            // method again when it finishes.
            if (currentTimeIdle>=waitIdle-1)
            {
                offsetWait = cameraCorrection.position;
                state = CameraState.Wait;
            }
        }
    }
    //Установлка состояний для прыжков и бега
    private void ActivateCamera_NormalMode(int empty)
    {
        // The int argument is not used.
        isMoving = true;

        ActivateCameraMode();
    }
    //Определяем к какому действию переходить, от них устанавливаются параметры камеры
    private void ActivateAction(Animator _animator, ActionEvents.Actions _action)
    {
        // Reacts only to events from the player's own Animator.
        if (_animator.GetInstanceID() != m_Animator.GetInstanceID())
        {
            return;
        }
        action = _action;
        // Cleared before the switch so that only Slide leaves it set.
        isSlide = false;
        switch (action)
        {
            case ActionEvents.Actions.Normal:
                offsetTotal = offsetNormal;
                rotateCorrectionTotal.x = rotateCorrectionNormal.x;
                isClimb = false;
                break;
            case ActionEvents.Actions.Dive:
                // Dive keeps the current offsets.
                break;

            case ActionEvents.Actions.Crouch:
                offsetTotal = offsetCrouch;
                NormalizeCamera();
                break;

            case ActionEvents.Actions.Jump:
                offsetTotal = offsetJump;
                break;

            case ActionEvents.Actions.Slide:
                offsetTotal = offsetSlide;
                rotateCorrectionTotal.x = 0;
                isSlide = true;
                NormalizeCamera();
                break;
            case ActionEvents.Actions.Climb:
                isClimb = true;
                NormalizeCamera();
                break;
            default:
                offsetTotal = offsetNormal;
                rotateCorrectionTotal = rotateCorrectionNormal;
                isClimb = false;
                NormalizeCamera();
                break;
        }
        // Any action ends obstruction handling, so easing returns to normal speed.
        if (isRoundingOutTheRaycast)
        {
            isRoundingOutTheRaycast = false;
        }
        
    }
    //Для скольжения используется для правильного отображения камеры (нормализация вектора)
    private void NormalizeCamera()
    {
        // Applies the rotation correction to Helper_1, then snaps the helper to it and syncs yaw;
        // pitch Y is left as it was.
        if (cameraEqualizer.localEulerAngles != rotateCorrectionTotal)
        {
            cameraEqualizer.localEulerAngles = rotateCorrectionTotal;
        }
        cameraCorrection.localPosition = cameraEqualizer.localPosition;
        cameraCorrection.forward = cameraEqualizer.forward;
        X = cameraCorrection.localEulerAngles.y;
    }

    //Метод для установки положения камеры после остановки перса
    private void MoveToNormalPosition()
    {
        // Eases the helper 10*fixedDeltaTime (0.2 at 0.02 s) toward Helper_1 per call, unless the
        // user is rotating or the death camera is active.
        if (!isRotate && !isDeathCameraMove)
        {
            cameraCorrection.position = Vector3.Lerp(cameraCorrection.position, cameraEqualizer.position, Time.fixedDeltaTime * 10f);
            cameraCorrection.forward = Vector3.Lerp(cameraCorrection.forward, cameraEqualizer.forward, Time.fixedDeltaTime * 10f);
            X = cameraCorrection.localEulerAngles.y;
        }
    }

    //Установка состояний при падении, т.е. наклоняем вектор лкука по перса, чтобы камера не мотало по сторонам
    private void ActivateFall(Animator animator, bool _active)
    {
        // Only the player's Animator toggles the fall flag.
        if (animator.GetInstanceID() == m_Animator.GetInstanceID())
        {
            isFall = _active;
        }
    }
    #endregion

    #region Buttons&Actives
    //=========================================================
    //Определение состояния остановки
    private void ActivateStopMove()
    {
        // Stopping re-evaluates the state, which can start the idle countdown.
        isMoving = false;
        ActivateCameraMode();
    }
    //=========================================================
    //Устанавление вращения камеры
    private void ActivateCamera_RotateMode(bool _active)
    {
        // Every rotate start and end re-evaluates the state.
        isRotate = _active;
        ActivateCameraMode();
    }
    //========================================================
    //Функция для подсчета времени бездействия пользователя
    private void Countdown()
    {
        // The first tick of a countdown zeroes the counter.
        if (!isCountdown)
        {
            isCountdown = true;
            currentTimeIdle = 0f;
        }
        if (currentTimeIdle < waitIdle-1)
        {

            currentTimeIdle += 1;
        }
        else
        {
            ActivateCameraMode();
            CancelInvoke("Countdown");
        }
    }

    private void CountdownReset()
    {
        // Acts only while a countdown is active: it zeroes the count and stops the repeating call.
        if (isCountdown)
        {
            currentTimeIdle = 0f;
            isCountdown = false;
            CancelInvoke("Countdown");
        }
    }

    #endregion


    private void LookAtPoint(Vector3 _point)
    {
        // Snaps to the normal pose first, so both branches start from Helper_1.
        ActiveNormal2();
        // Vector3.zero means no point, so the camera jumps straight into Rotation; a real target
        // at the world origin is treated the same.
        if (_point == Vector3.zero)
        {
            state = CameraState.Rotation;
            isRotate = true;
            isMoving = false;
            thisTransform.position = cameraCorrection.position;
            thisTransform.forward = cameraCorrection.forward;
            X = cameraCorrection.localEulerAngles.y;
            Y = -Mathf.DeltaAngle(0f, cameraCorrection.localEulerAngles.x);
            return;
        }
        state = CameraState.LookAt;
        // While looking at a point, the follow offset is the normal offset shifted by
        // offsetLookAt.
        offsetTotal = offsetNormal+offsetLookAt;
        pointLookeAt = _point;
    }
    //Метод для просмотра предметов
    private void ActiveShowItem(Transform _transform)
    {
        // The camera is placed 3 units in front of the item and 0.5 up, facing it; SelectState
        // does nothing in this state, so it stays until another handler changes the state.
        state = CameraState.ShowItem;
        thisTransform.position = _transform.position + _transform.forward*3 + Vector3.up*0.5f;
        thisTransform.LookAt(_transform.position);
    }
}
