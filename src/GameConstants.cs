/*
 * Collects the game's tuning numbers for player physics, chunk spawning, power-ups, revives, ads
 * and starting currency in one place. Most are compile-time constants, baked into every place that
 * uses them when it is built. The few static fields can be changed at run time, and every later
 * reader then sees the new value.
 */
using UnityEngine;

public static class GameConstants
{
    public const float TRIGGER_MAP_OBJECT_DELETE = -10f;
    public const float TRIGGER_MAP_BACKGROUND_DELETE = -30f;
    public const float WEATHER_THRESHOLD_POSITION = 20f;

    public const int SKIP_MISSION_VIDEO_THRESHOLD = 5;

    public const float PLAYER_ACCELAROMETER_SPEED = 30f;
    /// <summary>
    /// Vector2 is a struct, so readers get a copy; assigning a new vector here changes it for every
    /// later reader.
    /// </summary>
    public static Vector2 PLAYER_COLLIDER_SIZE = new Vector2(1f, 2f);
    public static Vector2 PLAYER_COLLIDER_OFFSET = new Vector2(0f, 1f);
	public const float PLAYER_INITAL_BOOST = 400f;
    public const float PLAYER_MAX_ROTATION = 25f;
    public const float PLAYER_ACCELAROMETER_THRESHOLD = 0.04f;
    public const float PLAYER_MAX_VELOCITY = 100f;
    public const float PLAYER_GRAVITY_SCALE = 3.75f;
    public const float PLAYER_MASS = 10f;

    /// <summary>
    /// Mutable, unlike its neighbours, so its value is whatever last set it.
    /// </summary>
    public static float PLAYER_CONTROL_SPEED = 1f;

	public const float CHUNK_BUFFER_ZONE_START = 22f;
	public const float CHUNK_BUFFER_ZONE_REVIVE = 20f;
	public const float CHUNK_BUFFER_ZONE_TUTORIAL = 24f;
	public const float CHUNK_BUFFER_ZONE_TUTORIAL_END = 100f;
	public const int CHUNK_GEM_CHANCE = 80;

    /// <summary>
    /// Unity layer indices, valid in the range 0 to 31.
    /// </summary>
    public const int LAYER_COLLECTABLE = 8;
    public const int LAYER_AVOID_PLAYER = 14;

    public const float MAGNET_STRENGTH_SCALAR = 100f;
    public const float BOOST_SLOWDOWN_DURATION = 0.5f;
    public const float BOOST_INVINSIBILITY_DURATION = 2f;
    public const float EXPAND_INVINSIBILITY_DUARTION = 5f;
    public const float BOOST_VELOCITY = 37.5f;
    public const float BOOST_REVIVE_DURATION = 2f;

    public const float EXPAND_EXTRA_JUMP_POWER = 120f;
    public const float EXPAND_COME_DOWN_VELOCITY = 30f;

    public const float ANGRY_COIN_MAX_LERP_DT = 0.55f;
    public const float ANGRY_COIN_BASE_LERP = 0.00175f;
    public const float ANGRY_COIN_AVOID_RADIUS = 5.5f;

    public const float COIN_PARTICLE_SPAWN_SECS = 0.15f;
    public const int COIN_COST_BUBBLE_1 = 500;
    public const float BUBBLE_FALL_REVIVE_TIME = 3f;
    public const float BUBBLE_ENEMY_REVIVE_TIME = 1f;

    public const int RATE_ME_TIME_SECS = 3000000;
    public const int STARTER_PACK_PROMO_TIME_SECS = 420;

    public const int AD_GAME_TIME_OVERRIDE_SECS = 120;
    public const int VIDEO_AD_COIN_REWARD = 1000;
    public const int BANNER_AD_OVERRIDE_TIME = 420;

    public const float REVIVE_TIME = 3f;
    public const float CAMERA_REVIVE_OFFSET = 3.5f;

    /// <summary>
    /// Used as the read default and the reset value for the Gems and Boosts prefs, so a new player
    /// starts with 5 of each.
    /// </summary>
    public const int GEMS_DEAFULT_START = 5;
    public const int MAX_GEMS_PER_DAY = 5;
    public const int BOOSTS_DEFAULT_START = 5;
}
