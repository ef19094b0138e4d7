/*
 * Steers the player around the tunnel wall and detects pickups and obstacles ahead of it. Update
 * reads steering input every frame, and FixedUpdate consumes it to rotate the parent transform and
 * sphere-cast forward. Pickup hits call Interactable.OnCollected; other hits cost a shield, or end
 * the game once health is zero and no grace timer is running. The speed properties are read by
 * LevelManager to scroll the tunnel. Timed effects run as coroutines that share effectCorou and
 * isEffected, so starting one stops the one already running. GetComponentNormal or GetComponentVR
 * must run before Reset, DisableAll or any effect, because those use the camera components they
 * cache.
 */
using System.Collections;
using UnityEngine;

namespace VelnoLia.TunnelRush {
    /**
	 * Provides an implementation of player control for the game.
	 * Accelerates up to top speed and allows steering (tilt control on mobile).
	 * Includes a basic particle spray to indicate direction of motion.
	 */
    public class PlayerControl : MonoBehaviour {
        /// <summary>
        /// While true, FixedUpdate returns before any damage from an obstacle hit; pickups are
        /// still collected. Boost and Teleport set it, and DisableEffect and DisableTele clear it.
        /// </summary>
        public bool isInvincible;
        // What our options are for mobile input
        public enum MobileInputMode {
            /// <summary>
            /// Touch maps the first touch to full left or full right; Accelerometer scales the
            /// device's x tilt by accelerometerSensitivity.
            /// </summary>
            Touch,
            Accelerometer
        };

        // Variables you can set in the editor
        [Tooltip ("Starting speed of the player")]
        public float baseSpeed = 60f;
        /// <summary>
        /// Rotation of the parent in degrees per second per unit of steer input, before SteerSpeed
        /// scales it by acceleration and speedMultiplier.
        /// </summary>
        public float baseSteerSpeed = 80f;
        /// <summary>
        /// Seconds for acceleration to rise from 0 to 1 in FixedUpdate; from Reset's 0.5 it takes
        /// half this, 2.5 s at the default.
        /// </summary>
        public float accelTime = 5f;
        [Header ("Effect Speed")]
        [Tooltip ("Coeffecients Effect speed (k * Base Speed)")]
        public float boostXspeed = 2.5f;
        /// <summary>
        /// Factors for SlowSpeed and TeleSpeed; boostXspeed plays the same role in FastSpeed.
        /// </summary>
        public float slowXspeed = 0.5f;
        public float teleXSpeed = 5f;
        /// <summary>
        /// Durations in seconds of the Boost, Slow and Teleport coroutines and of their on-screen
        /// countdowns.
        /// </summary>
        [Tooltip ("Effect Time")]
        public float boostTime = 5f;
        public float slowTime = 4f;
        public float teleTime = 9f;
        [Header ("Collision")]
        public float collisionRadius = 0.5f;
        [Tooltip ("How sensitive the turning is to changes in the device orientation")]
        [Range (1, 15)]
        public float accelerometerSensitivity = 8f;
        [Header ("Mobile Options")]
        [Tooltip ("What input method to use on mobile devices")]
        public MobileInputMode inputMode;

        /// <summary>
        /// Only one camera's effect components are used, picked by calling GetComponentNormal or
        /// GetComponentVR.
        /// </summary>
        public GameObject PlayerCamera;
        public GameObject PlayerVRCamera;

        public GameObject VRCamLeft;
        public GameObject VRCamRight;

        // How brief should our invincibility be after we are hurt?
        const float BROKEN_TIME = 2f;
        /// <summary>
        /// Length of the grace period after a hit or a revive, and of the blood and health overlay.
        /// </summary>
        const float FADING_TIME = 2f;

        // Internal variables
        private float acceleration = 1f;
        /// <summary>
        /// Multiplies every speed and steer value; the SpeedMultiplier setter caps it at 2.
        /// </summary>
        private float speedMultiplier = 1f;
        /// <summary>
        /// True only while Teleport runs; ItemBoost and ItemSlow check it and do nothing while it
        /// is set.
        /// </summary>
        public bool isDuringTele;

        /// <summary>
        /// Looked up by name in Start; a hit on any other layer counts as an obstacle.
        /// </summary>
        private int interactLayer; // Layer
        /// <summary>
        /// Steering rotates this parent about its forward axis, so the player circles the tunnel
        /// wall instead of moving itself.
        /// </summary>
        private Transform root;
        public bool crashed = false;
        /// <summary>
        /// Counts down in FixedUpdate; while it is above zero, obstacle hits neither cost a shield
        /// nor crash the player.
        /// </summary>
        private float invincibleTimer;
        public int health = 3;
        /// <summary>
        /// When false, FixedUpdate reverses the steering direction.
        /// </summary>
        bool insideTunnel = true;

