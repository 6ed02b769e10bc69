/*
 * Football variant of the AI: on a Football level with an active ball it drives toward the ball's
 * x and jumps when the ball is close behind it, on its own goal side. Without a usable ball it
 * falls back to chasing the nearest opponent.
 */
using System.Collections.Generic;
using UnityEngine;

public class AIFootballController : AIController {

    public AIFootballController(GameObject car, List<CarBehavior> cars, Arena.LevelType levelType)
        : base(car, cars, levelType) {
    }

    public override float GetControl() {
        GameObject ball = Ball();
        if (ball == null) {
            return base.GetControl();
        }
        float attack = AttackDirection();
        // Both branches point at the ball: ahead gives attack, behind gives -attack; only at equal
        // x does it move against its attack direction.
        return (ball.transform.position.x - PositionOf(_car).x) * attack > 0f ? attack : -attack;
    }

    public override float GetJump(GameUI ui) {
        GameObject ball = Ball();
        if (ball == null) {
            return base.GetJump(ui);
        }
        float toBall = ball.transform.position.x - PositionOf(_car).x;
        // Example: player 1 at x 100 with the ball at 70 has toBall -30, behind it and within 60,
        // so it jumps.
        return toBall * AttackDirection() < 0f && Mathf.Abs(toBall) < JumpDistance ? 1f : 0f;
    }

    // Player 1 starts on the left and scores in the goal on the right.
    private float AttackDirection() {
        return _car.GetPlayer() == 1 ? 1f : -1f;
    }

    private GameObject Ball() {
        if (_levelType != Arena.LevelType.Football || _car == null || !_car.alive) {
            return null;
        }
        GameObject ball = ScoreCounter.getBall();
        // An inactive ball counts as no ball.
        return ball != null && ball.activeInHierarchy ? ball : null;
    }
}
