/*
 * Drives a snowboarder's rigid body down the terrain. In Update it casts two downward rays to find
 * the slope direction and decides whether the rider is on the surface or in the air. It then
 * steers with one of three input schemes and runs the hold-to-charge trick slider. FixedUpdate
 * uses the resulting info and targetRotation to rotate the body, cap speed, brake, apply
 * small-jump impulses and bounce off walls. checkTricks is a TrickCheck delegate: the
 * checkTricks_* methods match it, share raycasts with CheckCliff and CheckWall, and differ in
 * which animation and points each slider value unlocks. Every crash goes through Prew_RagDoll,
 * either straight from a collision callback or delayed by Invoke after a landing check.
 */
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Start needs a Rigidbody and an Animator_OWN on the same object, a CameraController on
/// Camera.main, and child transforms named pointDirectGoofy, pointDirectRegular, pointIn (with
/// pointInGoofy and pointInRegular under it), camera and Braking_snow.
/// </summary>
public class MoveController : MonoBehaviour {

    /// <summary>
    /// Forward speed that a small jump sets when the current speed is between 5 and 12.
    /// </summary>
    private const float WRONG_DOWN_VELOCITY = 12f;

    // Layer 8 -> Terrain
    private const int LAYER_MASK = 1 << 8;

    // Позиция начала Ray от позиции игрока вверх.
    private   const float   upRayPoint = 3f;

    // Компонент Rigidbody.
    private Rigidbody mRigid;

    // Положение трансформ игроку.
    private Transform mTrans;

    //Максимальная скорость спуска.
    [HideInInspector]
    public   float   maxSpeed;

    /// <summary>
    /// Landing speed above which CheckDown starts a fall after a flight longer than 1 s.
    /// NonSerialized, so the initializer value is used rather than one saved in the scene.
    /// </summary>
    [NonSerialized]
    public   float   DOWN_VELOCITY_FALL = 40f;

    /// <summary>
    /// Maximum length of the two downward rays in Direction. If both miss, the run ends and this
    /// component is disabled.
    /// </summary>
    [NonSerialized]
    public   float   RAY_LENGTH = 500f;
    
    //Регулятор анимации игрока.
    private Animator_OWN animator;
    
    //Регулятор движения камеры
    private CameraController camController;
    
    //Ось движения игрока
    [HideInInspector]
    public Vector3 moveDirection;
    
    //Позиция первого луча (передний) от игрока вниз.
    public Transform trRayForward;
    
    //Позиция второго луча (задний) от игрока вниз.
    public Transform trRayBack;

    // Префаб снега, который появляется при приземлении сноубордиста.
    private Transform landingSnow;

    // Снег при торможении сноубордиста.
    private Transform breakingSnow;

    /// <summary>
    /// Slider frame from 0 to 8, taken from how long the trick button is held. It indexes
    /// sliderTextures and is passed to checkTricks on release.
    /// </summary>
    private int sliderIndex;

    /// <summary>
    /// Filled by the front ray in Direction. CheckSurfaceOn runs before Direction in Update, so it
    /// reads the hit from the previous call.
    /// </summary>
    private RaycastHit hitF;
    /// <summary>
    /// Filled by the back ray in Direction, with the same one-call lag as hitF.
    /// </summary>
    private RaycastHit hitB;
    /// <summary>
    /// Copy of hitB in Goofy stance and hitF in Regular, taken before Direction refreshes them.
    /// CheckLightMaps and the near-ground trick tests read it.
    /// </summary>
    public RaycastHit hitCurrent;
    
    /// <summary>
    /// Built each Update from the slope direction, then offset by steering and small-jump pitch.
    /// BaseRotate in FixedUpdate moves the body toward it.
    /// </summary>
    [System.NonSerialized]
    public Quaternion targetRotation;
    
    //Здесь указываюься приоритетные луча на котором находиться игрок (Goofy, Regular)
    Transform pointDirect, pointIn;

    //Игрок едет Goofy.
    private Transform pointGoofy;

    //Игрок едет Regular
    private Transform pointRegular;

    //любой луч применяетсья в этом параметре.
    private Transform pointInGoofy, pointInRegular, pointInCurrent;

    //Расположения локатора головы игрока.
    public   Transform     head;

    //Позиция ориентировки камеры.
    private   Transform   camLocator;
    /// <summary>
    /// Position that lifts the body out of the terrain. It is reset to zero every CheckSurfaceOn,
    /// and zero means FixedUpdate makes no correction.
    /// </summary>
    private Vector3 snap;
    /// <summary>
    /// Ray hit distance minus upRayPoint, which is the height of each ray point above the terrain;
    /// a negative value means the point is below it. Example: a hit distance of 3.1 gives 0.1.
    /// </summary>
    private float distF, distB;
    
    /// <summary>
    /// Ring of the last ten pitch samples, written by SetAverageXFrom10.
    /// </summary>
    private readonly float[] samplesX = new float[10];
    
    /// <summary>
    /// Horizontal direction of the velocity, set in CheckSurfaceOn and compared with the board
    /// direction in CheckStand.
    /// </summary>
    private Vector3 velProjected;
    private int indexX;
    /// <summary>
    /// Cleared for 1 s after a landing from a flight longer than 0.5 s. While it is false,
    /// FixedUpdate skips ground steering and braking.
    /// </summary>
    private bool corVelocity = true;

    //Обьекты источников света для теней.
    private Light[] suns;

    //Интенсивность источников света (максимальная и минимальная).
    private float[,] sunsMaxIntens;

    /// <summary>
    /// Nine slider frames loaded in Start, indexed 0 to 8 by sliderIndex.
    /// </summary>
    readonly Texture[] sliderTextures = new Texture[9];

    //Переменая для хранения минимальной интенсивности лайтмапы при котором находиться игрок
    [HideInInspector]
    public float redMin;
    //Переменая для хранения максимальной интенсивности лайтмапы при котором находиться игрок
    [HideInInspector]
    public float redMax;

    /// <summary>
    /// Threshold on the green channel of the terrain's _BlendMaskTex. At or above it,
    /// CheckLightMaps flags rocks.
    /// </summary>
    [HideInInspector]
    public float green;

    
    //Возможность выполнение трюков.
    public bool canTricks = true;
    /// <summary>
    /// Input scheme from Loder.info.controls: 0 uses the cursor position, 1 uses the accelerometer,
    /// and any other value uses CursorController.turn with its breaking flag.
    /// </summary>
    private int controls;
    /// <summary>
    /// Y component of the acceleration summed over the current frame's accelerometer events,
    /// written only when controls is 1.
    /// </summary>
    private float yPosition;

    /// <summary>
    /// Multiplier on steering speed: the saved "sensibility" preference (default 1), or 0.7 in any
    /// tutorial.
    /// </summary>
    private float sensibility;

    /// <summary>
    /// Lerp factor FixedUpdate uses to pull the velocity direction toward moveDirection outside the
    /// deltaAngleCanting window.
    /// </summary>
    private float turnability;

    /// <summary>
    /// Minimum info.dot a landing after a flight over 2 s must have to avoid a fall. It comes from
    /// feelRating 0 to 10 mapped onto 0.3 to 0.9; a feelRating of 5 gives 0.6.
    /// </summary>
    private float boardDot;

    /// <summary>
    /// Speed multiplier applied each fixed step while steering on the ground. feelRating 0 gives
    /// 0.999 and 10 gives 0.988.
    /// </summary>
    private float dumpSpeedCanting;
    
    /// <summary>
    /// Two-element window on |turn| (low, high). Inside it, velocity is turned fully onto
    /// moveDirection. Start replaces this array with the board's own.
    /// </summary>
    private float[] deltaAngleCanting = new float[2];

    /// <summary>
    /// Clamped to 0..1 and used to blend the upward speed of a small jump.
    /// </summary>
    private float jumpability;
    
    /// <summary>
    /// Shared state. Because MoverInfo is a struct, it can only be changed in place through this
    /// field, never through a copy.
    /// </summary>
    public MoverInfo info;
    /// <summary>
    /// Called on button release unless a trick is already playing. It must be set before the first
    /// release, and a true result makes Update skip the jump and steering for that frame.
    /// </summary>
    public TrickCheck checkTricks;
    /// <summary>
    /// Time the trick button went down; the hold duration is the current time minus this value.
    /// </summary>
    private float startTouchTime;
    /// <summary>
    /// Time of the last wall bounce. Bounces are at least 3 s apart, and since this starts at 0
    /// none can happen in the first 3 s after level load.
    /// </summary>
    private float timeWall;
    [HideInInspector]
    public bool jump_prew;
    [HideInInspector]
    public MotionBlur blur;
    [HideInInspector]
    public BoardSnowEffect boardSnow;