        public bool isEffected = false;
        /// <summary>
        /// Handle of the running timed effect, kept so that a new effect can stop it.
        /// </summary>
        private Coroutine effectCorou = null;
        /// <summary>
        /// When true, pickups the cast hits are ignored: they are neither collected nor treated as
        /// obstacles.
        /// </summary>
        private bool isDisableCollect = false;
        /// <summary>
        /// Bound on the absolute steer input. Accelerometer input, which can reach sensitivity ×
        /// tilt, is clamped to ±maxVel.
        /// </summary>
        public float maxVel = 2f;
        private float currentSteer = 0.0f;
        /// <summary>
        /// Cached so each hit reuses the same wait objects instead of allocating new ones.
        /// </summary>
        private WaitForSeconds fadingTime = new WaitForSeconds (FADING_TIME);
        private WaitForSeconds brokenTime = new WaitForSeconds (BROKEN_TIME);

        public ParticleSystem brokenParticle;
        public ParticleSystem starParticle;

        private LerpVolume lerpVolume;
        private FadeBloodScreenOverlay fadeBlood;
        private FadingHealth fadingHealth;
        private FlashWhiteScreen flashWhite;
        private UnityStandardAssets.ImageEffects.MotionBlur blur;
        private LerpSpeed lerpSpeed;
        private FlashWhiteScreen flashWhiteScreen;

        // Use this for initialization
        void Start () {
            // The player must have a parent, since steering rotates that parent.
            root = transform.parent;
            interactLayer = LayerMask.NameToLayer ("Interactable");

            // LerpVolume
            lerpVolume = SoundManager.GetLerpVolume ();
            // Stays off until WinSpeed turns it on for its five seconds.
            lerpVolume.enabled = false;
        }

        /// <summary>
        /// Fills the effect references from the non-VR camera; the effect coroutines, Reset and
        /// DisableAll use them.
        /// </summary>
        public void GetComponentNormal () {
            fadingHealth = PlayerCamera.GetComponent<FadingHealth> ();
            fadeBlood = PlayerCamera.GetComponent<FadeBloodScreenOverlay> ();
            flashWhiteScreen = PlayerCamera.GetComponent<FlashWhiteScreen> ();
            lerpSpeed = GetComponent<LerpSpeed> ();
            blur = PlayerCamera.GetComponent<UnityStandardAssets.ImageEffects.MotionBlur> ();
        }

        /// <summary>
        /// Same as GetComponentNormal, but takes the effect components from the VR camera.
        /// </summary>
        public void GetComponentVR () {
            Debug.Log ("Get component VR");
            fadingHealth = PlayerVRCamera.GetComponent<FadingHealth> ();
            fadeBlood = PlayerVRCamera.GetComponent<FadeBloodScreenOverlay> ();
            flashWhiteScreen = PlayerVRCamera.GetComponent<FlashWhiteScreen> ();
            blur = PlayerVRCamera.GetComponent<UnityStandardAssets.ImageEffects.MotionBlur> ();
            lerpSpeed = GetComponent<LerpSpeed> ();
        }

        public bool InsideTunnel
		{
            get => insideTunnel;
            set => insideTunnel = value;
		}

        /// <summary>
        /// Speed is acceleration × multiplier × baseSpeed, plus noise. Example: 0.5 × 1 × 60 = 30,
        /// and the noise term adds about ±2, giving roughly 28 to 32. Returns 0 after a crash.
        /// </summary>
        public float Speed {
            get {
                if (crashed) {
                    return 0f;
                } else {
                    float speed = acceleration * speedMultiplier * baseSpeed;
                    // The noise is sampled at the current time along a single row, so all four
                    // speed properties get the same jitter in a frame, and it drifts smoothly over
                    // time.
                    float perlin = Mathf.PerlinNoise (Time.time, 0f) * 2f - 1f;
                    speed += 2f * perlin;
                    return speed;
                }
            }
        }

        /// <summary>
        /// Speed times slowXspeed: at full acceleration, 60 × 0.5 = 30. The ±2 jitter is added
        /// after scaling, so it is not reduced.
        /// </summary>
        public float SlowSpeed {
            get {
                if (crashed) {
                    return 0f;
                } else {
                    float speed = acceleration * speedMultiplier * baseSpeed * slowXspeed;
                    float perlin = Mathf.PerlinNoise (Time.time, 0f) * 2f - 1f;
                    speed += 2f * perlin;
                    return speed;
                }
            }
        }

