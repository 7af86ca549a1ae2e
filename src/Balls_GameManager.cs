/*
 * Typed access to the game manager (null for other subclasses) plus the ball list.
 */
using UnityEngine;
using System.Collections.Generic;

public class Balls_GameManager : GameManager
{
    public List<Ball_Base> balls;

    public new static Balls_GameManager manager { get { return GameManager.manager as Balls_GameManager; } }
}