    //Состояние игрока при взаимодействии с землей.
    public struct MoverInfo {
        /// <summary>
        /// Result of CheckSurfaceOn; it changes only when both ray points are more than 0.25 above
        /// the terrain, or when one comes back within that height.
        /// </summary>
        public bool onSurface;
        /// <summary>
        /// Speed magnitude cached at the start of Update. FixedUpdate uses this cached value for
        /// its thresholds and for decay while falling.
        /// </summary>
        public float velocity;

        //Время в небе.
        public float flyTime;

        /// <summary>
        /// Steering input. The accelerometer eases it toward ±0.5; the other schemes copy it from
        /// CursorController.
        /// </summary>
        public float turn;

        /// <summary>
        /// Time when turn first reached ±1, or 0 when it is not at ±1.
        /// </summary>
        public float turnTime;

        /// <summary>
        /// Air state, set in CheckSurfaceOn; see UpDown.
        /// </summary>
        public UpDown flyingState;

        //Наклонение сноборда.
        public float averageX;

        //длинный прыжок.
        public bool longJump;

        /// <summary>
        /// Set on a ground release. It drives the pitch-up in Update and the impulse in FixedUpdate
        /// until Update clears it 0.24 s later.
        /// </summary>
        public bool smallJump;

        public float smallJumpTime;

        /// <summary>
        /// Dot product of the horizontal board direction and the horizontal velocity direction: 1
        /// when aligned, -1 when opposite.
        /// </summary>
        public float dot;

        /// <summary>
        /// 0 to 1 from the lightmap red under hitCurrent: 0 at redMax, 1 at redMin. It sets sun
        /// intensity.
        /// </summary>
        public float shadowLerpIndex;

        /// <summary>
        /// Same mapping as shadowLerpIndex, but sampled under the camera locator.
        /// </summary>
        public float shadowCenterLerpIndex;

        /// <summary>
        /// Only CheckLightMaps writes it, so it keeps its last value on frames when that method's
        /// checks do not run.
        /// </summary>
        public bool terrainRocks;

        //Y поверхности.
        public float surfaceY;

        /// <summary>
        /// Set true by a checkTricks_* method when it starts a trick; nothing in this class resets
        /// it.
        /// </summary>
        public bool trickOn;

        //Когда нажимается кнопка break.
        public bool breakOn;

        /// <summary>
        /// While true, Update returns before trick and steering input, and FixedUpdate only decays
        /// speed.
        /// </summary>
        public bool fallingOn;

        public MoverInfo(bool onSurface, float allFloats, UpDown flyingState, bool allBools) {
            this.onSurface = onSurface;
            this.velocity = allFloats;
            // Every float field takes allFloats and every bool field takes allBools, so one call
            // sets all timers, speeds and indices to the same value. Start passes 0 and false to
            // get a zeroed state.
            this.flyTime = allFloats;
            this.turn = allFloats;
            this.turnTime = allFloats;
            this.flyingState = flyingState;
            this.averageX = allFloats;
            this.longJump = allBools;
            this.smallJump = allBools;
            this.smallJumpTime = allFloats;
            this.dot = allFloats;
            this.shadowLerpIndex = allFloats;
            this.shadowCenterLerpIndex = allFloats;
            this.terrainRocks = allBools;
            this.surfaceY = allFloats;
            this.trickOn = allBools;
            this.breakOn = allBools;
            this.fallingOn = allBools;
        }

    }

    //Стостояние в небе.
    public enum UpDown {
        /// <summary>
        /// Left the surface, but the ray from pointIn toward pointDirect still hits terrain within
        /// 2.5, as over a small bump. FixedUpdate treats it like Land.
        /// </summary>
        Micro,
        /// <summary>
        /// Airborne for less than 0.7 s since flyTime.
        /// </summary>
        Up,
        /// <summary>
        /// Airborne for 0.7 s or longer.
        /// </summary>
        Down,
        /// <summary>
        /// On the surface.
        /// </summary>
        Land
    }
    
    //Загружаем компоненты, прежде чем выполнять постоянное обновление по всей игре.
    void Start() {

        // The references below are cached once and never re-fetched, so the components must exist
        // when Start runs.
        this.mRigid = this.GetComponent<Rigidbody>();
        this.mTrans = this.transform;

        this.animator = this.GetComponent<Animator_OWN>();

        this.camController = Camera.main.GetComponent<CameraController>();

        // Animator_OWN is started from here, after the references above are set.
        this.animator.Start_fromMC();

        //Получение массива источников света.
        var lstSuns = GameObject.FindGameObjectsWithTag("Sun");

        // Both arrays are sized by the number of "Sun"-tagged objects; each one must carry a
        // Light, or the loop below fails on it.
        this.suns = new Light[lstSuns.Length];
        this.sunsMaxIntens = new float[2, lstSuns.Length];

        //Заплняем масив default - max
        //                     max - min
        for (int i = 0; i < lstSuns.Length; i++) {

            this.suns[i] = lstSuns[i].light;
            this.sunsMaxIntens[0, i] = this.suns[i].intensity;
            // Row 1 is one third of the original intensity; for example, 0.9 gives 0.3.
            // CheckLightMaps blends between the two rows.
            this.sunsMaxIntens[1, i] = this.suns[i].intensity/3;

        }

        // Центер масс игрока.
        this.mRigid.centerOfMass = new Vector3 (0, -1.5f, 0);
        // Physics contacts can no longer spin the body; rotation only changes through MoveRotation
        // in BaseRotate and through Rotate in flight.
        this.mRigid.freezeRotation = true;

        // Starting the target at the current rotation means the first BaseRotate calls do not
        // swing the body.
        this.targetRotation = this.mTrans.rotation;

        //Возвращаем состояние игрока
        this.info = new MoverInfo(true, 0, UpDown.Micro, false);

        //Здесь находятся все позиции луча.
        this.pointGoofy = mTrans.Find("pointDirectGoofy");
        this.pointRegular = mTrans.Find("pointDirectRegular");
        this.pointIn = mTrans.Find("pointIn");

        //Находим позиции луча
        this.camLocator = mTrans.Find("camera");
        // Update chooses pointInCurrent from these two by stance; the trick checks cast from it.
        this.pointInGoofy = mTrans.Find("pointIn/pointInGoofy");
        this.pointInRegular = mTrans.Find("pointIn/pointInRegular");

        //Находим позиции летящего снега.
        var snow = (GameObject)Instantiate(Resources.Load("Particles/Landing_snow"), Vector3.zero, Quaternion.identity);
        // One landing-snow instance is created and then moved to the rider on each landing after a
        // flight longer than 0.5 s.
        this.landingSnow = snow.transform;

        // Played and stopped in FixedUpdate according to breakOn, and turned toward the current
        // stance in Update.
        this.breakingSnow = mTrans.Find("Braking_snow");

       //Здесь применяется характеристика сноуборда.

        this.maxSpeed = Base.profile.currentBoard.maxSpeed;
        // The array is replaced by the board's own, so its length must be at least 2 for
        // FixedUpdate's window test.
        this.deltaAngleCanting = Base.profile.currentBoard.deltaAngleCanting;
        this.turnability = Base.profile.currentBoard.turnability;
        this.boardDot = Mathf.Lerp(0.3f, 0.9f, Base.profile.currentBoard.feelRating/10);
        this.dumpSpeedCanting = Mathf.Lerp(0.999f, 0.988f, Base.profile.currentBoard.feelRating/10);
        
        // Board HP 0 to 100 maps onto drag 1.1 to 0.05; for example, HP 50 gives 0.575. Lerp
        // clamps, so HP above 100 stays at 0.05.
        mRigid.drag = Mathf.Lerp(1.1f, 0.05f, Base.profile.currentBoard.HP/100);

        //Здесь прыгучесть игрока изменяется.

        this.jumpability = Mathf.Clamp01(Base.profile.jumpAbility);

        this.sensibility = PlayerPrefs.GetFloat("sensibility", 1);
        // A profile with no tricks turns the trick button into a plain jump, unless the tutorial
        // block below turns tricks back on.
        if (Base.profile.tricks == 0) {

            canTricks = false;

        }

        // Any tutorial lowers steering sensitivity. Tutorial 1 caps speed at 15, and every other
        // tutorial value forces tricks on.
        if (Loder.info.tutorial > 0) {

            this.sensibility = 0.7f;

            if (Loder.info.tutorial == 1) {
                this.maxSpeed = 15;

            } else {
                canTricks = true;
            }

        }

        //Управление
        controls = Loder.info.controls;
        // Scheme 2 uses the Bar_2 slider frames and every other scheme uses Bar_1. Both load nine
        // frames, Bar_00 to Bar_08.
        if (this.controls == 2) {

            //Положение ползунка при повороте.
            for (int i = 0; i < 9; i++) {
                this.sliderTextures[i] = (Texture)Resources.Load("Textures/Interfaces/Bar_2/Bar_0" + i);
            }

        } else {

            for (int i = 0; i < 9; i++) {
                this.sliderTextures[i] = (Texture)Resources.Load("Textures/Interfaces/Bar_1/Bar_0" + i);
            }


        }

        // Fills hitF and hitB and sets the camera's terrain before the first Update reads them.
        // The returned direction is not needed here.
        Direction();

    }
		 
