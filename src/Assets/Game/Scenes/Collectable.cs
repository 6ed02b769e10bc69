/*
 * Spawns mission collectables and handles pickups. SpawnForMission clears old pickups and places
 * them on the points of the mission's layouts. Each pickup shares the point list and advances the
 * mission's CollectItems condition when a live car touches it. In ordered mode, it then spawns the
 * next point.
 */
using System.Collections.Generic;
using UnityEngine;

public class Collectable : MonoBehaviour
{
    private BaseScene _scene;
    private List<Vector3> _points;
    private int _index;

    public static void SpawnForMission(BaseScene scene)
    {
        // Destroys leftovers from an earlier round before any mission checks, so they are cleared
        // even when no mission applies.
        foreach (Collectable left in FindObjectsOfType<Collectable>())
        {
            Destroy(left.gameObject);
        }

        Serializer.Mission mission = GameManager.Instance.currentMission;
        if (mission == null || !mission.active || mission.collectableLayouts == null)
        {
            return;
        }

        List<Vector3> points = new List<Vector3>();
        foreach (string layout in mission.collectableLayouts)
        {
            // Layouts are concatenated in order, so point indexes run across all layouts.
            points.AddRange(StaticDataObjects.CollectableLayouts[layout]);
        }
        // Ordered mode starts with just the first point; otherwise every point gets a pickup at
        // once.
        int count = mission.collectablesSpawnInOrder ? 1 : points.Count;
        for (int i = 0; i < count; i++)
        {
            Spawn(scene, points, i);
        }
    }

    private static void Spawn(BaseScene scene, List<Vector3> points, int index)
    {
        GameObject item = new GameObject("Collectable");
        item.transform.position = points[index];
        item.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(GameManager.Instance.currentMission.collectableObject);
        CircleCollider2D area = item.AddComponent<CircleCollider2D>();
        area.radius = 15f;
        // A trigger circle of radius 15 lets cars pass through while still reporting contact.
        area.isTrigger = true;
        Collectable collectable = item.AddComponent<Collectable>();
        collectable._scene = scene;
        collectable._points = points;
        collectable._index = index;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        CarBehavior car = other.GetComponentInParent<CarBehavior>();
        // Ignores non-car colliders, dead cars and contacts after the round has ended.
        if (car == null || !car.alive || _scene.roundOver)
        {
            return;
        }

        // Deactivating before Destroy, which takes effect later in the frame, keeps the same
        // pickup from counting twice.
        gameObject.SetActive(false);
        Destroy(gameObject);
        _scene.IncreaseMissionEndCondition(Serializer.Mission.EndConditionType.CollectItems, 1);
        Serializer.Mission mission = GameManager.Instance.currentMission;
        if (mission.collectablesSpawnInOrder && !mission.completed)
        {
            // Wraps to the start: with 3 points, picking up index 2 spawns index 0. No new pickup
            // appears once the mission is completed.
            Spawn(_scene, _points, (_index + 1) % _points.Count);
        }
    }
}
