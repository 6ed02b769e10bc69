/*
 * Per-level component holding spawn data, level type and timing. It also shows and hides the
 * sudden-death object, with an optional delayed retract kept as a single tracked coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Arena : MonoBehaviour
{
    public enum LevelType
    {
        Normal,
        Football
    }

    public int id;
    public string nameKey;
    public Utils.UnlockedBy unlockedBy;
    public Utils.GroundType groundType;
    public LevelType levelType;
    public Vector3 SpawnPositionP1;
    public Vector3 SpawnPositionP2;
    public Vector3[] freeSpawnPositions;
    public bool allowSpawningAbovePlayer;
    public float suddenDeathTime = 30f;
    public float retractTime = 1f;
    public GameObject suddenDeath;

    /// <summary>
    /// Holds at most one pending delayed retract; it is null when none is pending.
    /// </summary>
    private Coroutine _retractRoutine;

    public LevelType GetLevelType()
    {
        return levelType;
    }

    public IEnumerable<Vector3> GetFreeSpawnPositions()
    {
        return freeSpawnPositions;
    }

    public void StartSuddenDeath()
    {
        // Cancels any pending retract so that a late hide cannot switch off sudden death that has
        // just started.
        StopRetracting();
        if (suddenDeath != null)
        {
            suddenDeath.SetActive(true);
        }
    }

    public void RetractSuddenDeath(bool fast)
    {
        // Does nothing when there is no sudden-death object or it is already hidden.
        if (suddenDeath == null || !suddenDeath.activeSelf)
        {
            return;
        }

        if (fast)
        {
            suddenDeath.SetActive(false);
        }
        else
        {
            // Restarts the delay rather than stacking a second coroutine.
            StopRetracting();
            _retractRoutine = StartCoroutine(RetractWithDelay());
        }
    }

    public void StopSuddenDeath()
    {
        StopRetracting();
        if (suddenDeath != null)
        {
            suddenDeath.SetActive(false);
        }
    }

    private void StopRetracting()
    {
        if (_retractRoutine != null)
        {
            StopCoroutine(_retractRoutine);
            _retractRoutine = null;
        }
    }

    private IEnumerator RetractWithDelay()
    {
        yield return new WaitForSeconds(retractTime);
        // Clears the handle first so that StopRetracting never tries to stop a coroutine that has
        // already finished.
        _retractRoutine = null;
        suddenDeath.SetActive(false);
    }
}