	/// <summary>
	/// The order of steps matters. Speed is cached first, stance picks the direction and hit,
	/// CheckSurfaceOn reads the previous Direction hits, and Direction then refreshes them while
	/// rebuilding targetRotation, so steering and small-jump pitch are layered on a fresh target
	/// each frame.
	/// </summary>
	void Update ()
    {
        
        //Получение скорости сноубордиста.
        info.velocity = mRigid.velocity.magnitude;

        //Настройка для Regular / Goofy
        if (animator.idleStay) {
            // Goofy (idleStay true) rides along transform.forward and uses the back hit; Regular
            // reverses both.
            pointDirect     = this.pointGoofy;
            this.moveDirection    = mTrans.forward;
            this.hitCurrent       = this.hitB;
            this.pointInCurrent   = this.pointInGoofy;
            this.breakingSnow.localEulerAngles = new Vector3(323, 0, 0);
        } else {
			pointDirect      = this.pointRegular;
			this.moveDirection     = -mTrans.forward;
            this.hitCurrent        = this.hitF;
            this.pointInCurrent    = this.pointInRegular;
            this.breakingSnow.localEulerAngles = new Vector3(323, 180, 0);
		}

        //Проверка атрибутов.
        this.info.onSurface = this.CheckSurfaceOn(info.onSurface);
        this.CheckStand();
        //Изменения позиции игрока/сноуборда по горному склону.
        this.targetRotation = mRigid.rotation;
        if (info.velocity > 0) {
            // Looks along the front hit point minus the back hit point, so the board follows the
            // slope between the two rays.
            this.targetRotation.SetLookRotation(this.Direction(), Vector3.up);
        }
        
        //Усредненение координат X за последние 10 кадров.
        this.SetAverageXFrom10();

        //Y поверхности
        info.surfaceY = this.hitF.point.y;

        //Здесь у игрока определяются тени.
        this.CheckLightMaps();

        //Здесь отображаются аудио 'ветер, свист ветра'.
        SoundsController.sounder.AudioCharacter();

        //Тут отображаются анимации!!!!
        animator.playAnimations();

        // Sums acceleration times deltaTime over the events queued since the last frame; yPosition
        // ends as the Y of that sum.
        if (controls == 1) {

            Vector3 downVelocity = Vector3.zero;

            for (int i = 0; i < Input.accelerationEventCount; i++) {

                AccelerationEvent ae = Input.GetAccelerationEvent(i);
                downVelocity += ae.acceleration * ae.deltaTime;
                this.yPosition = downVelocity.y;

            }

        }


        // breakOn is set by the previous FixedUpdate, so while braking, trick input and steering
        // pause.
        if (info.breakOn || info.fallingOn) {
            return;
        }

        //Проверка нажатия кнопки трюков.
        var endTouch = false;
        
        // A press only counts while tricks are allowed, so jump_prew stays false otherwise and the
        // slider code below does not run.
        if (CursorController.cursorController.jumpJoy == CursorController.JumpJoy.Down && canTricks) {
            this.startTouchTime = Time.timeSinceLevelLoad;
            this.jump_prew = true;
            CursorController.cursorController.trickSliderOn = true;

        }

        // A release is handled whatever canTricks is; it hides the slider and shows frame 0.
        if (CursorController.cursorController.jumpJoy == CursorController.JumpJoy.Up) {
            this.jump_prew = false;
            endTouch = true;
            CursorController.cursorController.aTricks = this.sliderTextures[0];
            CursorController.cursorController.trickSliderOn = false;

        }

        float pressTime;
        // The slider fills over 3.5 s. Example: after 1.75 s, InverseLerp gives 0.5 and Lerp gives
        // 4, so the index is 4. The cast truncates, so frame 8 appears only from 3.5 s on.
        if (this.jump_prew) {

            if (canTricks) {

                //Выбирается трюки с перемещением шкалы.
                pressTime = Time.timeSinceLevelLoad - this.startTouchTime;
                CursorController.cursorController.trickSliderColor = Color.Lerp(
                                                                                new Color(0.18f, 0.45f, 0.73f, 1f),
                                                                                new Color(1f, 0.49f, 0.07f, 1f),
                                                                                Mathf.InverseLerp(0, 3.5f, pressTime)
                                                                            );

                //Продолжительность нажатия на шкале.
                this.sliderIndex = (int)Mathf.Lerp(0, 8, Mathf.InverseLerp(0, 3.5f, pressTime));
                CursorController.cursorController.aTricks = this.sliderTextures[this.sliderIndex];

            } else {
                CursorController.cursorController.trickSliderColor = Color.green;
                CursorController.cursorController.aTricks = this.sliderTextures[0];

            }

        }
        
        //Касание экрана , анимации трюков.
        if (animator.isTrick || endTouch && checkTricks(Time.timeSinceLevelLoad - this.startTouchTime, this.sliderIndex)) {
            return;
        }

        // On the ground, a release that started no trick begins a small jump, but only if one is
        // not already running.
        if (info.flyingState == UpDown.Land || info.flyingState == UpDown.Micro) {

            //На земле.
            if (endTouch && !info.smallJump) {

                animator.PlayJumpUPAnimation();
                info.smallJumpTime = Time.timeSinceLevelLoad;
                info.smallJump = true;               // Малый прыжок.

            }
            
        } else if (info.flyingState == UpDown.Up) {

            //Во время взлета.
            if (endTouch && info.turn == 0 && Time.timeSinceLevelLoad - info.flyTime > 0.5f) {
                animator.PlayJumpFunAnimation();
                
            }

        }

        //Наклон при малом прыжке.
        if (info.smallJump && Time.timeSinceLevelLoad - info.smallJumpTime < 0.24f) {
            Vector3 euler = this.targetRotation.eulerAngles;

            if (animator.idleStay) {
                this.targetRotation = Quaternion.Euler(euler.x - Time.deltaTime * 400, euler.y, euler.z);
            } else {
                this.targetRotation = Quaternion.Euler(euler.x + Time.deltaTime * 400, euler.y, euler.z);
            }
            return;

        }

        // Clearing this is also what stops FixedUpdate from re-applying the small-jump velocity,
        // which it does every step from 0.1667 s until now.
        info.smallJump = false;

        //Вращение на доске.
        this.Turns();

        Debug.DrawRay(this.mTrans.position, this.moveDirection*10, Color.green);
        Debug.DrawRay(this.mRigid.position, this.mRigid.velocity, Color.blue);

    }

