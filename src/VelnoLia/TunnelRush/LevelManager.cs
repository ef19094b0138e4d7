using System.Collections.Generic;
using UnityEngine;

namespace VelnoLia.TunnelRush
{

    /**
	 * Provides the implementation for our tunnel-like level, consisting of repeated chunks of geometry ('blocks') and
	 * assembles them in the correct order and at random.
	 */
    public class LevelManager : MonoBehaviour {
        // Level block sections
        public LevelSection[] sectionsNormal;
        public LevelSection[] sectionsEx;
        LevelSection[] sections;

        // The Blocks we have activated
        List<LevelBlock> activeBlocks;

        // Total length that we have generated so far
        int currentSectionIdx = 0;
        float currentZ = 0f;

        // Use the straighten shader to simjly displace the camera rather than the whole tunnel
        float zOffset = 0f;
        Vector3 cameraOffset = Vector3.zero;

        PlayerControl player; // The player controller script
        SpeedType speedType;

        // We need to move the blocks, but also provide a constant offset value for our tunnel-straightening shader
        // So we record this and send it off to the shader to do
        private static LevelManager instance;

        public bool isGoTransTunnel = false;
        float scrollSpeed = 0f;
        float zSpeed = 0f;
        float deltaZ = 0;
        
        [Tooltip ("Visible length of the tunnel")]
        public float tunnelLength = 500f;
        [Tooltip ("How \'bendy\' is the tunnel")]
        public float bendFreq = 0.1f;
        [Tooltip ("How large are the bends in the tunnel")]
        public float bendAmp = 10f;

        bool enableGeneration = true;

        public float TotalDistance {
            get {
                return zOffset;
            }
        }

        public float BendAmplitude
		{
            get => bendAmp;
		}

        public float TunnelLength
		{
            get => tunnelLength;
		}

        public Vector3 CameraOffset {
            get {
                return cameraOffset;
            }
        }

        public bool EnableGeneration {
            get => enableGeneration;
            // The setter writes to the static instance rather than this object.
            set => instance.enableGeneration = value;
        }

        void Start () {
            Debug.Log ("Start Level Manager");

            instance = this;
            player = FindObjectOfType<PlayerControl> ();

            activeBlocks = new List<LevelBlock> ();

            for (int i = 0; i < sectionsEx.Length; i++) {
                sectionsEx[i].Initialise ();
            }
            for (int i = 0; i < sectionsNormal.Length; i++) {
                sectionsNormal[i].Initialise ();
            }

            // This must run after the sections are initialised and before Reset, which iterates
            // over sections.
            ChooseSection();

            // Set up some standard environment settings for the tunnel
            RenderSettings.fogStartDistance = 0.7f * tunnelLength;
            RenderSettings.fogEndDistance = tunnelLength;
            RenderSettings.fog = true;

            enableGeneration = true;
        }

        void OnDestroy () {
            // Set tunnel shader values back to neutral
            Shader.SetGlobalFloat ("_ZOffset", 0f);
            Shader.SetGlobalFloat ("_Bend", 0f);
            Shader.SetGlobalFloat ("_BendFreq", 1f);
            Shader.SetGlobalVector ("_CameraOffset", Vector3.zero);
        }

        public void Reset () {
            speedType = SpeedType.Normal;
            currentZ = 0f;
            zOffset = 0f;
            currentSectionIdx = 0;
            enableGeneration = true;

            for (int i = 0; i < sections.Length; i++) {
                sections[i].Reset ();
            }

            // Clear up old sections
            for (int i = 0; i < activeBlocks.Count; i++) {
                Destroy (activeBlocks[i].gameObject);
            }

            activeBlocks.Clear ();
        }
        
        public void StartGame () {
            Reset ();
            // Index 1 is started, so this relies on the chosen section set having at least two
            // entries.
            currentSectionIdx = 1;
            sections[currentSectionIdx].StartSection ();
        }

        // Straightening
        public Vector3 CalcOffset (float zPos) {
            // Main track
            float tmp = 0.01f * bendFreq * (zPos + zOffset);
            float a = Mathf.Sin (tmp);
            float b = Mathf.Sin (tmp * 1.77f);
            float c = Mathf.Sin (tmp * 0.57f);
            float d = Mathf.Sin (tmp * 0.31f);
            float m1 = 1 + c * (a * b) - a * c + d;
            float m2 = c * b - a * d;
            return bendAmp * new Vector3 (m1, m2, 0);
        }