        /// <summary>
        /// Speed times boostXspeed: at full acceleration, 60 × 2.5 = 150 plus jitter. LevelManager
        /// uses it while its speed type is Boost.
        /// </summary>
        public float FastSpeed {
            get {
                if (crashed) {
                    return 0f;
                } else {
                    float speed = acceleration * speedMultiplier * baseSpeed * boostXspeed;
                    float perlin = Mathf.PerlinNoise (Time.time, 0f) * 2f - 1f;
                    speed += 2f * perlin;
                    return speed;
                }
            }
        }

        /// <summary>
        /// Speed times teleXSpeed: at full acceleration, 60 × 5 = 300 plus jitter.
        /// </summary>
        public float TeleSpeed {
            get {
                if (crashed) {
                    return 0f;
                } else {
                    float speed = acceleration * speedMultiplier * baseSpeed * teleXSpeed;
                    float perlin = Mathf.PerlinNoise (Time.time, 0f) * 2f - 1f;
                    speed += 2f * perlin;
                    return speed;
                }
            }
        }

        /// <summary>
        /// No noise term here, so steering rate is steady: 80 degrees per second per unit of input
        /// at full acceleration.
        /// </summary>
        public float SteerSpeed {
            get {
                if (crashed) {
                    return 0f;
                } else {
                    return acceleration * speedMultiplier * baseSteerSpeed;
                }
            }
        }

        public float SpeedMultiplier {
            get {
                return speedMultiplier;
            }
            // Only the upper bound is enforced; any value below 2, including zero or negative, is
            // stored as given.
            set {
                speedMultiplier = Mathf.Min (2f, value);
            }
        }

        /// <summary>
        /// Stops every coroutine through DisableAll, then restarts at half acceleration with three
        /// health and the FirstSpeed ramp as the running effect.
        /// </summary>
        public void Reset () {
            DisableAll ();

            crashed = false;
            acceleration = 0.5f;
            speedMultiplier = 1f;

            insideTunnel = true;

            root.rotation = Quaternion.identity;
            health = 3;

            isEffected = false;

            isDuringTele = false;

            // Shield
            GameManager.Instance.AddAndShowShield (0);
            // Restarts the particles that a crash stops.
            starParticle.Play ();
            StartFirstSpeed ();
        }

        /// <summary>
        /// Clears the crash and resumes at 0.75 acceleration with a FADING_TIME grace period;
        /// health and effects are left as they are.
        /// </summary>
        public void Revive () {
            crashed = false;
            acceleration = 0.75f;
            invincibleTimer = FADING_TIME;
        }

        /// <summary>
        /// Desktop returns the horizontal axis in [-1, 1]. Touch returns -1 for a first touch on
        /// the left half of the screen and 1 otherwise. The accelerometer gives sensitivity × tilt,
        /// e.g. 8 × 0.3 = 2.4, which FixedUpdate later clamps to maxVel.
        /// </summary>
        float GetSteerInput () {
            if (!Application.isMobilePlatform) {
                return Input.GetAxis ("Horizontal");
            } else {
                if (inputMode == MobileInputMode.Touch) {
                    if (Input.touchCount > 0) {
                        return Input.GetTouch (0).position.x < 0.5f * Screen.width ? -1f : 1f;
                    } else {
                        return 0f;
                    }
                } else {
                    return accelerometerSensitivity * Input.acceleration.x;
                }
            }
        }

        /// <summary>
        /// Input is read every frame, but FixedUpdate may run zero or several times per frame and
        /// uses the latest value.
        /// </summary>
        void Update () {
            currentSteer = GetSteerInput ();
        }