    /// <summary>
    /// Each step either decays speed while falling, or rotates toward the target and then applies
    /// one of: a small-jump impulse, or ground steering and braking followed by snap and wall
    /// checks. Time.deltaTime here is the fixed step.
    /// </summary>
    void FixedUpdate() {

        if (info.fallingOn) {
            // Speed drops 4% from the speed cached in Update; for example, 20 becomes 19.2.
            // Several fixed steps in one frame all use the same cached value.
            this.mRigid.velocity = this.mRigid.velocity.normalized * info.velocity * 0.96f;
            return;
        }

        //Ограничение максимальной скорости.
        if (info.velocity > maxSpeed) {
            mRigid.velocity = Vector3.ClampMagnitude(mRigid.velocity, maxSpeed);
        }

        // Rotation rates per axis differ by state: fast on the ground, slower in the air, and free
        // spinning when steering at speed more than 0.5 s after takeoff.
        if (info.flyingState == UpDown.Land || info.flyingState == UpDown.Micro) {
            this.BaseRotate(10, 40, 10);

        } else if (Time.timeSinceLevelLoad - info.flyTime > 0.5f) {

            if (Mathf.Approximately(info.turn, 0) || info.velocity < 10) {
                this.BaseRotate(5, 20, 5);
            } else {
                //Вращение в полете.
                var dir = head.position - mRigid.position;
                // Rotates by Euler angles along the body-to-head direction, scaled by turn and by
                // Lerp(80, 300, 0.6), which is 212 degrees per second.
                mTrans.Rotate(dir.normalized * info.turn * Time.deltaTime * Mathf.Lerp(80, 300, 0.6f), Space.World);
            }

        } else if (info.flyingState == UpDown.Up) {
            this.BaseRotate(5, 10, 5);

        } else {
            this.BaseRotate(20, 40, 20);
        }

        //Малый прыжок.
        if (info.smallJump && Time.timeSinceLevelLoad - info.smallJumpTime >= 0.16666f) {

            if (info.velocity < 5) {
                this.mRigid.velocity = this.moveDirection.normalized * 5 + this.mTrans.up * Mathf.Lerp(4, 5, jumpability);
            } else if (info.velocity < 12) {
                this.mRigid.velocity = this.moveDirection.normalized * WRONG_DOWN_VELOCITY + this.mTrans.up * Mathf.Lerp(3, 4, jumpability);
            } else {
                this.mRigid.velocity = this.mRigid.velocity + this.mTrans.up * Mathf.Lerp(1.5f, 2.8f, jumpability);
            }

            // Skips braking, snap and wall checks while the impulse is active.
            return;
        }

        var turnAbs = Mathf.Abs(info.turn);
        // Reset every step, so braking effects last only while one of the brake branches below
        // keeps it set.
        info.breakOn = false;
        
        //Настройка тормозов.
        var velocityMagnitude = this.mRigid.velocity.magnitude;

        if (info.flyingState == UpDown.Land || info.flyingState == UpDown.Micro) {

            // Skipped for 1 s after longer landings, so the body keeps its landing velocity
            // instead of being steered.
            if (this.corVelocity) {

                // Cursor scheme: the cursor pulled near the bottom (y below -0.9) and centred (|x|
                // below 0.6) above speed 5 brakes 3% per step, and otherwise steering damps speed.
                // Here the two exclude each other; in the other schemes both can apply, giving
                // 0.97 times dumpSpeedCanting.
                if (controls == 0) {

                    //Стоп.
                    if (CursorController.cursorController.mPosition.y < -0.9f && Mathf.Abs(CursorController.cursorController.mPosition.x) < 0.6f && info.velocity > 5 && !info.smallJump) {
                        velocityMagnitude *= 0.97f;
                        info.breakOn = true;
                    } else if (turnAbs > 0.01f) {
                        velocityMagnitude *= dumpSpeedCanting;
                    }

                } else {

                    if (turnAbs > 0.01f) {
                        velocityMagnitude *= dumpSpeedCanting;
                    }

                    //Стоп
                    if (CursorController.cursorController.breaking && info.velocity > 5 && !info.smallJump) {
                        velocityMagnitude *= 0.97f;
                        info.breakOn = true;
                    }

                }

                // Inside the canting window, velocity is turned fully onto the board direction.
                // Otherwise it is blended by turnability; a blend of two differing unit vectors is
                // shorter than 1, so misalignment also costs speed.
                if (turnAbs > deltaAngleCanting[0] && turnAbs < deltaAngleCanting[1]) {
                    this.mRigid.velocity = this.moveDirection * velocityMagnitude;
                } else {
                    this.mRigid.velocity = Vector3.Lerp(this.mRigid.velocity.normalized, this.moveDirection, turnability) * velocityMagnitude;
                }


            }
        }

        //Снег при торможении.
        if (info.breakOn) {
            // Uses the particle system on the Braking_snow child.
            this.breakingSnow.particleSystem.Play();
        } else {
            this.breakingSnow.particleSystem.Stop();
        }

        if (snap != Vector3.zero) {
            // The factor is 50 times the fixed step; at a 0.02 step that is 1, so the lift
            // completes in one step because Lerp clamps t.
            mRigid.MovePosition(Vector3.Lerp(mRigid.position, snap, Time.deltaTime * 50));
        }

        //Проверка препятствий на доске.
        if (info.velocity > 10) {

            var start = mTrans.position + new Vector3(0, 1.3f, 0);
            var ray = new Ray(start, this.moveDirection);
            var distCheck = Mathf.Lerp(1.7f, 3, Mathf.InverseLerp(20, 50, velocityMagnitude));
            Debug.DrawRay(start, this.moveDirection*distCheck, Color.red);

            RaycastHit hit;
            // Only terrain-layer hits count, and only after the 3 s cooldown.
            if (Physics.Raycast(ray, out hit, distCheck, LAYER_MASK) && Time.timeSinceLevelLoad - this.timeWall > 3) {

                var vectorToPoint = hit.point - start;

                Vector3 reflected = Vector3.Reflect(vectorToPoint, hit.normal).normalized;

                const float REDUCE_SPEED_FACTOR = 0.4f;

                var reduceSpeed = velocityMagnitude * REDUCE_SPEED_FACTOR;
                // The hit vector is mirrored about the surface normal, and speed is cut to 40%;
                // for example, 25 becomes 10.
                this.mRigid.velocity = reflected * reduceSpeed;
                timeWall = Time.timeSinceLevelLoad;

                Debug.DrawRay(hit.point, reflected, Color.white, 20);
                Debug.Log("Wall collision. Time: " + hit.collider.name);
            }

        }

    }

    //Вращение сноуборда в нормальном состоянии.
    private void BaseRotate(int dX, int dY, int dZ) {
        this.mRigid.MoveRotation(Quaternion.Euler(Mathf.LerpAngle(this.mRigid.rotation.eulerAngles.x, targetRotation.eulerAngles.x, Time.deltaTime * dX),
                Mathf.LerpAngle(this.mRigid.rotation.eulerAngles.y, targetRotation.eulerAngles.y, Time.deltaTime * dY),
                Mathf.LerpAngle(this.mRigid.rotation.eulerAngles.z, targetRotation.eulerAngles.z, Time.deltaTime * dZ)
                ));
    }
    
    //Направление доски по склону.
    private Vector3 Direction() {

        // A ray that misses leaves its point at Vector3.zero.
        var hitPointF = Vector3.zero;
        var hitPointB = Vector3.zero;

        // Both rays start 3 above their ray points, so they still find the terrain when a point
        // has sunk slightly below it.
        var rayStartF = new Vector3(this.trRayForward.position.x, this.trRayForward.position.y + upRayPoint, this.trRayForward.position.z);
        
        var isHitF = Physics.Raycast(rayStartF, -Vector3.up, out this.hitF, RAY_LENGTH, LAYER_MASK);
        
        if (isHitF) {

            hitPointF = this.hitF.point;
            // Only the front hit sets the camera's terrain.
            this.camController.currentTerrain = this.hitF.transform;

            Debug.DrawLine(rayStartF, this.hitF.point, Color.red);
        }
        
        var rayStartB = new Vector3(this.trRayBack.position.x, this.trRayBack.position.y + upRayPoint, this.trRayBack.position.z);
        bool isHitB = Physics.Raycast(rayStartB, -Vector3.up, out this.hitB, RAY_LENGTH, LAYER_MASK);

        if (isHitB) {
            hitPointB = this.hitB.point;
            Debug.DrawLine(rayStartB, this.hitB.point, Color.red);
        }

        // With both rays missing, the rider is off all terrain. The run ends with a death sound
        // and menu timer, and disabling this component stops Update and FixedUpdate.
        if (!isHitF && !isHitB) {
            CursorController.cursorController.StartToMenuTimer(Base.texts[43], 0.1f);
            SoundsController.sounder.PlaySexSound("death", 10);
            CursorController.cursorController.EndOfLocationSettings_Easy();
            this.enabled = false;
        }

        return hitPointF - hitPointB;

    }

    //Проверка нахождения игрока на поверхности спуска.
    private bool CheckSurfaceOn(bool previous) {

        bool isOn = true;
        
        distF = this.hitF.distance - upRayPoint;
        distB = this.hitB.distance - upRayPoint;
        snap = Vector3.zero;

        Vector3 velocityEndPoint, velocityEndPointProjected;

        const float DISTFOWARD = 10f; 
        // Ray normalises the velocity, so with zero velocity velProjected becomes zero, info.dot
        // becomes 0 and CheckStand cannot switch stance.
        var ray = new Ray(mTrans.position, mRigid.velocity);
        velocityEndPoint = ray.GetPoint(DISTFOWARD);

        velocityEndPointProjected = new Vector3(velocityEndPoint.x, mTrans.position.y, velocityEndPoint.z);
        velProjected = (velocityEndPointProjected - mTrans.position).normalized;

        // Airborne only when both ray points are more than 0.25 above the terrain.
        if (distF > 0.25f && distB > 0.25f) {

            //Игрок в воздухе.
            isOn = false;

        }
        else if (distF < -0.02f || distB < -0.02f) {

            //Подтягиваем игрока к поверхности.
            // The lift is the depth of the deeper ray point, front or back.
            snap = mTrans.position + Vector3.up * Mathf.Abs(Mathf.Min(distF, distB));

        }

        if (!isOn) {

            // This per-frame state is overwritten below on the frame of a transition.
            info.flyingState = Time.timeSinceLevelLoad - info.flyTime < 0.7f ? UpDown.Up : UpDown.Down;
            
        } else {
            info.flyingState = UpDown.Land;
        }

        // Effects run only when the state changes.
        if (isOn != previous) {

            //Приземление.
            if (isOn) {
                this.animator.PlayDownAnimation(this.info.flyTime);
                this.info.flyingState = UpDown.Land;
                this.info.turnTime = 0;

                float dTime = Time.timeSinceLevelLoad - info.flyTime;
                if (dTime > 0.5f) {

                    // Called by name, so renaming SetRightCorVelocity breaks this without a
                    // compile error. Steering stays off for 1 s.
                    Invoke("SetRightCorVelocity", 1);

                    this.corVelocity = false;

                    SoundsController.sounder.PlayDownSound(info.flyTime);

                    this.landingSnow.position = this.mTrans.position;
                    this.landingSnow.rotation = this.mTrans.rotation;
                    this.landingSnow.particleSystem.Play();

                }

                // Flights longer than 1 s are checked for a fall and added to the best flight
                // time. Example: 1.2 s sets longJump and also gets the effects above.
                if (dTime > 1) {

                    this.CheckDown(dTime);
                    this.info.longJump = true;

                    CursorController.cursorController.best.timeFly += dTime;

                } else {
                    this.info.longJump = false;
                }

            } else {
                //Отрыв от поверхности.
                this.info.flyingState = Physics.Raycast(this.pointIn.position, pointDirect.position - pointIn.position, 2.5f, LAYER_MASK) ? UpDown.Micro : UpDown.Up;
                // flyTime is the takeoff time for the Up/Down split and for every air delay.
                this.info.flyTime = Time.timeSinceLevelLoad;
                this.info.longJump = false;

                boardSnow.SetJumpTimer();
            }
            
        }
        return isOn;
    }

