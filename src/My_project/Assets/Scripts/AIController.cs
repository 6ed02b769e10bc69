/*
 * Simple computer driver: it finds the nearest living car of another player, steers toward it with
 * -1 or 1, and jumps while closer than JumpDistance. When its own car is gone or dead, or no
 * target exists, both outputs are 0; after Destroy they are always 0.
 */
using System.Collections.Generic;
using UnityEngine;

public class AIController : ICarController {

    protected const float JumpDistance = 60f;

    protected CarBehavior _car;
    protected List<CarBehavior> _cars;
    protected Arena.LevelType _levelType;

    public AIController(GameObject car, List<CarBehavior> cars, Arena.LevelType levelType) {
        _car = car.GetComponent<CarBehavior>();
        _cars = cars;
        _levelType = levelType;
    }

    public virtual float GetControl() {
        CarBehavior target = NearestOpponent();
        if (target == null) {
            return 0f;
        }
        // Mathf.Sign gives 1 for zero, so a target at the same x makes it steer right.
        return Mathf.Sign(PositionOf(target).x - PositionOf(_car).x);
    }

    public virtual float GetJump(GameUI ui) {
        CarBehavior target = NearestOpponent();
        if (target == null) {
            return 0f;
        }
        return Vector2.Distance(PositionOf(target), PositionOf(_car)) < JumpDistance ? 1f : 0f;
    }

    public void Destroy() {
        _car = null;
        _cars = null;
    }

    protected static Vector2 PositionOf(CarBehavior car) {
        return car.Body.transform.position;
    }

    protected CarBehavior NearestOpponent() {
        if (_car == null || !_car.alive) {
            return null;
        }

        CarBehavior nearest = null;
        // Starting at MaxValue lets the first valid car always become the nearest.
        float nearestDistance = float.MaxValue;
        foreach (CarBehavior other in _cars) {
            // Cars of the same player, this one included, are never targets.
            if (other == null || !other.alive || other.GetPlayer() == _car.GetPlayer()) {
                continue;
            }
            float distance = Vector2.Distance(PositionOf(other), PositionOf(_car));
            if (distance < nearestDistance) {
                nearest = other;
                nearestDistance = distance;
            }
        }
        return nearest;
    }
}