        void FixedUpdate () {
            // While crashed or in the menus, nothing steers or collides, and acceleration and the
            // grace timer stay frozen.
            if (crashed || GameManager.CurrentState == GameManager.GameState.InMenus) {
                return;
            }

            // Accelerate up to full speed over time
            acceleration = Mathf.Min (1f, acceleration + Time.deltaTime / accelTime);

            // Special case invincibility and flashing after being hit
            if (invincibleTimer > 0f) {
                // Inside FixedUpdate, Time.deltaTime is the fixed step, so the timer and
                // acceleration advance per physics step.
                invincibleTimer -= Time.deltaTime;
            }

            // Read our input for steering
            if (Mathf.Abs (currentSteer) > Mathf.Abs(maxVel)) {
                // Keeps the sign and caps the size: -2.4 becomes -2 at the default maxVel.
                currentSteer = Mathf.Sign (currentSteer) * maxVel;
            }

            // Steer (and if we've gone around to the other side of the tunnel then reverse left/right)
            float angle = currentSteer * Time.deltaTime;

            if (!insideTunnel) {
                angle = -angle;
            }

            // Degrees this step are steer × step × SteerSpeed. Example: input 1, a 0.02 s step at
            // full speed gives 1 × 0.02 × 80 = 1.6 degrees.
            root.Rotate (Vector3.forward, angle * SteerSpeed, Space.Self);

            // See if we hit anything
            float collisionCheckDistance = 1.25f * Speed * Time.deltaTime;
            RaycastHit hit;

            // The look-ahead is 1.25 steps of travel plus two radii. At speed 60 with a 0.02 s
            // step, that is 1.5 + 1.0 = 2.5 units from the cast start. Only the first hit is
            // handled each step.
            if (Physics.SphereCast (transform.position - collisionRadius * Vector3.forward,
                collisionRadius, Vector3.forward, out hit, collisionCheckDistance + 2f * collisionRadius)) {
                if (hit.collider.gameObject.layer == interactLayer) {
                    if (!isDisableCollect) {
                        // Searched from the collider upward, so the collider may sit on a child of
                        // the pickup.
                        Interactable interactable = hit.collider.gameObject.GetComponentInParent<Interactable> ();
                        if (interactable != null) {
                            // Runs the pickup's Apply, then destroys its Interactable component.
                            interactable.OnCollected();
                        }
                    }
                } else {
                    // Ignore collisions if we are invincible
                    if (isInvincible) {
                        // Returning here skips all damage, so obstacles pass through while
                        // invincible.
                        return;
                    }

                    if (health > 0) {
                        // The first hit with health left drops acceleration to 0.3, removes a
                        // shield through the game manager and starts the grace period with the
                        // overlay and broken effects. Further hits within FADING_TIME are ignored.
                        if (invincibleTimer <= 0f) {
                            acceleration = 0.3f;
                            // hit something, slow and flash!
                            GameManager.Instance.AddAndShowShield (-1);

                            invincibleTimer = FADING_TIME;
                            // Explode!
                            GameManager.FlashScreen (0.5f);
                            SoundManager.PlaySfx ("Explosion");
                            StartCoroutine (FadingHealth());
                            StartCoroutine (BrokenEffect ());
                        }
                    } else {
                        // With zero health and no grace period, the player crashes, which zeroes
                        // every speed, and the game is over. Within the grace period it only
                        // shakes and flashes, repeating each step while the obstacle stays under
                        // the cast.
                        if (invincibleTimer <= 0f) {
                            SoundManager.PlaySfx ("Explosion");
                            crashed = true;
                            starParticle.Stop ();
                            Camera.main.SendMessage ("Shake", 0.5f, SendMessageOptions.DontRequireReceiver);
                            GameManager.FlashScreen (2f);
                            GameManager.OnGameOver ();
                        } else {
                            Camera.main.SendMessage ("Shake", 0.2f, SendMessageOptions.DontRequireReceiver);
                            GameManager.FlashScreen (0.5f);
                        } 
                    }
                }
            }

        }

        /// <summary>
        /// Adds a shield and shows the message only when health is below 3; at 3, nothing happens.
        /// </summary>
        public void AddHealth (int healthPlus) {
            if (health < 3) {
                GameManager.Instance.AddAndShowShield (1);
                GameManager.Instance.ShowInfoShield ("You got 1 shield", 1f, 0.5f);
            }
        }

        /// <summary>
        /// Shows the blood and health overlay for FADING_TIME seconds.
        /// </summary>
        IEnumerator FadingHealth () {
            fadeBlood.enabled = true;
            fadingHealth.enabled = true;
            yield return fadingTime;

            fadingHealth.enabled = false;
            fadeBlood.enabled = false;
        }

        // Boost
        IEnumerator Boost () {
            // The effect stays on for boostTime seconds; DisableEffect then clears the blur and
            // invincibility.
            isEffected = true;
            isInvincible = true;
            blur.enabled = true;
            lerpSpeed.SetLerp (120f, 5f, 60f);
            lerpSpeed.enabled = true;
            yield return new WaitForSeconds (boostTime);
            lerpSpeed.enabled = false;
            DisableEffect ();
        }

        /// <summary>
        /// Any running effect is stopped and its flags cleared first, so that its own ending cannot
        /// cut the new boost short; the new handle replaces the old one.
        /// </summary>
        public void BoostEffect () {
            if (isEffected) {
                StopCoroutine (effectCorou);
                DisableEffect ();
            }
            GameManager.Instance.ShowCountDown ("Boost Speed", boostTime, 0.2f);
            effectCorou = StartCoroutine (Boost ());
        }