    //Определяет тень под игроком.
    public void CheckLightMaps() {

        if (this.hitCurrent.transform == null ||
            this.hitCurrent.transform.renderer == null ||
            !this.hitCurrent.transform.CompareTag("NoHeadCollision"))
            return;

        var ter = this.hitCurrent.transform.renderer;

        if (ter.lightmapIndex < 4) {
            var data = LightmapSettings.lightmaps[ter.lightmapIndex];

            var light = data.lightmapFar;
            var lightmapCoord = this.hitCurrent.lightmapCoord;

            var colMetr = light.GetPixelBilinear(lightmapCoord.x, lightmapCoord.y);
            // Red at redMax gives 0 and red at redMin gives 1. Example: redMax 0.8, redMin 0.2 and
            // red 0.5 give 0.5.
            info.shadowLerpIndex = Mathf.InverseLerp(redMax, redMin, colMetr.r);

            RaycastHit hit;

            // A second ray, 3 long along the body's down axis, from the camera locator.
            if (Physics.Raycast(camLocator.position, -mTrans.up, out hit, 3f, LAYER_MASK)) {

                if (hit.transform.CompareTag("Rock")) {
                    info.terrainRocks = true;
                } else {
                    // The second sample uses this hit's coordinates but the first surface's
                    // lightmap and material.
                    lightmapCoord = hit.lightmapCoord;

                    colMetr = light.GetPixelBilinear(lightmapCoord.x, lightmapCoord.y);
                    info.shadowCenterLerpIndex = Mathf.InverseLerp(redMax, redMin, colMetr.r);

                    Texture2D tex = (Texture2D)ter.material.GetTexture("_BlendMaskTex");

                    if (tex != null) {
                        colMetr = tex.GetPixelBilinear(lightmapCoord.x, lightmapCoord.y);
                        // At or above the green threshold, the blend mask marks rock.
                        info.terrainRocks = (colMetr.g >= green);
                    }

                }

            }

        }

        // Suns change only while the back ray point is within 1.5 of the terrain, so they keep
        // their last intensity in the air.
        if (this.distB < 1.5f) {

            //При наличии тени интенсивность солнечных лучей.
            for (var i = 0; i < this.suns.Length; i++) {
                // Example: an original intensity of 0.9 and an index of 0.5 give 0.6.
                this.suns[i].intensity = Mathf.Lerp(this.sunsMaxIntens[0, i], this.sunsMaxIntens[1, i], info.shadowLerpIndex);
            }

        }

    }

    //Восстановление управления скоростью после приземления.
    private void SetRightCorVelocity() {
        // Runs 1 s after a landing through Invoke.
        corVelocity = true;
    }

    //Проверка приземления на падение.
    private void CheckDown(float dTime) {

        // Too fast at landing: above DOWN_VELOCITY_FALL.
        if (info.velocity > DOWN_VELOCITY_FALL && !this.IsInvoking("Prew_RagDoll")) {

            Debug.Log("Wrong down velocity: " + info.velocity);

            CursorController.cursorController.StartMessageTimer(Base.texts[13], CursorController.cursorController.COLOR_ALARM);
            Invoke("Prew_RagDoll", 0.15f);

        }


        // After flights over 2 s, the board must line up with the velocity at least as well as
        // boardDot.
        if (info.dot < this.boardDot && dTime > 2f && !this.IsInvoking("Prew_RagDoll")) {

            CursorController.cursorController.StartMessageTimer(Base.texts[14], CursorController.cursorController.COLOR_ALARM);
            Invoke("Prew_RagDoll", 0.15f);

        }

        // Landing on rock after flights over 2.5 s.
        if (info.terrainRocks && dTime > 2.5f && !this.IsInvoking("Prew_RagDoll")) {

            CursorController.cursorController.StartMessageTimer(Base.texts[115], CursorController.cursorController.COLOR_ALARM);
            Invoke("Prew_RagDoll", 0.15f);

        }

    }

    //Проверяет положение сноуборда относительно направления скорости.
    private void CheckStand() {

        Vector3 velocityEndPoint, velocityEndPointProjected;

        const float DISTFOWARD = 10f;
        var ray = new Ray(this.mTrans.position, this.moveDirection);

        velocityEndPoint = ray.GetPoint(DISTFOWARD);
        velocityEndPointProjected = new Vector3(velocityEndPoint.x, this.mTrans.position.y, velocityEndPoint.z);
        Vector3 velocityProjected = (velocityEndPointProjected - this.mTrans.position).normalized;

        info.dot = Vector3.Dot(velocityProjected, this.velProjected);

        //Смена стойки Goofy/ Regular.
        if (info.dot < 0.5f && info.dot < -0.5f) {

            animator.idleStay = !animator.idleStay;

            // Stops a stand change already running before starting the new one.
            this.animator.StopAllCoroutines();

            if (animator.idleStay) {

                //Go Goofy Stand
                this.animator.StartCoroutine(animator.SetGoofyStand());
                this.camController.SetCurrentStable(true);

            } else {

                //Go Regular Stand
                this.animator.StartCoroutine(animator.SetRegularStand());
                this.camController.SetCurrentStable(false);

            }

            this.boardSnow.SetDefaultDatas();

        }

    }

    //Повороты сноуборда.
    private void Turns() {

        float angle;
        float turnVelocity;

        if (controls == 1) {
            
            var accelaration = Input.acceleration;

            // Dead zone of 0.06, with 20% easing per frame toward ±0.5 or 0. Example: tilting
            // right from 0 gives 0.1 and then 0.18.
            if (accelaration.x > 0.06f) {
                info.turn = Mathf.Lerp(info.turn, 0.5f, 0.2f);
            } else if (Input.acceleration.x < -0.06f) {
                info.turn = Mathf.Lerp(info.turn, -0.5f, 0.2f);
            } else {
                info.turn = Mathf.Lerp(info.turn, 0, 0.2f);
            }

            // 1.25 times turn, or 0.2 times while the trick button is held.
            turnVelocity = (!this.jump_prew ? info.turn * 1.25f : info.turn * 0.2f) * Time.deltaTime * sensibility;
            angle = turnVelocity * 100 * Mathf.Clamp(info.velocity, 1, 10);


        } else if (controls == 0) {

            const float JUMP_TURN_X_FACTOR = 5f;
            const float TURN_FACTOR = 50f;

            info.turn = CursorController.cursorController.mPosition.x;
            // Cursor x, divided by 5 while the trick button is held. Example: turn 0.5, a 0.016
            // frame, sensibility 1 and speed 20 give turnVelocity 0.008 and angle 4.
            turnVelocity = (!this.jump_prew ? info.turn : info.turn/JUMP_TURN_X_FACTOR) * Time.deltaTime * sensibility;
            angle = turnVelocity * TURN_FACTOR * Mathf.Clamp(info.velocity, 1, 10);

        } else {

            const float JUMP_TURN_X_FACTOR = 5f;
            const float TURN_FACTOR = 400f;

            info.turn = CursorController.cursorController.turn;
            turnVelocity = (!this.jump_prew ? info.turn : info.turn/JUMP_TURN_X_FACTOR) * Time.deltaTime * sensibility;
            // A larger factor, and a minimum speed term of 2 instead of 1.
            angle = turnVelocity * TURN_FACTOR * Mathf.Clamp(info.velocity, 2, 10);

        }

        // Dead zone of 0.01. Roll moves by angle, with the sign set by stance and clamped to ±35.
        // Yaw moves by turnVelocity times 20 times speed clamped to 5..8; in the example above,
        // 0.008 × 20 × 8 = 1.28 degrees.
        if (info.turn > 0.01f || info.turn < -0.01f) {

            var euler = targetRotation.eulerAngles;
            var fZ = Mathf.Clamp(animator.idleStay ? euler.z - angle : euler.z + angle, -35, 35);

            targetRotation = Quaternion.Euler(euler.x, euler.y + turnVelocity * 20 * Mathf.Clamp(info.velocity, 5, 8), fZ);

        }

        SetRaycastPoint();

        // Under the accelerometer, turn only approaches ±0.5, so turnTime stays 0.
        if (Mathf.Approximately(info.turn, 1) || Mathf.Approximately(info.turn, -1)) {

            if (info.turnTime == 0)
                info.turnTime = Time.timeSinceLevelLoad;

        } else {
            info.turnTime = 0;
        }

    }
    