        void Update () {
            if (!GameManager.Instance.isInShop) {
                switch (speedType) {
                    case SpeedType.Boost:
                        scrollSpeed = player.FastSpeed;
                        deltaZ = player.FastSpeed * Time.deltaTime;
                        break;
                    case SpeedType.Normal:
                        scrollSpeed = player.Speed;
                        deltaZ = player.Speed * Time.deltaTime;
                        break;
                    case SpeedType.Slow:
                        scrollSpeed = player.SlowSpeed;
                        deltaZ = player.SlowSpeed * Time.deltaTime;
                        break;
                }

                // Velocity
                if (GameManager.CurrentState == GameManager.GameState.InMenus) {
                    // In the menus the tunnel keeps scrolling at a fixed 20 units per
                    // second.
                    scrollSpeed = 20f;
                }

                zSpeed = scrollSpeed * Time.deltaTime;
                currentZ -= zSpeed;

                // Update the active blocks
                for (int i = 0; i < activeBlocks.Count; i++) {
                    LevelBlock block = activeBlocks[i];
                    Transform blockTransform = block.transform;

                    // Move block backwards
                    blockTransform.Translate (zSpeed * Vector3.back);

                    // A block is removed once it is fully behind the origin. The index is
                    // decremented so the next element, which shifts down, is not skipped.
                    if (blockTransform.position.z < -block.BlockLength) {
                        // Block is behind us, remove it
                        activeBlocks.Remove (block);
                        Destroy (block.gameObject);
                        i--;
                    }
                }

                // Create new blocks inside active area if needed
                while (enableGeneration && currentZ < tunnelLength) {
                    LevelSection section = sections[currentSectionIdx];
                    LevelBlock block = section.GenerateBlock (currentZ);

                    activeBlocks.Add (block);
                    currentZ += block.BlockLength;

                    if (section.IsSectionCompleted ()) {
                        currentSectionIdx++;

                        // When the last section finishes it is restarted rather than moving past
                        // the end of the array.
                        if (currentSectionIdx == sections.Length) {
                            currentSectionIdx--;
                        }

                        sections[currentSectionIdx].StartSection ();
                    }
                }

                // Offset the tunnel around randomly to simulate it bending left and right
                if (!isGoTransTunnel) {
                    zOffset += deltaZ;
                }

                // Start transTunnel
                if (GameManager.Instance.isExMode)
                    zOffset = Mathf.Min (zOffset, 26700f);
                else {
                    zOffset = Mathf.Min (zOffset, 21300f);
                }

                // Straighten the camera in shader terms based on where the camera is
                cameraOffset = CalcOffset (0f);

                // Send it all to the shader
                Shader.SetGlobalFloat ("_ZOffset", zOffset);
                Shader.SetGlobalFloat ("_Bend", bendAmp);
                Shader.SetGlobalFloat ("_BendFreq", bendFreq);
                Shader.SetGlobalVector ("_CameraOffset", cameraOffset);
            }
        }

        public void SlowSpeed () {
            speedType = SpeedType.Slow;
        }

        public void BoostSpeed () {
            speedType = SpeedType.Boost;
        }

        public void NormalSpeed () {
            speedType = SpeedType.Normal;
        }

        public LevelSection[] GetSections () {
            return sections;
        }

        public void ReLoadAllSections () {
            for (int i = 0; i < sections.Length; i++) {
                sections[i].ReloadMaterial ();
            }
        }

        public void LoadNewActiveBlock (Texture2D texture) {
            for (int i = 0; i < activeBlocks.Count; i++) {
                // The shared material is changed, so every renderer using it is affected, not only
                // the active blocks.
                activeBlocks[i].GetComponent<Renderer> ().sharedMaterial.mainTexture = texture;
            }
        }

        public void ChooseSection () {
            if (GameManager.Instance.exModeState == ExModeState.Unlocked) {
                Debug.Log ("Choose Section ex");
                sections = sectionsEx;
            } else {
                Debug.Log ("Choose Section Normal");
                sections = sectionsNormal;
            }
        }
    }
}
