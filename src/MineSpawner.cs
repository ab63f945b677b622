/*
 * Spawns mines from a pool at random spots inside this object's box collider, one batch at a time,
 * until a cap on live mines is reached. Awake builds integer grid lines along X and Z from the
 * collider bounds. StartSpawning runs a coroutine that counts the existing mines, spawns up to the
 * per-spawn count, and waits the spawn time between batches. StopSpawning clears the flag and
 * stops the coroutine by name, which matches how StartSpawning starts it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class MineSpawner : MonoBehaviour
{
    [Tooltip("How long does it take to spawn a mine")]
    [SerializeField]
    private float m_spawnTime = 0.0f;

    [Tooltip("How many mines to spawn at once")]
    [SerializeField]
    private int m_minesPerSpawn = 0;

    [Tooltip("Max allowed number of mines to spawn")]
    [SerializeField]
    private int m_maxMines = 0;

    [Tooltip("Mine prefab to spawn")]
    [SerializeField]
    private GameObject m_minePrefab = null;

    private float m_currentTime = 0;
    /// <summary>
    /// Consecutive whole-number coordinates covering the collider's X and Z extent, built once in
    /// Awake.
    /// </summary>
    private int[] m_gridX;
    private int[] m_gridZ;

    private Collider m_cachedCollider = null;

    [Tooltip("Is this spawner enabled?")]
    [SerializeField]
    private bool m_enabled = true;

    private void Awake()
    {
        m_cachedCollider = GetComponent<Collider>() as Collider;
        ConstructSets();
    }

    IEnumerator UpdateCoroutine()
    {
        while(m_enabled)
        {
            // Counts every live TrapMine in the scene, not just this spawner's, so mines from any
            // source count toward the cap.
            int spawnedMines = FindObjectsOfType(typeof(TrapMine)).Length;

            if(spawnedMines <= m_maxMines)
            {
                for(int index = 0; index < m_minesPerSpawn; index++)
                {
                    // Recounted before each spawn so a batch stops at the cap. With a cap of 5, 3
                    // live mines and a batch of 4, at most two are spawned.
                    spawnedMines = FindObjectsOfType(typeof(TrapMine)).Length;
                    if (spawnedMines >= m_maxMines)
			            break;
                    SpawnWithinGrid();
                }

                yield return new WaitForSeconds(m_spawnTime);
            }
            else
            {
                // While above the cap, check again at the end of each frame.
                yield return new WaitForEndOfFrame();
            }
        }

        yield return new WaitForEndOfFrame();
    }

    public void StartSpawning()
    {
        m_currentTime = m_spawnTime;
        m_enabled = true;
        StartCoroutine("UpdateCoroutine");
    }

    public void StopSpawning()
    {
        m_enabled = false;
        StopCoroutine("UpdateCoroutine");
    }

    private void SpawnWithinGrid()
    {
        // The integer Random.Range excludes its maximum, so this picks a grid line from the first
        // to the second-last. A point is then drawn between that line and the next one, which
        // keeps it inside a single unit cell.
        int randNum = UnityEngine.Random.Range(0, m_gridX.Length - 1);
        float x = 0;
        if (randNum < m_gridX.Length - 1)
        {
            x = UnityEngine.Random.Range((float)m_gridX[randNum], (float)m_gridX[randNum + 1]);
        }
        else
        {
            x = UnityEngine.Random.Range((float)m_gridX[randNum - 1], (float)m_gridX[randNum]);
        }

        randNum = UnityEngine.Random.Range(0, m_gridZ.Length - 1);
        float z = 0;
        if(randNum >= 0 && randNum < m_gridZ.Length - 1)
        {
            z = UnityEngine.Random.Range((float)m_gridZ[randNum], (float)m_gridZ[randNum + 1]);
        }
        else
        {
            z = UnityEngine.Random.Range((float)m_gridZ[randNum -1], (float)m_gridZ[randNum]);
        }

        // Y is fixed at 0, so mines sit on the world ground plane whatever the collider's height.
        Vector3 randomPoint = new Vector3(x, 0, z);
        PoolBoss.SpawnInPool(m_minePrefab.transform, randomPoint, Quaternion.identity);
    }

    private void SpawnWithinBoxCollider()
    {
        Vector3 randomPoint = GetPointInCollider(m_cachedCollider as BoxCollider, UnityEngine.Random.Range(1.5f, 2.0f));
        PoolBoss.SpawnInPool(m_minePrefab.transform, randomPoint, Quaternion.identity);
    }

    private void ConstructSets()
    {
        // NOTE: This code only works if the collider is a box collider.
        var boxCollider = m_cachedCollider as BoxCollider;
        Bounds bounds = boxCollider.bounds;

        float mapX = bounds.center.x - bounds.extents.x;
        float mapZ = bounds.center.z - bounds.extents.z;

        float x = bounds.center.x + bounds.extents.x;
        float z = bounds.center.z + bounds.extents.z;

        // Grid lines run one unit apart between the truncated min and max. Bounds from X −2.5 to
        // 3.5 truncate to −2 and 3, giving six lines, −2 through 3.
        int numX = (int)x - (int)mapX + 1;
        int numZ = (int)z - (int)mapZ + 1;
        m_gridX = new int[numX];
        m_gridZ = new int[numZ];

        int yTemp = (int)mapX;
        for (int tempX = 0; tempX < m_gridX.Length; tempX++)
        {
            m_gridX[tempX] = yTemp;
            yTemp = yTemp + 1;
        }

        yTemp = (int)mapZ;
        for(int tempZ = 0; tempZ < m_gridZ.Length; tempZ++)
        {
            m_gridZ[tempZ] = yTemp;
            yTemp = yTemp + 1;
        }
    }

    public int MinesPerSpawn
    {
        get
        {
            return m_minesPerSpawn;
        }

        set
        {
            m_minesPerSpawn = value;
        }
    }

    public int MaxMines
    {
        get
        {
            return m_maxMines;
        }

        set
        {
            m_maxMines = value;
        }
    }

    public float SpawnTime
    {
        get
        {
            return m_spawnTime;
        }

        set
        {
            m_spawnTime = value;
        }
    }

    public TrapMine GetMinePrefabScript()
    {
        return m_minePrefab.GetComponent<TrapMine>();
    }

    /// <summary>
    /// Draws X and Z uniformly within the bounds, adds the offset to both, and clamps back into the
    /// bounds with Y at 0. For example, bounds 0 to 10 with a draw of 9.2 and an offset of 2 give
    /// 11.2, which clamps to 10.
    /// </summary>
    public static Vector3 GetPointInCollider(BoxCollider area, float offset = 0.0f)
    {
        Bounds bounds = area.bounds;

        float mapX = bounds.center.x - bounds.extents.x;
        float mapZ = bounds.center.z - bounds.extents.z;

        float x = bounds.center.x + bounds.extents.x;
        float z = bounds.center.z + bounds.extents.z;

        float randomPointX = UnityEngine.Random.Range(mapX, x);
        float randomPointZ = UnityEngine.Random.Range(mapZ, z);

        Vector3 randomPoint = new Vector3(randomPointX + offset, 0, randomPointZ + offset);
        randomPoint.x = Mathf.Clamp(randomPoint.x, mapX, x);
        randomPoint.z = Mathf.Clamp(randomPoint.z, mapZ, z);

        return randomPoint;
    }
}