    //Изменение позиции луча при поворотах.
    private void SetRaycastPoint() {
        var localPos = pointDirect.localPosition;

        pointDirect.localPosition = new Vector3(info.turn/2, localPos.y, localPos.z);
    }

    //Усредняем x координату за 10 кадров.
    private void SetAverageXFrom10() {

        // This is a ring index over samplesX. It is pre-incremented, so the first sample goes to
        // slot 1 and slot 0 is written on the tenth call.
        if (++this.indexX == 10)
            this.indexX = 0;

        // Get180Angle converts the 0..360 Euler pitch before storing.
        this.samplesX[this.indexX] = this.animator.Get180Angle(this.mTrans.eulerAngles.x);
        
        if (!(info.turn < 0.5f && info.turn > -0.5f)) 
            return;

        var sum = this.samplesX.Sum();
        // Unfilled slots count as 0 in the mean. averageX eases 10% toward it; for example, a mean
        // of 10 moves it from 0 to 1.
        info.averageX = Mathf.Lerp(info.averageX, sum/10, 0.1f);


    }

    ////////////////////////////////////////////////////////////
    //  Методы трюков.
    ////////////////////////////////////////////////////////////

    public delegate bool TrickCheck(float touchTime, int sliderValue);

    //Падение игрока.
    private void Prew_RagDoll() {

        CursorController.cursorController.best.penalty += 1;
        SoundsController.sounder.PlaySexSound("death", 7);
        animator.FallingON(info.velocity);
        this.jump_prew = false;
        CursorController.cursorController.aTricks = this.sliderTextures[0];
        CursorController.cursorController.trickSliderOn = false;

    }

    //У шлема есть обнаружения на коллизий он запрашивает столкновений.
    public void HeadDetectCollision(String tag_name) {
        // Only above speed 12. The tag is only logged.
        if (this.info.velocity > 12) {

            CursorController.cursorController.StartMessageTimer(Base.texts[15], CursorController.cursorController.COLOR_ALARM);

            Debug.Log("Trigger enter:  " + this.info.velocity + "  " + tag_name);
            Prew_RagDoll();
        }
    }

    //Столкновение с деревьями.
    public void BreakTreesCollision() {
        // Only above speed 12.
        if (this.info.velocity > 12) {

            CursorController.cursorController.StartMessageTimer(Base.texts[16], CursorController.cursorController.COLOR_ALARM);
            Prew_RagDoll();

        }
    }

    /// <summary>
    /// One rotation step toward the slope direction. Its Direction call can also end the run if
    /// both rays miss.
    /// </summary>
    public void EndMover() {
        targetRotation = mRigid.rotation;
        if (info.velocity > 0) {
            targetRotation.SetLookRotation(Direction(), Vector3.up);
        }
        BaseRotate(10, 40, 10);
    }


    /////////////////////////////////////
    //          Tricks
    /////////////////////////////////////

    //Проверка стен.
    private bool CheckWall() {

        bool bRet = false;
        if (this.info.velocity > 15) {
            return false;
        }

        //Расчитываем углы поворота.
        if (this.animator.idleStay) {
            if (this.animator.Get180Angle(this.mTrans.localEulerAngles.x) < -10) {
                bRet = true;
            }
        } else if (this.animator.Get180Angle(this.mTrans.localEulerAngles.x) > 10) {
            bRet = true;
        }

        return bRet;

    }

    //Проверка пропастей.
    private bool CheckCliff() {

        if (info.velocity < 5) {
            return false;
        }

        //Расчитывает углы поворотов.
        if (this.animator.idleStay) {
            if (this.animator.Get180Angle(this.mTrans.localEulerAngles.x) < -17) {
                return false;
            }
        } else if (this.animator.Get180Angle(this.mTrans.localEulerAngles.x) > 17) {
            return false;
        }

        //Если нету противоречий.
        return true;

    }

    /// <summary>
    /// Each check casts 100 down from pointInCurrent; distDown stays -1 on a miss. Cliff tricks
    /// need slider 3 or more, which comes from a hold of at least 1.3125 s (3/8 of 3.5 s). In the
    /// air while rising: more than 25 gives 3 points and more than 12 gives 1.5.
    /// </summary>
    public bool checkTricks_Tutorial(float touchTime, int sliderValue) {

        float distDown = -1;
        bool isOk = false;
        RaycastHit hit;

        if (Physics.Raycast(this.pointInCurrent.position, -Vector3.up, out hit, 100, LAYER_MASK)) {
            distDown = hit.distance;
        }

        //Распознование препятсвий.
        if (sliderValue >= 3 && CheckCliff()) {

            float points;

            if (distDown > 25 && info.flyingState == UpDown.Up) {
                this.animator.PlayJumpBackLong(distDown);

                points = 3;
                CursorController.cursorController.StartTrick(points);
                SoundsController.sounder.PlaySexSound("joy", 8);

                isOk = true;

            } else if (distDown > 12 && info.flyingState == UpDown.Up) {
                this.animator.PlayJumpBackSmall(distDown);

                points = 1.5f;
                CursorController.cursorController.StartTrick(points);
                SoundsController.sounder.PlaySexSound("joy", 4);

                isOk = true;
            }

            // This is the near-ground case. hitCurrent.distance - upRayPoint < 1 means the surface
            // is within 1 of the ray point.
            if (distDown < 5 && distDown > 0 && info.velocity > 7 && hitCurrent.distance - upRayPoint < 1) {

                this.animator.PlayJumpTurnForw();

                points = 1;
                CursorController.cursorController.StartTrick(points);

                isOk = true;

            }

        }

        // Every variant ends this way when a trick started.
        if (isOk) {
            info.trickOn = true;
            if (this.blur != null)
                this.blur.blurAmount = 0.4f;
        }

        return isOk;

    }

    /// <summary>
    /// Only the near-ground tier. At slider 3 it still reports a trick, with 0 points and no
    /// animation; from 4 up it gives 2 points.
    /// </summary>
    public bool checkTricks_Normal_1(float touchTime, int sliderValue) {

        float distDown = -1;
        bool isOk = false;
        RaycastHit hit;

        if (Physics.Raycast(this.pointInCurrent.position, -Vector3.up, out hit, 100, LAYER_MASK)) {
            distDown = hit.distance;
        }
        
        if (sliderValue >= 3 && CheckCliff()) {
            float points = 0;
            if (distDown < 5 && distDown > 0 && info.velocity > 7 && hitCurrent.distance - upRayPoint < 1) {
                if (sliderValue > 3) {
                    this.animator.PlayJumpTurnForw();
                    points = 2;
                }
                CursorController.cursorController.StartTrick(points);
                isOk = true;
            }

        }

        if (isOk) {
            info.trickOn = true;
            if (this.blur != null)
                this.blur.blurAmount = 0.4f;
        }

        return isOk;

    }

    /// <summary>
    /// Adds the height tiers: from slider 4, 5 points above 25 and 3.5 above 12. At slider 3 each
    /// tier scores 0 with no animation but still returns true.
    /// </summary>
    public bool checkTricks_Normal_2(float touchTime, int sliderValue) {

        float distDown = -1;
        bool isOk = false;
        RaycastHit hit;

        if (Physics.Raycast(this.pointInCurrent.position, -Vector3.up, out hit, 100, LAYER_MASK)) {
            distDown = hit.distance;
        }

        if (sliderValue >= 3 && CheckCliff()) {

            float points = 0;

            if (distDown > 25 && info.flyingState == UpDown.Up) {
                //Прыжок с высокого места.

                if (sliderValue > 3) {
                    this.animator.PlayJumpBackLong(distDown);
                    points = 5;
                }

                CursorController.cursorController.StartTrick(points);
                SoundsController.sounder.PlaySexSound("joy", 8);

                isOk = true;

            } else if (distDown > 12 && info.flyingState == UpDown.Up) {
                //Из среднего.

                if (sliderValue > 3) {
                    this.animator.PlayJumpBackSmall(distDown);
                    points = 3.5f;
                }

                CursorController.cursorController.StartTrick(points);
                SoundsController.sounder.PlaySexSound("joy", 4);

                isOk = true;
            }


            if (distDown < 5 && distDown > 0 && info.velocity > 7 && hitCurrent.distance - upRayPoint < 1) {

                if (sliderValue > 3) {
                    this.animator.PlayJumpTurnForw();
                    points = 2;
                }

                CursorController.cursorController.StartTrick(points);
                isOk = true;

            }

        }

        if (isOk) {
            info.trickOn = true;
            if (this.blur != null)
                this.blur.blurAmount = 0.4f;
        }

        return isOk;

    }