        /// <summary>
        /// Unlike Boost, Slow gives no invincibility or blur.
        /// </summary>
        IEnumerator Slow () {
            isEffected = true;
            lerpSpeed.SetLerp (30f, slowTime, 60f);
            lerpSpeed.enabled = true;
            yield return new WaitForSeconds (slowTime);
            lerpSpeed.enabled = false;
            DisableEffect ();
        }

        public void SlowEffect () {
            if (isEffected) {
                StopCoroutine (effectCorou);
                DisableEffect ();
            }
            GameManager.Instance.ShowCountDown ("Slow Speed", slowTime, 0.2f);
            effectCorou = StartCoroutine (Slow ());
        }

        /// <summary>
        /// Shared ending of every timed effect. It leaves lerpSpeed alone, because each coroutine
        /// turns that off itself before calling here.
        /// </summary>
        void DisableEffect () {
            blur.enabled = false;
            isInvincible = false;
            isEffected = false;
        }

        /// <summary>
        /// Only DisableAll calls this; Teleport clears isDuringTele itself when it ends.
        /// </summary>
        void DisableTele () {
            blur.enabled = false;
            isInvincible = false;
            isDuringTele = false;
        }

        /// <summary>
        /// Places the particles 5 units ahead of the camera in world z, then hides their object
        /// after BROKEN_TIME.
        /// </summary>
        IEnumerator BrokenEffect () {
            // Broken
            Broken.StartBrokenEffect (brokenParticle, PlayerCamera.transform.position + new Vector3 (0f, 0f, 5f));
            yield return brokenTime;
            brokenParticle.gameObject.SetActive (false);
        }

        public void FlashScreen () {
            flashWhiteScreen.FlashScreen ();
        }

        /// <summary>
        /// Stops every coroutine, including the overlay and broken effects, and resets baseSpeed to
        /// 60 whatever the Inspector held.
        /// </summary>
        public void DisableAll () {
            StopAllCoroutines ();
            DisableEffect ();
            DisableTele ();
            lerpSpeed.enabled = false;
            baseSpeed = 60f;
            fadingHealth.enabled = false;
            fadeBlood.enabled = false;
        }
        /// <summary>
        /// isDuringTele is cleared here explicitly, because DisableEffect does not touch it.
        /// </summary>
        IEnumerator Teleport () {
            isEffected = true;
            isDuringTele = true;
            isInvincible = true;
            blur.enabled = true;
            lerpSpeed.SetLerp (480f, teleTime, 60f);
            lerpSpeed.enabled = true;
            yield return new WaitForSeconds (teleTime);
            lerpSpeed.enabled = false;
            isDuringTele = false;
            DisableEffect ();
        }

        public void TeleEffect () {
            if (isEffected) {
                StopCoroutine (effectCorou);
                DisableEffect ();
            }
            GameManager.Instance.ShowCountDown ("Teleport", teleTime, 0.5f);
            effectCorou = StartCoroutine (Teleport ());
        }

        /// <summary>
        /// While set, pickups hit by the cast are skipped entirely.
        /// </summary>
        public void DisableCollect (bool value) {
            isDisableCollect = value;
        }

        void StartFirstSpeed () {
            effectCorou = StartCoroutine (FirstSpeed ());
        }

        /// <summary>
        /// The opening ramp lasts 24 seconds and is marked as an effect, so a pickup effect
        /// replaces it early.
        /// </summary>
        IEnumerator FirstSpeed () {
            isEffected = true;
            lerpSpeed.SetLerp (40f, 24f, 60f);
            lerpSpeed.enabled = true;
            yield return new WaitForSeconds (24f);
            lerpSpeed.enabled = false;
            DisableEffect ();
        }

        public void ChooseControl (MobileInputMode mode) {
            inputMode = mode;
        }

        /// <summary>
        /// Not stored in effectCorou, so later effects do not stop it; only StopAllCoroutines in
        /// DisableAll does.
        /// </summary>
        IEnumerator WinSpeed () {
            lerpSpeed.SetLerp (120f, 5f, 20f);
            lerpSpeed.enabled = true;
            lerpVolume.enabled = true;
            yield return new WaitForSeconds (5f);
            lerpVolume.enabled = false;
            SoundManager.PlayMusic ("IntroLoop");
            lerpSpeed.enabled = false;
        }

        /// <summary>
        /// Stops the running effect and its blur but leaves isEffected and isInvincible as they
        /// were.
        /// </summary>
        public void StartWinSpeed () {
            if (isEffected) {
                StopCoroutine (effectCorou);
                blur.enabled = false;
            }
            StartCoroutine (WinSpeed ());
        }
    }
}
