/*
 * Builds one stretch of tunnel from LevelBlock prefabs. Initialise makes one copy of each prefab
 * under a deactivated BlockPool child, widening mesh bounds and optionally swapping textures.
 * GenerateBlock then clones a pooled copy into ActiveBlocks at a given z. Pool order carries
 * meaning: firstBlock sits at index 0 when set, lastBlock comes next, then the blocks array, and
 * GenerateBlock chooses by index. blockCount counts blocks generated since Reset,
 * IsSectionCompleted compares it with sectionLength, and later Initialise calls only refresh
 * bounds and textures on the meshes already recorded.
 */
using VelnoLia.SimpleTween;
using VelnoLia.TunnelRush;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
namespace VelnoLia.TunnelRush
{
    public class LevelSection : MonoBehaviour
    {
        #region MemberVariables
        [Tooltip("Optional texture to override on the main tunnel material")]
        public Texture2D overrrideTunnelTexture;
        [Tooltip("Optional LevelBlock that will always appear first in the section")]
        public LevelBlock firstBlock;
        [Tooltip("Optional LevelBlock that will always appear last in the section")]
        public LevelBlock lastBlock;
        [Tooltip("Array of LevelBlocks to build the section from")]
        public LevelBlock[] blocks;
        /// <summary>
        /// A float count: Initialise adds one for each of firstBlock and lastBlock, so 10 with both
        /// becomes 12, and GenerateBlock rounds it up with CeilToInt to place the last block.
        /// </summary>
        [Tooltip("Total number of blocks to generate in this section")]
        public float sectionLength = 10f;
        [Tooltip("Should the z-rotation of the blocks be randomised?")]
        public bool randomiseRotation = true;
        public Texture2D obstacleTexture;
        public LevelBlock testBlock;
        public bool isTest;
        /// <summary>
        /// InitBlock only replaces a tunnel texture whose name equals this value.
        /// </summary>
        string defaultTunnelTextureName = "Grid";
        Transform activeBlocks;
        Transform blockPool;
        int blockCount;
        const int INTERACTABLE_LAYER = 9;
        const string TUNNEL = "Tunnel";
        const string EXTRA_ITEM = "ExtraItem";
        const string OBSTACLE = "Obstacle";
        string CUBE = "Cube";
        string LOOP = "Loop";
        string PILLAR = "Pillar";
        string SLAB = "Slab";
        string TRIANGLE = "Triangle";
        string[] obstacleNames = new string[] { "Cube", "Loop", "Pillar", "Slab", "Triangle", "Rotator", "Obstacles" };
        /// <summary>
        /// Every MeshFilter from every pooled block, kept so UpdateMeshFilters can revisit them on
        /// later Initialise calls.
        /// </summary>
        List<MeshFilter> _meshFilters = new List<MeshFilter>();
        #endregion


        #region Unity Methods

        #endregion

        #region Public Methods

        /// <summary>
        /// Holds sectionLength as it was before Initialise adds one for each fixed first or last
        /// block.
        /// </summary>
        float oldSectionLength;
        bool isInitMesh;
        public void Initialise()
        {
            // Repeat calls skip pool building and only rerun bounds and texture updates on the
            // recorded meshes.
            if (isInitMesh)
            {
                UpdateMeshFilters();
                return;
            }
            isInitMesh = true;
            oldSectionLength = sectionLength;

            // With an empty array this returns before any pool exists, yet isInitMesh is already
            // set, so later calls go straight to UpdateMeshFilters.
            if (blocks.Length == 0)
            {
                Debug.LogError("No LevelBlock objects found in section " + gameObject.name);
                return;
            }

            // Test mode overwrites every entry of the blocks array in place with testBlock.
            if (isTest)
            {
                for(int i = 0; i < blocks.Length; i++)
                {
                    blocks[i] = testBlock;
                }
            }

            if (activeBlocks == null)
            {
                activeBlocks = new GameObject("ActiveBlocks").transform;
            }
            activeBlocks.SetParent(transform);

            if (blockPool == null)
            {
                blockPool = new GameObject("BlockPool").transform;
            }
            // The pool holds templates only; the clones that appear in the scene are reparented
            // under ActiveBlocks.
            blockPool.gameObject.SetActive(false);
            blockPool.SetParent(transform);

           

            // Call order sets pool child indices, which GenerateBlock relies on: first block, then
            // last block, then the random blocks.
            if (firstBlock != null)
            {
                InitBlock(firstBlock);
                // Each fixed block adds one to the length, so the number of random blocks stays at
                // the configured sectionLength.
                sectionLength += 1f;
            }
            if (lastBlock != null)
            {
                InitBlock(lastBlock);
                sectionLength += 1f;
            }

            for (int i = 0; i < blocks.Length; i++)
            {
                InitBlock(blocks[i]);
            }
        }