    /// <summary>
    /// Tests the wall first, from slider 1. Above 2 it plays the back turn for 5 points; otherwise
    /// it scores 0. The else means a wall hit stops the cliff checks.
    /// </summary>
    public bool checkTricks_Normal_3(float touchTime, int sliderValue) {

        float distDown = -1;
        bool isOk = false;
        RaycastHit hit;

        if (Physics.Raycast(this.pointInCurrent.position, -Vector3.up, out hit, 100, LAYER_MASK)) {
            distDown = hit.distance;
        }

        //Проверка стен и препятсвий.
        if (sliderValue > 0 && CheckWall()) {

            float points = 0;

            if (sliderValue > 2) {

                this.animator.PlayJumpTurnBack();
                points = 5;

            }

            CursorController.cursorController.StartTrick(points);
            isOk = true;

        } else if (sliderValue >= 3 && CheckCliff()) {

            float points = 0;

            if (distDown > 25 && info.flyingState == UpDown.Up) {

                if (sliderValue > 3) {
                    this.animator.PlayJumpBackLong(distDown);
                    points = 5;
                }

                CursorController.cursorController.StartTrick(points);
                SoundsController.sounder.PlaySexSound("joy", 8);

                isOk = true;

            } else if (distDown > 12 && info.flyingState == UpDown.Up) {

                if (sliderValue > 3) {
                    this.animator.PlayJumpBackSmall(distDown);
                    points = 3;
                }

                CursorController.cursorController.StartTrick(points);
                SoundsController.sounder.PlaySexSound("joy", 4);

                isOk = true;
            }


            if (distDown < 5 && distDown > 0 && info.velocity > 7 && hitCurrent.distance - upRayPoint < 1) {

                if (sliderValue > 3) {
                    this.animator.PlayJumpTurnForw();
                    points = 2;
                }

                CursorController.cursorController.StartTrick(points);
                isOk = true;

            }

        }

        if (isOk) {
            info.trickOn = true;
            if (this.blur !=  null)
                this.blur.blurAmount = 0.4f;
        }

        return isOk;

    }

    /// <summary>
    /// Like the previous check, but the near-ground tier always animates: 3 points below slider 4,
    /// and the hand variant for 4 points from 4.
    /// </summary>
    public bool checkTricks_Normal_4(float touchTime, int sliderValue) {

        float distDown = -1;
        bool isOk = false;
        RaycastHit hit;

        if (Physics.Raycast(this.pointInCurrent.position, -Vector3.up, out hit, 100, LAYER_MASK)) {
            distDown = hit.distance;
        }

        //Проверка стен и препятсвий.
        if (sliderValue > 0 && CheckWall()) {

            float points = 0;

            if (sliderValue > 2) {

                this.animator.PlayJumpTurnBack();
                points = 5;

            }

            CursorController.cursorController.StartTrick(points);
            isOk = true;

        } else if (sliderValue >= 3 && CheckCliff()) {

            float points = 0;

            if (distDown > 25 && info.flyingState == UpDown.Up) {
                //С высоты.

                if (sliderValue > 3) {
                    this.animator.PlayJumpBackLong(distDown);
                    points = 5;
                }

                CursorController.cursorController.StartTrick(points);
                SoundsController.sounder.PlaySexSound("joy", 8);

                isOk = true;

            } else if (distDown > 12 && info.flyingState == UpDown.Up) {

                if (sliderValue > 3) {
                    this.animator.PlayJumpBackSmall(distDown);
                    points = 3;
                }

                CursorController.cursorController.StartTrick(points);
                SoundsController.sounder.PlaySexSound("joy", 4);

                isOk = true;
            }


            if (distDown < 5 && distDown > 0 && info.velocity > 7 && hitCurrent.distance - upRayPoint < 1) {

                if (sliderValue < 4) {
                    this.animator.PlayJumpTurnForw();
                    points = 3;
                } else {
                    this.animator.PlayJumpTurnForwHand();
                    points = 4;
                }

                CursorController.cursorController.StartTrick(points);
                isOk = true;

            }

        }

        if (isOk) {
            info.trickOn = true;
            if (this.blur !=  null)
                this.blur.blurAmount = 0.4f;
        }

        return isOk;

    }

    /// <summary>
    /// Splits every cliff tier at slider 4. Long: 5 or 8 points. Small: 3 or 5. Near-ground: 2 or
    /// 4.
    /// </summary>
    public bool checkTricks_Normal_5(float touchTime, int sliderValue) {

        float distDown = -1;
        bool isOk = false;
        RaycastHit hit;

        if (Physics.Raycast(this.pointInCurrent.position, -Vector3.up, out hit, 100, LAYER_MASK)) {
            distDown = hit.distance;
        }

        //Проверка стен и препятсвий.
        if (sliderValue > 0 && CheckWall()) {

            float points = 0;

            if (sliderValue > 2) {

                this.animator.PlayJumpTurnBack();
                points = 5;

            }

            CursorController.cursorController.StartTrick(points);
            isOk = true;

        } else if (sliderValue >= 3 && CheckCliff()) {

            float points = 0;

            if (distDown > 25 && info.flyingState == UpDown.Up) {
                //С высоты.

                if (sliderValue < 4) {
                    this.animator.PlayJumpBackLong(distDown);
                    points = 5;
                } else {
                    this.animator.PlayJumpTurnBackLong(distDown);
                    points = 8;
                }

                CursorController.cursorController.StartTrick(points);
                SoundsController.sounder.PlaySexSound("joy", 8);

                isOk = true;

            } else if (distDown > 12 && info.flyingState == UpDown.Up) {

                if (sliderValue < 4) {
                    this.animator.PlayJumpBackSmall(distDown);
                    points = 3;
                } else {
                    this.animator.PlayJumpTurnBackSmall(distDown);
                    points = 5;
                }

                CursorController.cursorController.StartTrick(points);
                SoundsController.sounder.PlaySexSound("joy", 4);

                isOk = true;
            }


            if (distDown < 5 && distDown > 0 && info.velocity > 7 && hitCurrent.distance - upRayPoint < 1) {

                if (sliderValue < 4) {
                    this.animator.PlayJumpTurnForw();
                    points = 2;
                } else {
                    this.animator.PlayJumpTurnForwHand();
                    points = 4;
                }

                CursorController.cursorController.StartTrick(points);
                isOk = true;

            }

        }

        if (isOk) {
            info.trickOn = true;
            if (this.blur !=  null)
                this.blur.blurAmount = 0.4f;
        }

        return isOk;

    }

    /// <summary>
    /// The wall tier now splits at slider 2: the back turn for 5 points at slider 1, and the hand
    /// variant for 9 from 2.
    /// </summary>
    public bool checkTricks_Normal_6(float touchTime, int sliderValue) {

        float distDown = -1;
        bool isOk = false;
        RaycastHit hit;

        if (Physics.Raycast(this.pointInCurrent.position, -Vector3.up, out hit, 100, LAYER_MASK)) {
            distDown = hit.distance;
        }

        //Проверка стен и препятсвий.
        if (sliderValue > 0 && CheckWall()) {

            float points = 0;

            if (sliderValue < 2) {

                this.animator.PlayJumpTurnBack();
                points = 5;

            } else {

                this.animator.PlayJumpTurnBack_withHand();
                points = 9;

            }

            CursorController.cursorController.StartTrick(points);
            isOk = true;

        } else if (sliderValue >= 3 && CheckCliff()) {

            float points = 0;

            if (distDown > 25 && info.flyingState == UpDown.Up) {
                //С высоты.

                if (sliderValue < 4) {
                    this.animator.PlayJumpBackLong(distDown);
                    points = 5;
                } else {
                    this.animator.PlayJumpTurnBackLong(distDown);
                    points = 8;
                }

                CursorController.cursorController.StartTrick(points);
                SoundsController.sounder.PlaySexSound("joy", 8);

                isOk = true;

            } else if (distDown > 12 && info.flyingState == UpDown.Up) {

                if (sliderValue < 4) {
                    this.animator.PlayJumpBackSmall(distDown);
                    points = 3;
                } else {
                    this.animator.PlayJumpTurnBackSmall(distDown);
                    points = 5;
                }

                CursorController.cursorController.StartTrick(points);
                SoundsController.sounder.PlaySexSound("joy", 4);

                isOk = true;
            }


            if (distDown < 5 && distDown > 0 && info.velocity > 7 && hitCurrent.distance - upRayPoint < 1) {

                if (sliderValue < 4) {
                    this.animator.PlayJumpTurnForw();
                    points = 2;
                } else {
                    this.animator.PlayJumpTurnForwHand();
                    points = 4;
                }

                CursorController.cursorController.StartTrick(points);
                isOk = true;

            }

        }

        if (isOk) {
            info.trickOn = true;
            if (this.blur !=  null)
                this.blur.blurAmount = 0.4f;
        }

        return isOk;

    }

