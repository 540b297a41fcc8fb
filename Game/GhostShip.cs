/*
 * Plays back a recorded run as a ghost ship: the transform is driven from an array of timed
 * interpolation points rather than by physics. init removes the movement, energy, fight, rigidbody
 * and collider components, keeping only the speed mode and the destroyable meshes it still needs.
 * start launches the lerping coroutine, which runs forever: each frame it blends position,
 * rotation and tilt between two neighbouring points by elapsed time. As each point is passed it
 * applies that point's lap, checkpoint, jump, fast-movement and destroyed flags. Interpolations,
 * Checkpoints and init must all be set up before start, because the coroutine reads them from its
 * first frame.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

public class GhostShip : Ship {

    public static float TIME_STEP = 0.1f;

    /// <summary>
    /// Assigning this field directly skips the ordering check that the Interpolations setter
    /// performs.
    /// </summary>
    public GhostInterpolation[] interpolations;
    public bool IsJumping { get { return isJumping; } }

    /// <summary>
    /// Each entry is matched against a point's checkpoint value by its index field, not by its
    /// position in this array.
    /// </summary>
    private RaceCheckpoint[] checkpoints;

    private int index;
    private Vector3 prevPosition;
    private Quaternion prevRotation;
    private float interpolationTime = 0.0f;
    private bool isJumping;
    private bool isFastMoving;
    private bool isDestroyed;
    /// <summary>
    /// Found in init; lerping writes its Tilt and calls jumping, so init has to run before start.
    /// </summary>
    private ModelFloatingAnimation floatingAnimation;
    /// <summary>
    /// Taken from the Movement component before init destroys it, so fast-movement flags can still
    /// switch the speed mode.
    /// </summary>
    private MovementSpeedMode speedMode;
    /// <summary>
    /// Energy's destroyable meshes, kept so the destroyed flag can hide and show them after Energy
    /// is removed.
    /// </summary>
    private Renderer[] childMeshes;

    private void Awake() {
        shipMovement = GetComponent<Movement>();
        shipEnergy = GetComponent<Energy>();
        shipFight = GetComponent<Fight>();

        isGhost = true;

        // Subscribes to sound on/off changes, then applies the current setting at once so the
        // ghost starts in the right state; OnDestroy removes this handler.
        GameManager.Instance.settings.OnSoundSwitchEvent += new Settings.SoundSwitchHandler(soundSwitch);
        soundSwitch(GameManager.Instance.settings.IsSoundOn);

        // A child TextMesh whose text is "hello world" (in any letter case) is blanked; any other
        // text is left alone.
        var _helloWorldText = GetComponentInChildren<TextMesh>();
        if (_helloWorldText.text.ToLower().Equals("hello world"))
            _helloWorldText.text = string.Empty;
    }

    /// <summary>
    /// Sets up the engine loop from the pool's shared values: looping, not auto-played, linear
    /// rolloff up to the pool's maximum distance, with velocity tracked in fixed steps for the
    /// Doppler effect.
    /// </summary>
    void Start() {
        isPlayer = false;
        
        //init audio
        audio.clip = PoolManager.Instance.getSound("engines", true);
        audio.volume = PoolManager.Instance.engineLoopVol;
        audio.pitch = PoolManager.Instance.engineLoopPitch;
        audio.playOnAwake = false;
        audio.loop = true;
        audio.maxDistance = PoolManager.Instance.shipSoundMaxDistance;
        audio.velocityUpdateMode = AudioVelocityUpdateMode.Fixed;
        audio.rolloffMode = AudioRolloffMode.Linear;
        audio.dopplerLevel = PoolManager.Instance.engineDopplerEffects;    
    }

    /// <summary>
    /// Destroy is deferred to the end of the frame, so the removed components still exist for the
    /// rest of this call. The dl argument is not read here.
    /// </summary>
    public override void init(DifficultLevel dl) {
        var movement = GetComponent<Movement>();
        if (movement != null) {
            speedMode = movement.mode;
            Destroy(movement);                        
        }

        var energy = GetComponent<Energy>();
        if (energy != null) {
            childMeshes = energy.DestroyableMeshes;
            Destroy(energy);            
        }

        Destroy(GetComponent<Fight>());
        // Without a rigidbody and collider, the coroutine can set the transform directly, with no
        // physics pushing back and no collisions.
        Destroy(this.rigidbody);
        Destroy(this.collider);

        floatingAnimation = GetComponentInChildren<ModelFloatingAnimation>();
    }

    /// <summary>
    /// Does not call the base Update. All motion comes from the coroutine started in start.
    /// </summary>
    protected override void Update() {
        if (!isStarted)
            return;
    }

    private IEnumerator lerping() {
        float Time_Passed = 0; // Реальное время прошедшее с момента появления точек интерполяции
        float Interpolation_Delta = 0; // Время между точками интерполяции
        float Interpolation_Point = 0; // Положение между точками
        int LastInterpolationPoint = 0; // Используем последнюю провороненную точку
        // Time_Passed counts from the start of each replay pass. LastInterpolationPoint is the
        // index of the last point already reached.
        Vector3 resPos = Vector3.zero;
        Quaternion resRot = Quaternion.identity;

        // Each pass first moves in a straight line from wherever the ship is at that moment to
        // point 0.
        while (true) {
            //Первая точка
            Vector3 startPosition = transform.position;

            // Если прошло меньше времени от начала,то идем к первой точке без интерполяции
            while (LastInterpolationPoint < 1) {
                Interpolation_Delta = interpolations[LastInterpolationPoint].timeFromStart; // Потому что тут с первой точки надо идти, а ей индекса нету
                // Example: point 0 at 0.5 s; after 0.25 s the fraction is 0.5, so the ship is
                // halfway from its starting position.
                Interpolation_Point = Time_Passed / Interpolation_Delta;

                transform.position = Vector3.Lerp(startPosition, interpolations[LastInterpolationPoint].point, Interpolation_Point);
                transform.rotation = Quaternion.Euler(interpolations[LastInterpolationPoint].rotation);

                yield return new WaitForEndOfFrame();

                // Time is added after the frame yield, so the first frame of a pass is drawn with
                // zero elapsed time.
                Time_Passed += Time.deltaTime;
                // Если уже прошло времени больше чем между точками,то меняем точки
                if (Time_Passed >= interpolations[LastInterpolationPoint].timeFromStart) {
                    LastInterpolationPoint++;
                }
            }

            // Если прошли не все точки - продолжаем интерполяцию
            while (LastInterpolationPoint + 1 < interpolations.Length) {
                // Вычисляем время между двумя соседними точками
                Interpolation_Delta = interpolations[LastInterpolationPoint + 1].timeFromStart - interpolations[LastInterpolationPoint].timeFromStart;
                // Example: points at 1.0 s and 1.5 s with Time_Passed 1.2 give (1.2 - 1.0) / 0.5 =
                // 0.4. Vector3.Lerp clamps this to 1 if a frame overshoots.
                Interpolation_Point = (Time_Passed - interpolations[LastInterpolationPoint].timeFromStart) / Interpolation_Delta;

                //Применяем интерполяцию на данном промежутке
                resPos = Vector3.Lerp(interpolations[LastInterpolationPoint].point, interpolations[LastInterpolationPoint + 1].point, Interpolation_Point);
                // If the fraction is not a number, for example 0/0 when two neighbouring points
                // share a time, the previous position is kept.
                if (!float.IsNaN(resPos.x) && !float.IsNaN(resPos.y) && !float.IsNaN(resPos.z)) {
                    transform.position = resPos;
                }

                resRot = Quaternion.Slerp(Quaternion.Euler(interpolations[LastInterpolationPoint].rotation), Quaternion.Euler(interpolations[LastInterpolationPoint + 1].rotation), Interpolation_Point);
                if (!float.IsNaN(resRot.x) && !float.IsNaN(resRot.y) && !float.IsNaN(resRot.z) && !float.IsNaN(resRot.w))
                    transform.rotation = resRot;

                // Blends the recorded turn values so the model banks the way it did when the run
                // was recorded.
                floatingAnimation.Tilt = Mathf.Lerp(interpolations[LastInterpolationPoint].turn, interpolations[LastInterpolationPoint + 1].turn, Interpolation_Point);

                yield return new WaitForEndOfFrame();

                Time_Passed += Time.deltaTime;

                // Если уже прошло времени больше чем между точками,то меняем точки
                if (Time_Passed >= interpolations[LastInterpolationPoint + 1].timeFromStart) {
                    // Only one point is advanced per frame, so a long frame that spans several
                    // points catches up over the following frames, with the fraction clamped at
                    // the segment end.
                    LastInterpolationPoint++;

                    #region force lap and checkpoints
                    // Lap and checkpoint are forced only until the race-completed flag is set. The
                    // checkpoint search stops at the first matching index, and nothing is forced
                    // if no checkpoint matches.
                    if (!Stats.IsRaceCompleted) {
                        this.stats.ForceLap(interpolations[LastInterpolationPoint].lap);

                        for (int i = 0; i < checkpoints.Length; i++) {
                            if (checkpoints[i].index == interpolations[LastInterpolationPoint].checkpoint) {
                                this.stats.ForceCheckpoint(checkpoints[i]);
                                break;
                            }
                        }
                    }
                    #endregion

                    // jump effect
                    if (this.isJumping != interpolations[LastInterpolationPoint].isJumping) {
                        // The jump, fast-movement and destroyed flags act only when they change,
                        // so the effects start once per transition and are not repeated every
                        // point.
                        this.isJumping = interpolations[LastInterpolationPoint].isJumping;
                        this.floatingAnimation.jumping(this.isJumping);
                    }

                    // fast movement
                    if (this.isFastMoving != interpolations[LastInterpolationPoint].isFastMoving) {
                        this.isFastMoving = interpolations[LastInterpolationPoint].isFastMoving;
                        // speedUp(true) is the call also used for a speed-up that keeps brakes
                        // allowed; normalSpeed switches the mode back.
                        if (this.isFastMoving)
                            speedMode.speedUp(true);
                        else
                            speedMode.normalSpeed();
                    }

                    #region destroyed effect
                    if (this.isDestroyed != interpolations[LastInterpolationPoint].isDestroyed) {
                        this.isDestroyed = interpolations[LastInterpolationPoint].isDestroyed;

                        // Null entries are skipped, so meshes that were already destroyed do not
                        // stop the loop.
                        if (isDestroyed) {
                            foreach (var mesh in childMeshes)
                                if (mesh != null)
                                    mesh.enabled = false;
                        } else {
                            foreach (var mesh in childMeshes)
                                if (mesh != null)
                                    mesh.enabled = true;
                        }
                    }
                    #endregion
                }

            }

            //когда мы закончили двигаться - находимся в последней точке

            while (Time_Passed < interpolations[interpolations.Length - 1].timeFromStart) {
                //linear lerp because ship stays in prev point
                Interpolation_Delta = interpolations[interpolations.Length - 1].timeFromStart - interpolations[LastInterpolationPoint - 1].timeFromStart;
                // Blends from the point before LastInterpolationPoint to the final point while
                // time is still short of the final point's time.
                Interpolation_Point = (Time_Passed - interpolations[LastInterpolationPoint - 1].timeFromStart) / Interpolation_Delta;
                //Двигаемся

                transform.position = Vector3.Lerp(interpolations[LastInterpolationPoint - 1].point, interpolations[interpolations.Length - 1].point, Interpolation_Point);
                transform.rotation = Quaternion.Slerp(Quaternion.Euler(interpolations[LastInterpolationPoint - 1].rotation), Quaternion.Euler(interpolations[interpolations.Length - 1].rotation), Interpolation_Point);

                floatingAnimation.Tilt = Mathf.Lerp(interpolations[LastInterpolationPoint - 1].turn, interpolations[interpolations.Length - 1].turn, Interpolation_Point);

                yield return new WaitForEndOfFrame();

                Time_Passed += Time.deltaTime;
            }

            // The first full pass marks the race as completed, which stops all later lap and
            // checkpoint forcing.
            if (!Stats.IsRaceCompleted)
                Stats.IsRaceCompleted = true;

            // Resetting the counters starts a new pass: the ship glides from the last point back
            // to point 0 over point 0's time and replays the run again.
            Time_Passed = 0f;
            Interpolation_Delta = 0f;
            Interpolation_Point = 0f;
            LastInterpolationPoint = 0;
        }
    }

    public void soundSwitch(bool isOn) {
        audio.mute = !isOn;
    }

    /// <summary>
    /// The setter scans adjacent pairs; at the first pair whose times are not strictly increasing,
    /// it sorts the whole array by time. Example: times 0.1, 0.3, 0.2 fail at the third entry and
    /// become 0.1, 0.2, 0.3. Equal times trigger a sort but remain equal. A null value throws at
    /// the Length check.
    /// </summary>
    public GhostInterpolation[] Interpolations {
        get { return interpolations; }
        set {
            interpolations = value;

            for (int i = 1; i < interpolations.Length; i++) {
                if (interpolations[i - 1].timeFromStart >= interpolations[i].timeFromStart) {
                    interpolations = interpolations.OrderBy(interpolationPoint => interpolationPoint.timeFromStart).ToArray();
                    break;
                }
            }
        }
    }

    public RaceCheckpoint[] Checkpoints { get { return checkpoints; } set { checkpoints = value; } }

    #region override methods

    /// <summary>
    /// Sets isStarted and then starts the replay. Call it only after init and after both arrays are
    /// assigned.
    /// </summary>
    public override void start() {
        isStarted = true;

        StartCoroutine(lerping());
    }

    /// <summary>
    /// Does nothing for a ghost, because its position comes only from the replay.
    /// </summary>
    public override void respawn() {
    
    }

    protected override void OnDestroy() {
        // A new delegate for the same method and target compares equal, so this removes the
        // handler added in Awake.
        GameManager.Instance.settings.OnSoundSwitchEvent -= new Settings.SoundSwitchHandler(soundSwitch);

        base.OnDestroy();

        StopCoroutine("lerping");
    }

    #endregion
}