        void UpdateMeshFilters()
        {
            List<MeshFilter> mfs = _meshFilters;
            // Bounds.Expand grows the size, so 2 × BendAmplitude widens the box by BendAmplitude
            // on every side; each call expands again, so bounds grow with every reload.
            var bendAmplitude = GameManager.LevelManager.BendAmplitude * 2f;
            var materials = new Material[mfs.Count];
            for(int i = 0; i < mfs.Count; i++)
            {
                var mf = mfs[i];
                var mesh = mf.mesh;
                var bounds = mesh.bounds;
                bounds.Expand(bendAmplitude);
                mesh.bounds = bounds;

                // Textures are only touched when an override is set, and obstacleTexture is
                // applied only inside this branch.
                if (overrrideTunnelTexture != null)
                {
                    if (mf.gameObject.CompareTag(TUNNEL))
                    {
                        // Unlike InitBlock, any non-null tunnel texture is replaced here, since
                        // after the first pass it is already the override rather than the default.
                        materials[i] = mfs[i].GetComponent<Renderer>().material;
                        if (materials[i].mainTexture != null)
                        {
                            materials[i].mainTexture = overrrideTunnelTexture;
                        }
                    }
                    if (mf.gameObject.CompareTag(OBSTACLE))
                    {
                        materials[i] = mfs[i].GetComponent<MeshRenderer>().material;
                        materials[i].mainTexture = obstacleTexture;
                    }
                }
            }
        }

        /// <summary>
        /// Instantiates one template copy of the prefab, records its meshes, and parks it in the
        /// pool; Renderer.material and MeshFilter.mesh give per-object instances, so edits do not
        /// touch shared assets.
        /// </summary>
        void InitBlock(LevelBlock blockPrefab)
        {
            LevelBlock newBlock = Instantiate(blockPrefab);
            newBlock.CalcBounds();

            var mfs = newBlock.GetComponentsInChildren<MeshFilter>();
            _meshFilters.AddRange(mfs);
            var bendAmplitude = GameManager.LevelManager.BendAmplitude * 2f;
            var materials = new Material[mfs.Length];
            for (int i = 0; i < mfs.Length; i++)
            {
                var mf = mfs[i];
                var mesh = mf.mesh;
                var bounds = mesh.bounds;
                bounds.Expand(bendAmplitude);
                mesh.bounds = bounds;
               

                if (overrrideTunnelTexture != null)
                {
                    if (mf.gameObject.CompareTag(TUNNEL))
                    {
                        materials[i] = mfs[i].GetComponent<Renderer>().material;
                        if (materials[i].mainTexture != null && materials[i].mainTexture.name == defaultTunnelTextureName)
                        {
                            materials [i].mainTexture = overrrideTunnelTexture;
                        }
                    }
                    if (mf.gameObject.CompareTag(OBSTACLE))
                    {
                        materials[i] = mfs[i].GetComponent<MeshRenderer>().material;
                        materials[i].mainTexture = obstacleTexture;
                    }
                }
            }

            // Parenting order here sets the child index that GenerateBlock picks from.
            newBlock.transform.SetParent(blockPool);
        }

        /// <summary>
        /// After the first Initialise this only re-applies bounds and texture overrides to meshes
        /// already pooled.
        /// </summary>
        public void ReloadMaterial()
        {
            Initialise();
        }

        public void Reset()
        {
            blockCount = 0;
        }

        public void StartSection()
        {
            Reset();
        }

        /// <summary>
        /// With both fixed blocks and sectionLength 12, count 0 picks index 0, count 11 picks index
        /// 1, and any other count picks a random index from 2 up to childCount - 1.
        /// </summary>
        public LevelBlock GenerateBlock(float zPos)
        {
            int chosenIndex;
            if (blockCount == 0 && firstBlock != null)
            {
                chosenIndex = 0;
            }
            else if (blockCount == Mathf.CeilToInt(sectionLength) - 1 && lastBlock != null)
            {
                // lastBlock is pool child 1 when a firstBlock precedes it, otherwise child 0.
                chosenIndex = firstBlock != null ? 1 : 0;
            }
            else
            {
                int min = 0;
                if (firstBlock != null)
                {
                    min++;
                }
                if (lastBlock != null)
                {
                    min++;
                }
                
                // The int overload excludes the max, so the choice stays within the pooled random
                // blocks.
                chosenIndex = UnityEngine.Random.Range(min, blockPool.childCount);
            }
            Transform prefab = blockPool.GetChild(chosenIndex);
            Transform newTrans = Instantiate(prefab);
            newTrans.SetParent(activeBlocks);
            // Sets world position on the z axis only, with x and y at zero.
            newTrans.position = Vector3.forward * zPos;
            if (randomiseRotation)
            {
                // Random.Range(0, 8) gives 0–7, so the roll is one of eight 45° steps from 0° to
                // 315°.
                newTrans.localEulerAngles = (UnityEngine.Random.Range(0, 8) * 45f) * Vector3.forward;
            }
            LevelBlock block = newTrans.GetComponent<LevelBlock>();
            blockCount++;
            return block;
        }

        /// <summary>
        /// True once the number of generated blocks reaches the possibly fractional sectionLength;
        /// with 12, that is after the twelfth block.
        /// </summary>
        public bool IsSectionCompleted()
        {
            return blockCount >= sectionLength;
        }
        #endregion


        #region Private Methods
        #endregion


    }
}