    /// <summary>
    /// Adds a third near-ground step: slider 8, reached only after 3.5 s, plays the Z rotation for
    /// 5 points.
    /// </summary>
    public bool checkTricks_Normal_7(float touchTime, int sliderValue) {

        float distDown = -1;
        bool isOk = false;
        RaycastHit hit;

        if (Physics.Raycast(this.pointInCurrent.position, -Vector3.up, out hit, 100, LAYER_MASK)) {
            distDown = hit.distance;
        }

        //Проверка стен и препятсвий.
        if (sliderValue > 0 && CheckWall()) {

            float points = 0;

            if (sliderValue < 2) {

                this.animator.PlayJumpTurnBack();
                points = 5;

            } else {

                this.animator.PlayJumpTurnBack_withHand();
                points = 9;

            }

            CursorController.cursorController.StartTrick(points);
            isOk = true;

        } else if (sliderValue >= 3 && CheckCliff()) {

            float points = 0;

            if (distDown > 25 && info.flyingState == UpDown.Up) {
                //С высоты.

                if (sliderValue < 4) {
                    this.animator.PlayJumpBackLong(distDown);
                    points = 5;
                } else {
                    this.animator.PlayJumpTurnBackLong(distDown);
                    points = 8;
                }

                CursorController.cursorController.StartTrick(points);
                SoundsController.sounder.PlaySexSound("joy", 8);

                isOk = true;

            } else if (distDown > 12 && info.flyingState == UpDown.Up) {

                if (sliderValue < 4) {
                    this.animator.PlayJumpBackSmall(distDown);
                    points = 3;
                } else {
                    this.animator.PlayJumpTurnBackSmall(distDown);
                    points = 5;
                }

                CursorController.cursorController.StartTrick(points);
                SoundsController.sounder.PlaySexSound("joy", 4);

                isOk = true;
            }


            if (distDown < 5 && distDown > 0 && info.velocity > 7 && hitCurrent.distance - upRayPoint < 1) {

                if (sliderValue < 4) {
                    this.animator.PlayJumpTurnForw();
                    points = 2;
                } else if (sliderValue < 8) {
                    this.animator.PlayJumpTurnForwHand();
                    points = 4;
                } else {
                    this.animator.PlayJumpTurnForwRotationZ();
                    points = 5;
                }

                CursorController.cursorController.StartTrick(points);
                isOk = true;

            }

        }

        if (isOk) {
            info.trickOn = true;
            if (this.blur !=  null) {
                this.blur.blurAmount = 0.4f;
            }
        }

        return isOk;

    }


    /// <summary>
    /// At slider 8, adds rotating height tiers: 10 points above 25 and 7 above 12.
    /// </summary>
    public bool checkTricks_Normal_8(float touchTime, int sliderValue) {

        float distDown = -1;
        bool isOk = false;
        RaycastHit hit;

        if (Physics.Raycast(this.pointInCurrent.position, -Vector3.up, out hit, 100, LAYER_MASK)) {
            distDown = hit.distance;
        }

        //Проверка стен и препятсвий.
        if (sliderValue > 0 && CheckWall()) {

            float points = 0;

            if (sliderValue < 2) {

                this.animator.PlayJumpTurnBack();
                points = 5;

            } else {
                //С handplant.

                this.animator.PlayJumpTurnBack_withHand();
                points = 9;

            }

            CursorController.cursorController.StartTrick(points);
            isOk = true;

        } else if (sliderValue >= 3 && CheckCliff()) {

            float points = 0;

            if (distDown > 25 && info.flyingState == UpDown.Up) {
                //С высоты.

                if (sliderValue < 4) {
                    this.animator.PlayJumpBackLong(distDown);
                    points = 5;
                } else if (sliderValue < 8) {
                    this.animator.PlayJumpTurnBackLong(distDown);
                    points = 8;
                } else {
                    this.animator.PlayJumpTurnBackLongRotate(distDown);
                    points = 10;
                }

                CursorController.cursorController.StartTrick(points);
                SoundsController.sounder.PlaySexSound("joy", 8);

                isOk = true;

            } else if (distDown > 12 && info.flyingState == UpDown.Up) {

                if (sliderValue < 4) {
                    this.animator.PlayJumpBackSmall(distDown);
                    points = 3;
                } else if (sliderValue < 8) {
                    this.animator.PlayJumpTurnBackSmall(distDown);
                    points = 5;
                } else {
                    this.animator.PlayJumpTurnBackSmallRotate(distDown);
                    points = 7;
                }

                CursorController.cursorController.StartTrick(points);
                SoundsController.sounder.PlaySexSound("joy", 4);

                isOk = true;
            }


            if (distDown < 5 && distDown > 0 && info.velocity > 7 && hitCurrent.distance - upRayPoint < 1) {

                if (sliderValue < 4) {
                    this.animator.PlayJumpTurnForw();
                    points = 2;
                } else if (sliderValue < 8) {
                    this.animator.PlayJumpTurnForwHand();
                    points = 4;
                } else {
                    this.animator.PlayJumpTurnForwRotationZ();
                    points = 5;
                }

                CursorController.cursorController.StartTrick(points);
                isOk = true;

            }

        }

        if (isOk) {
            info.trickOn = true;
            if (this.blur !=  null)
                this.blur.blurAmount = 0.4f;
        }

        return isOk;
    }

    /// <summary>
    /// The wall tier gets three steps: 5 points below 2, 9 below 5, and 12 from 5 with the rotating
    /// hand variant.
    /// </summary>
    public bool checkTricks_Normal_9(float touchTime, int sliderValue) {

        float distDown = -1;
        bool isOk = false;
        RaycastHit hit;

        if (Physics.Raycast(this.pointInCurrent.position, -Vector3.up, out hit, 100, LAYER_MASK)) {
            distDown = hit.distance;
        }

        //Проверка стен и препятсвий.
        if (sliderValue > 0 && CheckWall()) {

            float points = 0;

            if (sliderValue < 2) {
                this.animator.PlayJumpTurnBack();
                points = 5;
            } else if (sliderValue < 5) {
                this.animator.PlayJumpTurnBack_withHand();
                points = 9;
            } else {
                this.animator.PlayJumpTurnBack_withHandRotate();
                points = 12;
            }

            CursorController.cursorController.StartTrick(points);
            isOk = true;

        } else if (sliderValue >= 3 && CheckCliff()) {

            float points = 0;

            if (distDown > 25 && info.flyingState == UpDown.Up) {
                //Из высокого.

                if (sliderValue < 4) {
                    this.animator.PlayJumpBackLong(distDown);
                    points = 5;
                } else if (sliderValue < 8) {
                    this.animator.PlayJumpTurnBackLong(distDown);
                    points = 8;
                } else {
                    this.animator.PlayJumpTurnBackLongRotate(distDown);
                    points = 10;
                }

                CursorController.cursorController.StartTrick(points);
                SoundsController.sounder.PlaySexSound("joy", 8);

                isOk = true;

            } else if (distDown > 12 && info.flyingState == UpDown.Up) {
                //Из среднего.

                if (sliderValue < 4) {
                    this.animator.PlayJumpBackSmall(distDown);
                    points = 3;
                } else if (sliderValue < 8) {
                    this.animator.PlayJumpTurnBackSmall(distDown);
                    points = 5;
                } else {
                    this.animator.PlayJumpTurnBackSmallRotate(distDown);
                    points = 7;
                }

                CursorController.cursorController.StartTrick(points);
                SoundsController.sounder.PlaySexSound("joy", 4);

                isOk = true;
            }


            if (distDown < 5 && distDown > 0 && info.velocity > 7 && hitCurrent.distance - upRayPoint < 1) {

                if (sliderValue < 4) {
                    this.animator.PlayJumpTurnForw();
                    points = 2;
                } else if (sliderValue < 8) {
                    this.animator.PlayJumpTurnForwHand();
                    points = 4;
                } else {
                    this.animator.PlayJumpTurnForwRotationZ();
                    points = 5;
                }

                CursorController.cursorController.StartTrick(points);
                isOk = true;

            }

        }

        if (isOk) {
            info.trickOn = true;
            if (this.blur != null)
                this.blur.blurAmount = 0.4f;
        }

        return isOk;

    }

    //Заглушка для трюка.
    public bool checkTricks_None(float touchTime, int sliderValue) {
        // Assigning this to checkTricks makes every release fall through to the normal jump
        // handling.
        return false;
    }


}
