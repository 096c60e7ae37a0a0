/*
 * Holds shared run-time flags and counters that live only in memory.
 */
using UnityEngine;

public static class GameStatics
{
	public static bool Game_Paused = false;

    public static float Coin_Particle_Counter;
}
